/*
 * Stage gimmick that registers itself with StageObjectManager on Init. When killed, it counts the
 * kill in BattleManager's DestroyedGimmicks under a key built from its resource id and variation
 * number. The virtual hooks at the end do nothing by default, and SetDamage passes the damage
 * through unchanged.
 */
using UnityEngine;

public class StageGimmick : StageGimmickBase , IRestorationHandler
{
  public GimmickTypeParameter Parameter;

  [RestoreFieldAttribute("VariationNo")]
  public int VariationNo;
  public int CharacterResourceId;

  [RestoreFieldAttribute("IsStageGimmick")]
  protected bool m_IsStageGimmick = true;

	public override void Init(CharacterBase owner, GIMMICK_TYPE type,GimmickResource resource)
	{
	  base.Init(owner, type, resource);
    m_GimmickType = type;
    // resource must be non-null here because its id is read.
    CharacterResourceId = resource.id;
    StageObjectManager.I.AddStageObject(this);
	}

  public override void Kill(CharacterBase attacker)
  {
    base.Kill(attacker);
    // The key joins the decimal digits, so resource id 12 with variation 3 becomes key 123.
    var key = int.Parse(CharacterResourceId.ToString()+ VariationNo.ToString());
    if(Singleton<BattleManager>.I.DestroyedGimmicks.ContainsKey(key))
    {
      Singleton<BattleManager>.I.DestroyedGimmicks[key]++;
    }else
    {
      Singleton<BattleManager>.I.DestroyedGimmicks.Add(key,1);
    }
  }

  //ギミック初期化関数
  public virtual void SetParameter() { }
  //ダメージ量を調整する
  public virtual long SetDamage(long damage, AttackInfoFlag attackFlag) { return damage; }
  public virtual void ExecLinkSkill() { }
  public virtual void EndLinkSkill() { }
}
