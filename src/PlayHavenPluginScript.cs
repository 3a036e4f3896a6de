/*
 * A MonoBehaviour with no members.
 */
using UnityEngine;

public class PlayHavenPluginScript : MonoBehaviour {
}
