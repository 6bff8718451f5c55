/*
 * Shows queued lines of dialogue one at a time in a speech box while the menu is open, moving on
 * when the player clicks or touches. Talk pops the next line, decodes and word-wraps it, and
 * isTalking blocks further input until half a second after the text finishes. Once the queue is
 * empty and talking has ended, the next input fires OnForward once and clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Menu_TalkInGame : EX2D_GUIController
{
	[SerializeField]
	private UICharaFace charaIcon;
	[SerializeField]
	private SpeechText speech;
	[SerializeField]
	private Transform talkFrame;

	[SerializeField]
	private Renderer speak;
	[SerializeField]
	private Renderer nospeak;

	/// <summary>
	/// Used as a FIFO queue: Talk always takes the first entry, and SetMessages appends after
	/// clearing.
	/// </summary>
	[SerializeField]
	private List<string> messages = new List<string>();

	private bool isTalking = false;
	public bool IsTalking{ get { return isTalking; } }

	/// <summary>
	/// Fired at most once per assignment, because OnUpdateSub sets it to null right after the call.
	/// </summary>
	public Action OnForward = null;

	public override void OnOpened()
	{
		base.OnOpened();
		// During the first battle the speaker portrait is hidden; otherwise the default face is
		// shown.
		if (Singleton<DataTransferManager>.I != null && Singleton<DataTransferManager>.I.IsFirstBattle)
		{
			SetChara(UICharaFace.FACE_TYPE.NONE);
		}
		else
			SetChara(UICharaFace.FACE_TYPE.ERIE_NORMAL);

	}

	/// <summary>
	/// Replaces rather than appends to the queue, because ClearText empties it and resets the
	/// speech text first.
	/// </summary>
	public void SetMessages(List<string> messages)
	{
		ClearText();
		this.messages.AddRange(messages);
	}

	public void SetChara(UICharaFace.FACE_TYPE type, Action onload = null)
	{
		if (type == UICharaFace.FACE_TYPE.NONE)
		{
			charaIcon.gameObject.SetActive(false);
			talkFrame.localPosition = Vector3.zero;

			speak.renderer.enabled = false;
			nospeak.renderer.enabled = true;
		}
		else
		{
			charaIcon.gameObject.SetActive(true);
			// Makes room for the portrait; the NONE branch puts the frame back at the origin.
			talkFrame.localPosition = Vector3.right * 64f;

			speak.renderer.enabled = true;
			nospeak.renderer.enabled = false;

			charaIcon.SetIcon(type, () => { if(onload != null) onload(); });
		}
	}

	public void Talk()
	{
		if (messages.Count > 0)
		{
			var wordwrap = speech.GetComponent<TextWordWrapper>();

			isTalking = true;
			speech.Clear();
			string message = messages.First();
			messages.Remove(message);
			message = wordwrap.WrapText(GameString.DecodeString(message));
			// isTalking only clears 0.5 seconds after SetText reports completion, so an input held
			// through the end of a line does not skip the next one.
			speech.SetText(message, () => UnityUtils.InvokeAfterSeconds(this, 0.5f, () => isTalking = false), null, true);
		}
	}
	
	protected override void OnUpdateSub()
	{
		if (GetState()==State.Opened)
		{
			if (Input.GetMouseButton(0) || Input.touches.Length > 0)
			{
				// GetMouseButton is true every frame the button is held, so these isTalking checks
				// stop one press from consuming several lines.
				if (messages.Count == 0 && (!isTalking))
				{
					if (OnForward != null && (!isTalking))
					{
						OnForward();
						OnForward = null;
					}
					return;
				}
				
				if (!isTalking)
				{
					Talk();
					
					Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Click,1,1);
				}
			}
		}
	}

	public void SetRendererActive(bool active)
	{
		var renderers = GetComponentsInChildren<Renderer>();
		foreach(var r in renderers)
		{
			r.enabled = active;
		}
	}

	public void ClearText()
	{
		messages.Clear();
		speech.Clear();
		isTalking = false;
	}
	
	public override void OnClosed()
	{
		ClearText();

		base.OnClosed();
	}

}
