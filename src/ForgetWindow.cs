/*
 * Holds the widgets of an account-recovery form and exposes them read-only. SetupSelecter fills
 * the account-kind and secret-question selectors with localized options and forwards each choice
 * to a caller's callback. SwitchView shows or hides a set of objects depending on whether the
 * Google account path is chosen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ForgetWindow : MonoBehaviour
{
	/// <summary>
	/// Text length limit passed to both selectors' Setup calls.
	/// </summary>
	public static readonly int TEXT_MAX_LEN = 25;
	
	[SerializeField]
	private EX2D_Select m_SelectAcountKind;

	[SerializeField]
	private Keyboard m_InputName;

	[SerializeField]
	private Keyboard m_InputLevel;
	
	[SerializeField]
	private Keyboard m_InputMail;
	
	[SerializeField]
	private EX2D_Select m_SelectDomain;
	
	[SerializeField]
	private EX2D_Select m_SelectQuestion;
	
	[SerializeField]
	private Keyboard m_InputAnswer;
	
	[SerializeField]
	GameObject m_GoogleMsgObj;
	
	[SerializeField]
	List<GameObject> m_GoogleDeactiveList = new List<GameObject> ();

	/// <summary>
	/// Setups the selecter.
	/// </summary>
	/// <param name="acountCallback">Acount callback.</param>
	/// <param name="domainCallback">Domain callback.</param>
	/// <param name="questionCallback">Question callback.</param>
	public void SetupSelecter (
		Action<int, string> acountCallback,
		Action<int, string> domainCallback,
		Action<int, string> questionCallback
	)
	{
		// Each selector is optional, and a null reference skips its setup. The order of the
		// options fixes the index that acountCallback receives: 0 for the SELECT_SLING_ACCOUNT
		// string and 1 for SELECT_GOOGLE_ACCOUNT.
		if (SelectAcountKind != null)
		{
			List<string> list = new List<string> ();
			list.Clear ();
			list.Add (GameString.GetString (Message.Common_msg.SELECT_SLING_ACCOUNT));
			list.Add (GameString.GetString (Message.Common_msg.SELECT_GOOGLE_ACCOUNT));
	
			SelectAcountKind.Setup (
				GameString.GetString (Message.Common_msg.NONE),
				list,
				(index, name) =>
				{
					// The wrapper lets callers pass a null callback without the selector ever
					// invoking null.
					if (acountCallback != null)
					{
						acountCallback(index, name);
					}//if
				}, null, TEXT_MAX_LEN);
		}//if
		
		if (SelectQuestion != null)
		{
			List<string> list = new List<string> ();
			list.Clear ();
			// The indices 0 to 3 that questionCallback receives follow the order Q1 to Q4.
			list.Add (GameString.GetString(Message.Common_msg.ADVANCED_SECRET_Q1));
			list.Add (GameString.GetString(Message.Common_msg.ADVANCED_SECRET_Q2));
			list.Add (GameString.GetString(Message.Common_msg.ADVANCED_SECRET_Q3));
			list.Add (GameString.GetString(Message.Common_msg.ADVANCED_SECRET_Q4));
			
			SelectQuestion.Setup (
				GameString.GetString (Message.Common_msg.ADVANCED_SECRET_Q),
				list,
				(index, name) =>
				{
					if (questionCallback != null)
					{
						questionCallback(index, name);
					}//if
				}, null, TEXT_MAX_LEN);
		}//if
	}

	public void SwitchView (bool isGoogle)
	{
		// Listed objects are active for the non-Google view and inactive for the Google view; null
		// entries are skipped, and m_GoogleMsgObj is not touched here.
		if (GoogleDeactiveList.Count > 0)
		{
			GoogleDeactiveList.ForEach((GameObject obj) =>{
				if(obj != null)
				{
					obj.SetActive(!isGoogle);
				}
			});
		}
	}

	/// <summary>
	/// These accessors hand out the inspector-assigned widgets, so callers read user input through
	/// them.
	/// </summary>
	public EX2D_Select SelectAcountKind
	{
		get { return m_SelectAcountKind; }
	}

	public Keyboard InputName
	{
		get { return m_InputName; }
	}
	
	public Keyboard InputLevel
	{
		get { return m_InputLevel; }
	}
	
	public Keyboard InputMail
	{
		get { return m_InputMail; }
	}
	
	public EX2D_Select SelectDomain
	{
		get { return m_SelectDomain; }
	}
	
	public EX2D_Select SelectQuestion
	{
		get { return m_SelectQuestion; }
	}
	
	public Keyboard InputAnswer
	{
		get { return m_InputAnswer; }
	}

	public List<GameObject> GoogleDeactiveList
	{
		get { return m_GoogleDeactiveList; }
	}

	public GameObject GoogleMsgObj
	{
		get { return m_GoogleMsgObj; }
	}
}
