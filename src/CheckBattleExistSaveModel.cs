/*
 * Bundles what is sent when checking for an existing battle: tokens, quest identity, initial stage
 * state, deck and tutorial flag, plus coop lobby details. One constructor copies an existing
 * QuestInfo through Clone. Another builds a solo quest from ids and a tutorial flag. The third
 * also sets IsCoop, lobby ownership, both index strings and the event token. No constructor sets
 * InitialInfo or Deck; they are assigned afterwards through their properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Battle存在チェック用モデル
/// </summary>
[Serializable]
public class CheckBattleExistSaveModel
{
	[SerializeField] private string m_Token;
	[SerializeField] private string m_EventToken;
	[SerializeField] private QuestInfo m_QuestInfo;
	[SerializeField] private QuestInitialInfo m_InitialInfo;
	[SerializeField] private List<CharaModel> m_Deck;
	[SerializeField] private int m_tutorialFlag;
	[SerializeField] private string m_OwnIndexes;
	[SerializeField] private string m_PartnerIndexes;
	[SerializeField] private bool m_IsCoop;
	[SerializeField] private bool m_IsLobbyOwner;

	public CheckBattleExistSaveModel(QuestInfo questInfo) {
		m_QuestInfo = questInfo.Clone<QuestInfo>();
	}

	/// <summary>
	/// IsCoop and IsLobbyOwner stay false here; only the eight-argument constructor sets coop
	/// fields.
	/// </summary>
	public CheckBattleExistSaveModel(string token, string questId, string partner_id, int tutorialFlag)
	{
		Token = token;
		m_QuestInfo = new QuestInfo();
		m_QuestInfo.QuestId = questId;
		m_QuestInfo.PartnerId = partner_id;
		m_tutorialFlag = tutorialFlag;
	}
	public CheckBattleExistSaveModel(string token, string questId, string partner_id, int tutorialFlag,
		bool is_lobbyowner, string own_indexes, string partner_indexes, string eventToken)
	{
		Token = token;
		m_QuestInfo = new QuestInfo();
		m_QuestInfo.QuestId = questId;
		m_QuestInfo.PartnerId = partner_id;
		m_tutorialFlag = tutorialFlag;
		m_OwnIndexes = own_indexes;
		m_PartnerIndexes = partner_indexes;
		IsCoop = true;
		IsLobbyOwner = is_lobbyowner;
		EventToken = eventToken;
	}

	public string Token
	{
		get { return m_Token; }
		set { m_Token = value; }
	}
	public string EventToken 
	{
		get { return m_EventToken; }
		set { m_EventToken = value; }
	}
	public QuestInfo QuestInfo
	{
		get { return m_QuestInfo; }
		set { m_QuestInfo = value; }
	}
	public QuestInitialInfo InitialInfo
	{
		get { return m_InitialInfo; }
		set { m_InitialInfo = value; }
	}
	public List<CharaModel> Deck
	{
		get { return m_Deck; }
		set { m_Deck = value; }
	}
	public int TutorialFlag
	{
		get { return m_tutorialFlag; }
		set { m_tutorialFlag = value; }
	}
	public string OwnIndexes
	{
		get { return m_OwnIndexes; }
		set { m_OwnIndexes = value; }
	}
	public string PartnerIndexes
	{
		get { return m_PartnerIndexes; }
		set { m_PartnerIndexes = value; }
	}
	public bool IsCoop
	{
		get { return m_IsCoop; }
		set { m_IsCoop = value; }
	}
	public bool IsLobbyOwner
	{
		get { return m_IsLobbyOwner; }
		set { m_IsLobbyOwner = value; }
	}
}
