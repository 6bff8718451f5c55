/*
 * A destroyable treasure-box gimmick whose HP, collider radius, defense and resist values come
 * from a TreatureBoxParameter. Normal attacks go through the damage calculator and then into
 * direct damage. A hit from an attacker that has a Bomb component instead flings the box away as a
 * physics prop and removes it from the stage. Kill plays the Open animation once. Half a second
 * later, through the attacker, it plays a sound and drops a reward box of the configured rarity.
 */
using System;
using System.Linq;
using UnityEngine;

public class TreasureBox : StageGimmick
{
	bool killed = false;
	
	public TreatureBoxParameter Parameter
	{
		// The as-cast yields null when base.Parameter is another type, and every member below that
		// reads Parameter would then throw.
		get{ return base.Parameter as TreatureBoxParameter; }
	}
	public void OnRestored()
	{
		// 基底
		base.OnRestored();
	}
	protected override bool ShowHPRing
	{
		get{ return true; }
	}
	
	// ノックバック可能か
	protected override bool CanKnockBack
	{
		get{ return false; }
	}
	
	// 破壊可能か
	protected override bool IsDestroyable
	{
		get{ return true; }
	}

	// ダメージ表示を出すか	
	protected override bool ShowDamageNumber
	{
		get { return true; }
	}
	
	public override int LinkSkillResist
	{
		get{ return this.Parameter.BraveSkillResist; }
	}
	
	public override BattleCharacterStats GetStats()
	{
		BattleCharacterStats stats = base.GetStats();
		stats.Defense = this.Parameter.Defense;
		
		return stats;
	}

	public override long SetDamage(long damage, AttackInfoFlag attackFlag)
	{
		// スキル攻撃の場合、レジスト率の分だけ軽減
		if(attackFlag == AttackInfoFlag.IS_SKILL)
		{
			// Only an exact IS_SKILL flag is reduced. A resist of 30 turns 1000 into 700, and any
			// other flag passes the damage unchanged.
			damage = System.Convert.ToInt64(damage * (100 - this.Parameter.SlingSkillResist ) / 100f );
			return damage;
		}
		// 攻撃
		else
		{
			return damage;	
		}
	}
	
    public override void OnStageGimmickCollisionEnter(CharacterBase attacker, CharacterCollisionInfo info)
    {
        //人に当たっても何もしない
    }
    
    
	public override void Init(CharacterBase owner, GIMMICK_TYPE type, GimmickResource resource)
	{	
		// 共通処理
		base.Init(owner, type, resource);

		// The Idle state starts after the base init, so an Animator must exist among the children.
		this.GetComponentInChildren<Animator>().Play(AnimatorHashes.GetHash("Idle"));
	}

	public override void SetParameter()
	{
		// Both HP values come from the parameter, so the box starts at full HP.
		this.MaxHP = Parameter.HP;
		this.HP = Parameter.HP;
		CacheCollider.radius = Parameter.ColliderRadius;
		
	}

	// Awake
	void Awake ()
	{

	}


    #region まじめ
    // 攻撃.
	public override long DamageWithAttack(CharacterBase attacker, int attack)
	{
		// 爆弾に当たったら吹き飛ぶ.
		if(attacker.gameObject.GetComponent<Bomb>())
		{
			// Returns 0 and skips the HP change; the box leaves the stage through FlyObject
			// instead of Kill.
			FlyObject(this.gameObject);
			return 0;
		}
		
		//ダメージ計算.
		long damage = DamageUtils.CalculateDamage(attacker, this, attack).Damage ;
		
		// HP===========
		DamageByDirectDamage(attacker, damage);
		// Returns the calculated damage, not the value DamageByDirectDamage returns.
		return damage;
	}

#endregion

	public override void Kill(CharacterBase attacker)
	{
		if(killed)
			return ;
		// The killed flag makes the Open animation and the reward drop happen only once.
		killed = true ;

		GetComponentInChildren<Animator>().Play(AnimatorHashes.GetHash("Open"));


		// 開く演出に合わせて少し待ってから報酬を出す.
		attacker.InvokeAfterSeconds(() =>
		                        {
			Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Result_OpenTreasureBox);
			
			// 報酬出す.
			Singleton<DropItemManager>.I.DropBox((RARITY_TYPE)this.Parameter.TreatureBoxRarity,
												 this.CacheTrans.position ,
												 this,
												 attacker) ;
			}, 0.5f);
	}
	
	public void KillBase(CharacterBase attacker)
	{
		// Exposes the base Kill, which the override does not call.
		base.Kill(attacker);
	}
	#region SHARED
	/// <summary>
	/// キャラクターを破棄する直前に呼ばれるイベントハンドラです。
	/// </summary>
	#endregion
	public override void OnDestroy()
	{
// 制御はオブジェクトマネージャに任せる.
	}
	
	
	#region リソース直参照.
	void FlyObject(GameObject obj)
	{
		obj.SetLayer("PhysicsEffect") ;
		
		// これいらない.
		Destroy(obj.GetComponent<SphereCollider>()) ;
		
		SkinnedMeshRenderer bone = obj.GetComponentsInChildren<SkinnedMeshRenderer>().FirstOrDefault();
		// The first skinned renderer's mesh is copied onto a static MeshFilter and MeshRenderer so
		// a MeshCollider can be built from it. This throws if no skinned renderer exists.
		obj.AddComponent<MeshFilter>().sharedMesh = bone.sharedMesh;
		obj.AddComponent<MeshRenderer>().material = bone.material;
		Destroy(bone);
		
  		obj.AddComponent<MeshCollider>();
  		Rigidbody body = obj.GetComponent<Rigidbody>();
		body.constraints = RigidbodyConstraints.None;
		body.useGravity = true;
		body.mass = 0.5f;
		Vector3 dir = UnityEngine.Random.onUnitSphere;
		// The upward part is made non-negative and doubled before scaling by 300, so the box never
		// launches downward.
		dir.y = Mathf.Abs(dir.y) * 2;
		dir *= 300f;
		body.AddForce(dir, ForceMode.Acceleration);
		body.AddTorque(UnityEngine.Random.onUnitSphere * 100, ForceMode.Acceleration);
		Destroy(obj, 5.0f);

		// ステージ上のオブジェクトから削除
		StageObjectManager.I.RemoveStageObject( this ) ;
		
		// The box is also queued for end-of-phase destruction, on top of the 5 s Destroy above.
		StageObjectManager.I.StageObjectsToDestroyEndOfPhase.Add(this);
	}
}
#endregion
