/*
 * Loads the bumper prefab from Resources, initializes it for the given player, places it and
 * registers it with StageObjectManager; Kill unregisters it after the base kill.
 */
using UnityEngine;

public class SkillBumper : StageGimmickBase {
  public static SkillBumper Create(Player owner, Vector3 position) {
    var prefab = (GameObject)Resources.Load(PREFAB_PATH);
    var go = (GameObject)GameObject.Instantiate(prefab);
    var bumper = go.GetComponent<SkillBumper>();
    bumper.Init(owner, GIMMICK_TYPE.MAX_NUM, null);
    bumper.CacheTrans.position = position;
    StageObjectManager.I.AddStageObject(bumper);
    return bumper;
  }

  const string PREFAB_PATH = "Prefabs/Battle/Skill/SkillBumper";

  public override void Kill(CharacterBase attacker) {
    base.Kill(attacker);
    StageObjectManager.I.RemoveStageObject(this);
  }
}
