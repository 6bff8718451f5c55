/*
 * A slider that scales parried speed by a percentage and counts down remaining turns. It kills
 * itself when they reach zero or when any character collides with it. Awake wires the
 * BubbleThrowable completion event and the collision callback. Init(owner, ...) spawns a bubble
 * effect that follows the slider unless it is already broken. Init(restTurn, speedRate) pushes the
 * rate into the parry component. When a throw finishes on an unbroken slider, the bubble is
 * swapped for a burst effect, the gel shows and the collider turns back on.
 */
using System.Collections;
using UnityEngine;

public class SliderSlow : SliderBase, IRestorationHandler
{
	// スローの残りターン
	[RestoreFieldAttribute("Slow_turn")]
	private int m_restTurn = 1;
	// 速度倍率(%)
	[RestoreFieldAttribute("Slow_spd")]
	private float m_speedRate = 1.0f * 100;

	// パリィ変数.
	[RestoreFieldAttribute("Slow_brk")]
	private bool m_isBroken = false ;

		
    [SerializeField]
    private GameObject m_gel;
	private EffectBase m_bubble;
	
	public BubbleThrowable Throwable { get; private set; }
	// 
    void Awake()
    {
		Throwable = this.GetComponent<BubbleThrowable>();
		// A BubbleThrowable must be on the same object, or subscribing here throws.
		Throwable.ThrowingCompleted += ( sender, e ) => 
		{
            // 破壊可能な状態で解除されたとき、パリィ成功状態とする.
			if(!m_isBroken)
			{
				iTween.ScaleTo(gameObject, new Hashtable()
				{
					{"scale", Vector3.one},
					{"time", 1.5f},
					{"easetype", iTween.EaseType.easeOutElastic},
				});
                
				m_owner.Effect.DeactivateEffect(m_bubble);
                m_owner.Effect.ActivateEffectOneShot(m_owner.Effect.Parameter.Frog_Slow_Burst
	                                                , this.CacheTrans.position + Vector3.down * 0.8f);
				m_gel.SetActive(true) ;
				// Setting m_isBroken makes this branch run once, and it also stops Init from
				// creating a bubble later.
				m_isBroken = true;
				m_collider.enabled = true ;
			}
		} ;
		
		//	何かとぶつかったら消える
		m_onCollision = (_attacker) =>
			{
				KillSelf(_attacker);
			};
    }
	
	// 
	public void OnRestored()
	{
		if(m_bubble != null)
		{
			m_owner.Effect.DeactivateEffect(m_bubble);
		}
		
		// コライダーを有効化		
		m_collider.enabled = true;
		m_owner.Effect.ActivateEffectOneShot(m_owner.Effect.Parameter.Frog_Slow_Burst
		                                   , CacheTrans.position + Vector3.down * 0.8f);
		
		m_gel.SetActive(true) ;
		
		// The rate is stored as a percentage: 100 becomes a multiplier of 1.0 and 50 becomes 0.5.
		m_parry.SpeedRate = m_speedRate / 100f;
		
	}
	
	// ターン延長.
	public void AddTurn(int _add = 1)
	{
		m_restTurn += _add;
	}
	
	// 初期化
	public void Init(int restTurn, int _speedRate)
	{
		m_restTurn = restTurn;
		m_speedRate = _speedRate;
		
		// This needs the overriding Init to have run first, because m_parry is assigned there.
		m_parry.SpeedRate = m_speedRate / 100f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Nothing in this class decrements m_restTurn. It reaches zero only through Init or a
		// negative AddTurn, and Kill is then called again every frame.
		if(m_restTurn <= 0)
		{
			KillSelf(m_owner);
		}
	}
	
	public override void Init(CharacterBase owner, GIMMICK_TYPE type, GimmickResource resource)
	{
		// 共通処理
		base.Init(owner, type, resource);
		
		if(m_owner != null
		   && m_owner.Effect != null
		   && !m_isBroken)
		{
			m_bubble = m_owner.Effect.ActivateEffect(m_owner.Effect.Parameter.Frog_Slow_Bubble
				                                   , this.CacheTrans.position, false);
			// The bubble is told to chase this slider's transform so it stays on it.
			m_bubble.GetComponent<Chaser>().ChangeTarget( CacheTrans );
		}
	}
	
	void KillSelf(CharacterBase _attacker)
	{
		// エフェクト作成
        m_owner.Effect.ActivateEffectOneShot(m_owner.Effect.Parameter.Frog_Slow_Effect
		                                   , this.CacheTrans.position + Vector3.down * 0.8f);
		
		Kill(_attacker);
	}

}
