using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Starts a tower battle on the server (its floor's quest and rescuer handed to the battle as a tower
/// quest, with whether the answer names it the last or a boss floor) and loads what the battle needs (enemy models and the parameter index), for the screens
/// that start one outside the quest map.
/// </summary>
public class QuestBattleHelper
{
	private string m_QuestBattleToken = string.Empty;

	public void SetQuestBattleToken(string token)
	{
		m_QuestBattleToken = token;
	}

	/// <summary>
	/// A null token uses the one set before, or a new one. With isRetry a failed request offers to
	/// send again with the same token; isEnableBack lets that dialog be cancelled into onFailed.
	/// </summary>
	public void RequestEventTowerBattle(int questId, int partnerId, List<int> orderedCharaIds, string token, Action onStarting, Action onFinished, Action<UserBattleModel> onSuccessGotoBattle, Action<UserBattleModel> onFailed, bool isEnableBack, bool isRetry)
	{
		if (string.IsNullOrEmpty(token))
			token = string.IsNullOrEmpty(m_QuestBattleToken) ? Singleton<LoginManager>.I.GenerateToken() : m_QuestBattleToken;
		m_QuestBattleToken = token;
		if (onStarting != null)
			onStarting();
		Singleton<HTTPRequest2>.I.RequestAPI<UserBattleModel>(
			"/eventtower/battle",
			HTTP.MakePostParams2(
				"token", token,
				"questId", questId.ToString(),
				"partnerId", partnerId.ToString(),
				"charaIds", string.Join(",", orderedCharaIds.ConvertAll(id => id.ToString()).ToArray())),
			result =>
			{
				if (onFinished != null)
					onFinished();
				if (result.GetErrorCode() == ErrorCode.NON_ERROR) {
					m_QuestBattleToken = string.Empty;
					Singleton<DataTransferManager>.I.BattleData = result;
					Singleton<DataTransferManager>.I.QuestInfo = new QuestInfo(questId.ToString(), partnerId.ToString(), true) { IsFinalQuest = result.maxStage, IsBossStage = result.isBossStage };
					if (onSuccessGotoBattle != null)
						onSuccessGotoBattle(result);
				} else if (isRetry) {
					Dialog.RetryErrorDialog(result,
						code => RequestEventTowerBattle(questId, partnerId, orderedCharaIds, token, onStarting, onFinished, onSuccessGotoBattle, onFailed, isEnableBack, isRetry),
						code => { if (isEnableBack && onFailed != null) onFailed(result); });
				} else if (onFailed != null) {
					onFailed(result);
				}
			});
	}

	public void DownloadBattleAssets(UserBattleModel userBattle, Action onComplete)
	{
		List<LoadCommand> commands = new List<LoadCommand>();
		if (userBattle.battle.enemyModels != null) {
			foreach (EnemyModel enemy in userBattle.battle.enemyModels)
				commands.Add(new LoadCommand(enemy.model, enemy.modelVersion));
		}
		commands.Add(new LoadCommand(userBattle.parameterIndexPath, userBattle.parameterIndexCK, userBattle.parameterIndexVersion));

		Singleton<GUIManager>.I.DispConnecting(true, true, LayerMaskDef.GUI);
		Singleton<ResourceManager>.I.Load(commands, holders =>
		{
			Singleton<GUIManager>.I.DispConnecting(false);
			ResourceHolder holder = holders[userBattle.parameterIndexPath];
			Singleton<DataTransferManager>.I.ParameterIndex = (ParameterIndex)holder.Resource;
			Singleton<DataTransferManager>.I.GimmickData = holder.GetAssetByType(typeof(GimmickParameter));
			Singleton<DataTransferManager>.I.GimmickTypeData = holder.GetAssetByType(typeof(GimmickTypeParameter));
			if (onComplete != null)
				onComplete();
		});
	}
}
