/*
 * Declares an empty component; DisallowMultipleComponent limits a GameObject to one.
 */
using UnityEngine;


[DisallowMultipleComponent]
class SteamManager : MonoBehaviour {
}
