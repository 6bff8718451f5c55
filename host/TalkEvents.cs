// The start: the story's talk events (Data/TalkEvent/TalkEventNNNN), which the project holds as
// blank assets, in their plainest working form: the talk after the first battle (number 0) is the
// new player's making of the leader, the choice of a weapon and the registration, after which the
// talk ends and the player logs in.
using UnityEngine;

public static class TalkEvents
{
	public static void Build()
	{
		var first = (TalkEventParam)Resources.Load("Data/TalkEvent/TalkEvent0000", typeof(TalkEventParam));
		if (first.EventArray.Count == 0)
			foreach (var type in new[] { TalkEventParam.TalkEvent.EVENT_TYPE.CHARA_MAKE, TalkEventParam.TalkEvent.EVENT_TYPE.WEAPON_SELECT, TalkEventParam.TalkEvent.EVENT_TYPE.REGISTER_USER })
				first.EventArray.Add(new TalkEventParam.TalkEvent { Type = type });
	}
}
