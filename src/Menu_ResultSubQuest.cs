/*
 * Shows sub-quest results in a dialog that scales in, plays the info list, then reveals an OK
 * button that scales the dialog back out and closes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Menu_ResultSubQuest : EX2D_GUIController
{
	[SerializeField]
	private GameObject m_ScaleTarget;
	[SerializeField]
	private GameObject m_SubItem;
	[SerializeField]
	private SubQuestInfoListResult m_SubInfo;
	[SerializeField]
	private EX2D_Button m_ButtonOk;
	[SerializeField]
	private TextMeshHelper m_DialogCaption;

	private void Awake()
	{	
		m_DialogCaption.SetText(GameString.GetString(Message.Ingame_msg.CLEAR_SUBQUEST));
	}
	
	/// <summary>
	/// Opens only if some sub-quest is visible, yet hands the whole list to the info view. OK stays
	/// hidden until playback ends.
	/// </summary>
	public void Open(List<SubQuestModel> subList, List<UserUSPresentModel> comprewards)
	{
		var list = subList.FindAll(sub => sub.IsVisible);
		if (list == null || list.Count <= 0) { return; }
		Open();
		m_ButtonOk.gameObject.SetActive(false);
		m_SubInfo.SetData(subList, comprewards, true);
	}
	
	public override void OnOpened()
	{
		// base.OnOpened runs only after the scale-in finishes, and playback starts right after it.
		ScaleTransition(new Vector3(0f, 0f, 1f), Vector3.one, delegate
        {
            base.OnOpened();
            StartCoroutine( m_SubInfo.Play(delegate { 
            	m_SubInfo.CreateCompleteUI();
	            m_ButtonOk.gameObject.SetActive(true);
				m_ButtonOk.transform.localScale = new Vector3(0f, 0f, 1f);
				iTween.ScaleTo(m_ButtonOk.gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f));
            }));
        });
	}

	/// <summary>
	/// Ignores animationName and always uses the scale-out, then calls OnClosed.
	/// </summary>
	public override void Close(string animationName = "None")
	{
		ScaleTransition(Vector3.one, new Vector3(0f, 0f, 1f), delegate{ OnClosed(); });
	}
	
	/// <summary>
	/// Sets the start scale at once, then eases to the target in local space over 0.2 seconds.
	/// </summary>
	public void ScaleTransition(Vector3 beforeScale, Vector3 targetScale, Action onComplete)
	{
		m_ScaleTarget.transform.localScale = beforeScale;
		
		iTween.ScaleTo(m_ScaleTarget, iTween.Hash("scale", targetScale, "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f, "oncomplete", (Action)delegate
		{
			if (onComplete != null)
			{
				onComplete();
			}
		}));
	}
	
	public override void OnButtonPressed(EX2D_Button iButton) 
	{
		if(iButton.Equals(m_ButtonOk)) {
			Close();
		}
	}
}
