/*
 * Lookup asset for battle data: monster parameters by type and level, phases by main monster,
 * difficulty and number, and humanoid enemies through a HumanParameter. Each getter tries an exact
 * match first. On a miss, it logs the request and the list contents, reports an error page view,
 * and falls back to the nearest entry of the same type. That fallback still throws if no entry of
 * the type exists.
 */
using UnityEngine;
using System.Linq;

using System.Collections.Generic;


public class ParameterIndex : ScriptableObject
{
    #region Const Variables
    #endregion

    #region Public Variables
    public List<MonsterParameter> MonsterList;
    public List<PhaseParameter> PhaseList;
    public HumanParameter HumanList;
    #endregion

    #region Private Functions
    #endregion

    #region Public Functions
    public MonsterParameter GetMonsterParameter (CHARA_TYPE monsterType, int level, int variationNo = 0)
    {
        MonsterParameter _MonsterParameter = null;

        // The character type from the resource table decides which source is searched.
        CharacterType charaType = StageObjectResourceProvider.GetCharacterResource ((int)monsterType).characterType;
        if (monsterType == CHARA_TYPE.KING_SHADOW) {
            _MonsterParameter = HumanList.GetHumanEnemyParameter (level, variationNo);
            // Built as an ordinary human enemy, then relabelled so the result carries the
            // KING_SHADOW type.
            _MonsterParameter.CharaType = CHARA_TYPE.KING_SHADOW;
        } else if (charaType == CharacterType.Human) {
            _MonsterParameter = HumanList.GetHumanEnemyParameter (level, variationNo);
        } else if (charaType == CharacterType.FriendlyHuman) {
            _MonsterParameter = MonsterList
                .OfType<MonsterParameter> ()
                    .Where (c => c.CharaType == monsterType && c.Level == level && ((FriendlyNPCParameter)c).variationNo == variationNo)
                    .FirstOrDefault ();
        } else {
            _MonsterParameter = MonsterList
                .OfType<MonsterParameter> ()
                    .Where (c => c.CharaType == monsterType && c.Level == level)
                    .FirstOrDefault ();
        }

            

        // A human lookup never returns null, so this fallback serves only the list searches.
        if (_MonsterParameter == null) {
            string desc = string.Format ("Monster parameter not found: mainMonster={0}, level={1}, variationNo={2}", monsterType, level, variationNo);
            Debug.LogError (desc);

            Debug.Log ("Phase list include..");
            foreach (var item in MonsterList) {
                Debug.Log (string.Format ("    CharaType={0}, Level={1}", item.CharaType, item.Level));
            }

			string label = string.Format("{0}/{1}/{2}/{3}", 1000002, (int)monsterType, level, variationNo);
			Native.TrackPageView(Native.PAGE_ERROR, label);

            // Variation is ignored here; for level 4 with entries at 3 and 6, the level 3 entry is
            // used.
            _MonsterParameter = MonsterList
                .OfType<MonsterParameter> ()
                    .Where (c => c.CharaType == monsterType)
                    .OrderBy(c => Mathf.Abs(c.Level - level)).First();
        }

        return _MonsterParameter;
    }

    public PhaseParameter GetPhaseParameter (CHARA_TYPE monsterType, int difficulty, int number)
    {
        PhaseParameter _PhaseParameter = PhaseList
            .OfType<PhaseParameter> ()
                .Where (c => c.MainMonster == monsterType && c.Difficulty == difficulty && c.No == number)
                .FirstOrDefault ();

        if (_PhaseParameter == null) {
            string desc = string.Format ("Phase parameter not found: monsterType={0}, difficulty={1}, number={2}", monsterType, difficulty, number);
            Debug.LogError (desc);

            Debug.Log ("Phase list include..");
            foreach (var item in PhaseList) {
                Debug.Log (string.Format ("    monsterType={0}, difficulty={1}, number={2}", item.MainMonster, item.Difficulty, item.No));
            }

			string label = string.Format("{0}/{1}/{2}/{3}", 1000001, (int)monsterType, difficulty, number);
			Native.TrackPageView(Native.PAGE_ERROR, label);

			
            // The nearest difficulty wins and the phase number is dropped: asking for difficulty 2
            // with phases at 1 and 3 takes whichever is listed first.
            _PhaseParameter = PhaseList
                .OfType<PhaseParameter> ()
                    .Where (c => c.MainMonster == monsterType)
                    .OrderBy(c => Mathf.Abs(c.Difficulty - difficulty)).First();
        }

        return _PhaseParameter;
    }
    #endregion
}
