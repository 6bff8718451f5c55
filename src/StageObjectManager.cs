/*
 * Registry of stage objects keyed by integer id, reached through the battle manager rather than
 * through a singleton of its own. Ids come from a counter that also moves past any id given
 * explicitly, so generated ids stay above explicit ones unless NextStageObjectId is set lower. The
 * query properties are lazy LINQ views over the registry's values after UnityUtils.Existing. They
 * split characters by type, active state and friendship, and they re-evaluate on every
 * enumeration. MakeGroups and the animator toggles walk these views.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;

public class StageObjectManager : MonoBehaviour
{
    private static Logger _logger = Logging.GetLogger("root.stage-object-manager");

    /// <summary>
    /// StageObjectIdの連番生成で、次に発行されるId
    /// </summary>
    private int _nextStageObjectId;

    /// <summary>
    /// ステージオブジェクトの一意なIndex
    /// </summary>
    public int NextStageObjectId
    {
        get { return _nextStageObjectId; }
        set { _nextStageObjectId = value; }
    }

    /// <summary>
    /// ステージオブジェクトを一意に管理するID
    /// </summary>
    private Dictionary<int, StageObjectBase> _rawStageObjects = new Dictionary<int, StageObjectBase>();

    /// <summary>
    /// 戦闘終了時に破棄するステージオブジェクト
    /// </summary>
    private HashSet<StageObjectBase> _stageObjectsToDestroyEndOfPhase = new HashSet<StageObjectBase>();

    public static StageObjectManager I
    {
        // Returns whatever instance the battle manager holds; this class keeps no static reference
        // of its own.
        get { return Singleton<BattleManager>.I.StageObjectManager; }
    }

    public Dictionary<int, StageObjectBase> RawStageObjects
    {
        get { return _rawStageObjects; }
    }
    public IEnumerable<StageObjectBase> StageObjects
    {
        get { return UnityUtils.Existing(_rawStageObjects.Values); }
    }

    public IEnumerable<CharacterBase> Characters
    {
        get { return StageObjects.OfType<CharacterBase>(); }
    }

    public IEnumerable<Player> Players
    {
        get { return StageObjects.OfType<Player>(); }
    }

    public IEnumerable<Player> NonReservePlayers
    {
        // Players inactive in the hierarchy count as reserve, so NonReservePlayers and
        // ReservePlayers together cover every player.
        get { return Players.Where(p => p.gameObject.activeInHierarchy); }
    }

    public IEnumerable<Player> ReservePlayers
    {
        get { return Players.Where(p => !p.gameObject.activeInHierarchy); }
    }

    public IEnumerable<CharacterBase> NonPlayers
    {
        get { return Characters.Where(c => !(c is Player)); }
    }

    public IEnumerable<CharacterBase> NonReserveCharacters
    {
        get { return Characters.Where(c => c.gameObject.activeInHierarchy); }
    }

    public IEnumerable<CharacterBase> NonFriendCharacters
    {
        get { return Characters.Where(c => c.PlayerType != PLAYER_TYPE.FRIEND); }
    }

    public IEnumerable<StageGimmickBase> Gimmicks
    {
        get { return StageObjects.OfType<StageGimmickBase>(); }
    }

    public IEnumerable<StageGimmick> StageGimmicks
    {
        get { return StageObjects.OfType<StageGimmick>(); }
    }

    public IEnumerable<SpeedCounter.Group> Groups
    {
        // Distinct collapses characters that share a group into one entry.
        get { return NonPlayers.Select(p => p.SpeedCounter.GetGroup()).Distinct(); }
    }

    public HashSet<StageObjectBase> StageObjectsToDestroyEndOfPhase
    {
        get { return _stageObjectsToDestroyEndOfPhase; }
    }

    public int GenerateStageObjectId()
    {
        // Post-increment returns the current value and then advances it: with the counter at 5,
        // this returns 5 and leaves 6.
        return _nextStageObjectId++;
    }

    public void AddStageObject(StageObjectBase stageObject)
    {
        stageObject.Id = GenerateStageObjectId();
        // Dictionary.Add throws ArgumentException if the generated id is already taken, for
        // example after NextStageObjectId was set lower.
        _rawStageObjects.Add(stageObject.Id, stageObject);
    }

    public void AddStageObject(StageObjectBase stageObject, int id)
    {
        // Checked first so that the object's Id is not overwritten when the id is already in use.
        if (_rawStageObjects.ContainsKey(id))
        {
            var msg = string.Format("Statge object id `{0}' has already been used!", id);
            throw new InvalidOperationException(msg);
        }

        // For example, with the counter at 3, adding id 10 moves it to 11, while adding id 1
        // leaves it at 3.
        stageObject.Id = id;
        _rawStageObjects.Add(id, stageObject);

        // stageObject.IdがnextStageObjectIdを上回っていて、重複しない状態を保ちます。
        // これは共闘の整合性のために必要です.
        _nextStageObjectId = Math.Max(_nextStageObjectId, id + 1);

        _logger.LogDebug("The new stage object `{0}' added.", stageObject);
    }

    public void RemoveStageObject(StageObjectBase stageObject)
    {
        RemoveStageObject(stageObject.Id);
    }

    public void RemoveStageObject(int id)
    {
        // Removing an id that is not present does nothing, and the object itself is not destroyed.
        _rawStageObjects.Remove(id);
    }

    public StageObjectBase GetStageObject(int id)
    {
        return _rawStageObjects.GetValueOrDefault(id);
    }

    public CharacterBase GetCharacter(int id)
    {
        // The typed getters use as, so they return null when the stored object is of another type.
        return GetStageObject(id) as CharacterBase;
    }

    public Player GetPlayer(int id)
    {
        return GetStageObject(id) as Player;
    }

    public StageGimmickBase GetGimmick(int id)
    {
        return GetStageObject(id) as StageGimmickBase;
    }

    public void MakeGroups()
    {
        // 2体以上同じグループIdを持つときはそれらをGroup化します.
        foreach (var g in NonPlayers.GroupBy(c => c.GroupId))
        {
            // A GroupId held by a single non-player gets no Group object.
            if (g.Count() >= 2) // 2体以上
            {
                var group = new SpeedCounter.Group(g.Key);

                foreach (var c in g)
                {
                    group.AddMember(c.SpeedCounter);
                }
            }
        }
    }

    /// <summary>
    /// アニメーションをすべて有効にします.
    /// </summary>
    public void EnableAllAnimators()
    {
        // GetComponentsInChildren is called without includeInactive, so only Animators on active
        // GameObjects are toggled, including disabled ones on those objects.
        foreach (var animator in StageObjects.SelectMany(
            (stageObj) => stageObj.GetComponentsInChildren<Animator>(),
            (stageObj, animator) => animator
            ))
        {
            animator.enabled = true;
        }
    }

    /// <summary>
    /// アニメーションをすべて無効にします.
    /// </summary>
    public void DisableAllAnimators()
    {
        foreach (var animator in StageObjects.SelectMany(
            (stageObj) => stageObj.GetComponentsInChildren<Animator>(),
            (stageObj, animator) => animator
            ))
        {
            animator.enabled = false;
        }
    }
}
