/*
 * Callback type for requesting a quest battle, with start, finish, success and failure actions.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// continuous and clearSaveData default to false when omitted.
/// </summary>
public delegate void QuestBattleRequestInterface( int questId, int partnerId, List<int> orderdCharaIds, string eventToken, Action onRequestStarting, Action onRequestFinished, Action<UserBattleModel> onRequestSucceeded, Action<UserBattleModel> onRequestFailed, bool continuous = false, bool clearSaveData = false );
