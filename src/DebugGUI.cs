/*
 * Empty MonoBehaviour that adds nothing beyond the Unity component base.
 */
using UnityEngine;

public class DebugGUI : MonoBehaviour {
}
