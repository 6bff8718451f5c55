/*
 * Base for sliding stage gimmicks that cannot be destroyed or knocked back and show no HP ring or
 * damage numbers. When a character hits the sphere collider, the collider is switched off, the
 * character is remembered, and the subclass callback m_onCollision runs. LateUpdate then keeps the
 * collider off while that character still overlaps. It turns the collider back on once the
 * character leaves or after ChargeCheckTime overlapping frames. Init makes sure an AttributeParry
 * component exists for subclasses to configure.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SliderBase : StageGimmick
{
	[SerializeField]
	protected SphereCollider m_collider;
	
	protected CharacterBase m_owner;
	protected AttributeParry m_parry;
	
	// 衝突後のチャージチェック用フラグ
	protected bool m_isCheckCharge = false;
	protected CharacterBase m_attacker = null;
	private int m_checkCtr =0;
	
	// 衝突時の処理
	protected Action<CharacterBase> m_onCollision;
	
	// 復帰処理
	public void OnRestored()
	{
		// 基底の復帰処理を呼ぶ
		base.OnRestored();
	}
	
	// 衝突開始→チャージチェック中
	protected virtual int ChargeCheckTime{
		// Counted in LateUpdate frames, not seconds.
		get{return 20;}
	}
	// HP表示タイプ
	protected override bool ShowHPRing 
	{ 
		get{ return false ; }
	}
	
	// ノックバック可能か
	protected override bool CanKnockBack
	{
		get{ return false;}
	}
	
	// 破壊可能か
	protected override bool IsDestroyable
	{
		get{ return false;}
	}

	// ダメージ表示を出すか	
	protected override bool ShowDamageNumber
	{
		get { return false; }
	}

    void OnCollisionEnter(Collision other)
    {
    	CharacterBase charBase = other.gameObject.GetComponent<CharacterBase>();
		if(charBase != null)
		{
			// Disabling the collider stops repeated collisions with the same character while it is
			// still inside.
			m_collider.enabled = false;  
			m_attacker = charBase;
			m_checkCtr = 0;
			m_isCheckCharge = true;
			
			if(m_onCollision != null)
			{
				m_onCollision(charBase);
			}
		}
    }
	
	// 初期化
	public override void Init(CharacterBase owner, GIMMICK_TYPE type, GimmickResource resource)
	{
		// 型を渡す
		m_GimmickType = type;
		// 飼い主
		m_owner = owner;
		
		// パリィ要素設定から入る
		m_parry = this.gameObject.GetComponent<AttributeParry >();
		// An existing AttributeParry is reused before a new one is added.
		if(m_parry == null) m_parry = this.gameObject.AddComponent<AttributeParry >();
        
        // 共通処理
        base.Init(owner, type, resource);
	}
	
	void LateUpdate ()
	{
		if (m_isCheckCharge)
		{
			// 衝突したキャラが重なったままか確認
			IEnumerable<CharacterBase> chk_others = StageObjectUtils.StageObjectsIntersectsWith( new Sphere(CacheTrans.position, m_collider.radius + 0.01f) ).
											   OfType<CharacterBase>().
	                                           Friends().
	                                           Where(t => t == m_attacker);
			// The test sphere is the collider radius plus 0.01, so a character resting exactly on
			// the edge still counts as overlapping.
			if( chk_others.Any() ){
				++m_checkCtr;
				if(m_checkCtr >= ChargeCheckTime){
					m_collider.enabled = true ;
				}
			}
			else{
				m_checkCtr = 0;
				// m_isCheckCharge is not cleared here, so the overlap check keeps running every
				// frame after the first collision.
				m_collider.enabled = true ;
			}
		}
	}

}
