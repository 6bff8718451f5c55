/*
 * A component type in the SlingShotDebug namespace that declares no members.
 */
using UnityEngine;

namespace SlingShotDebug
{
	public class DebugCommandGUI : MonoBehaviour
	{

	}
}
