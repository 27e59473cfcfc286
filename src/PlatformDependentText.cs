/*
 * Holds one text string, empty by default, set in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformDependentText : MonoBehaviour
{
    public string StandaloneText = string.Empty;
}
