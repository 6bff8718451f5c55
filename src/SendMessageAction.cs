using System.Collections;
using UnityEngine;

/// <summary>
/// Sends a message naming the configured function to the receiver taken from the action parameter,
/// and skips it when no receiver is set.
/// </summary>
public class SendMessageAction : CharacterActionBase
{
	[SerializeField]
	private string functionName;

	private IHaveMessageReceiver receiverHolder
	{
		get
		{
			return parameter as IHaveMessageReceiver;
		}
	}

	protected override IEnumerator ActionRoutine()
	{
		if (receiverHolder.receiver != null)
		{
			receiverHolder.receiver.SendMessage(functionName);
		}
		yield break;
	}
}
