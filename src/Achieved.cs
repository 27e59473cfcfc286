/*
 * Component with a single public string field and no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
public class Achieved : MonoBehaviour {
	public string goalAchievedText;
}
