using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial step lists that TutorialManager queues: the opening of the first battle, and the
/// quest lessons of the next battles.
/// </summary>
public class TutorialParamIndex : ScriptableObject
{
	public List<TutorialParam> TutorialOpParams = new List<TutorialParam>();
	public List<TutorialParam> TutorialQuest2Params = new List<TutorialParam>();
}
