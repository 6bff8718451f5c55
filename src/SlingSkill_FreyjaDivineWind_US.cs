/*
 * Blast skill that also buffs allies. Its prefabs and a parameter asset come from the AssetMap
 * under overridable keys, and the parameters overwrite the built-in defaults for tick count,
 * effect life and buff rates. GivePower starts one coroutine per friend that adds attack and move
 * buffs and plays a visual effect. A flag on each player's status limits the buff to one
 * application while the flag stays set.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public class SlingSkill_FreyjaDivineWind_US : SlingSkill_BlastBase
{
	public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01" ; } }

	protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/Valkyrie_judgement_root" ; } }

	protected virtual string TAKE_EFFECT_PATH {get { return "Effects/Sling_Skill/prefab/Valkyrie_buff_effect" ;} }

	protected override float SPLASH_ATTACK_RADIUS { get { return 6.0f; } }

	/// <summary>
	/// Parameter asset read by PrepareAssets; its values replace the field defaults below.
	/// </summary>
	SlingSkillParameter m_parameter ;

	/// <summary>
	/// Used until PrepareAssets succeeds: 8 hits, a 3.8 s effect life, and rates of 30 for attack
	/// and move.
	/// </summary>
	int attack_num = 8 ;
	float attack_interval = 0.5f ;
	float destroy_time = 3.8f ;
	int attack_power_up_rate = 30 ;
	int move_power_up_rate = 30 ;

	public override bool PrepareAssets()
	{
		GameObject hit			= AssetMap.GetAsset<GameObject>(hitKey);
		GameObject bullet		= AssetMap.GetAsset<GameObject>(bulletKey);
		GameObject takeEffect	= AssetMap.GetAsset<GameObject>(takeEffectKey);
				
		// Fetched before the prefab checks, but tested for null only after all three effects are
		// registered.
		m_parameter = AssetMap.GetAsset<SlingSkillParameter>(parameterKey);

		if ( null == hit || null == bullet || null == takeEffect )
			return false;
		
		// Registered in order hit, bullet, then take effect; any failure calls UnprepareAssets and
		// returns false.
		if ( false == Singleton<EffectManager>.I.RegisterEffect( hit , EFFECT_PATH , 5) )
		{
			UnprepareAssets();
			return false;
		}		
		
		if ( false == Singleton<EffectManager>.I.RegisterEffect( bullet , EFFECT_BULLET_PATH , 5) )
		{
			UnprepareAssets();
			return false;
		}
		
		if ( false == Singleton<EffectManager>.I.RegisterEffect( takeEffect , TAKE_EFFECT_PATH , 5) )
		{
			UnprepareAssets();
			return false;
		}

		if ( null == m_parameter )
			return false ;
		
		// The (int) casts truncate, so a stored 8.9 gives 8 hits.
		ATTACK_NUM_VALUE			=		(int)m_parameter.GetFloatParam("ATTACK_NUM") ;
		ATTACK_INTERVAL				=			 m_parameter.GetFloatParam("ATTACK_INTERVAL") ;
		DESTROY_TIME_VALUE			=			 m_parameter.GetFloatParam("DESTROY_TIME") ;
		ATTACK_POWER_UP_RATE		=		(int)m_parameter.GetFloatParam("ATTACK_POWER_UP_RATE") ;
		MOVE_POWER_UP_RATE			=		(int)m_parameter.GetFloatParam("MOVE_POWER_UP_RATE") ;
		
		return true;
	}

	protected override void GivePower (IEnumerable<StageObjectBase> hitFriends)
	{
		foreach ( StageObjectBase friend in hitFriends )
		{
			// One coroutine per friend; each applies its buffs after a short delay.
			StartCoroutine(PowerImpl(friend));
		}
	}

	IEnumerator PowerImpl(StageObjectBase friend)
	{
        yield return new WaitForSeconds(0.02f);
        int attackPower = Mathf.RoundToInt(GetAttackPower()); // 攻撃力
        int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower()); // 属性攻撃力
		
		// The buffs go through the friend's Player component, while the once-only flag lives on
		// its Logic_Player_Status.
		Player friendPlay = friend.GetComponent<Player>() ;
		int leftTurn = friendPlay.Buff.GetBuffTurns(BUFF_TYPE.ATTACK) ;

		Logic_Player_Status friendStatus = friend.GetComponent<Logic_Player_Status>() ;
		// A friend already flagged gets no new buffs, however many times GivePower reaches it.
		if(friendStatus.powerImpliedState == false)
		{

			// Other friends keep the buffs 1 turn; the user casting the skill keeps them 2.
			int effectiveTurn = 1 ;

			// 自分に対しての効果なら効果ターンを2にする
			if ( friend.GetInstanceID() == User.GetInstanceID()  )
			{
				effectiveTurn = 2 ;
			}

			// Attack and move buffs share the turn count and take their rate as the first
			// argument.
			Buff attackBuff = new Buff ( ATTACK_POWER_UP_RATE  , effectiveTurn, false , -1 );
			friendPlay.Buff.AddBuff( BUFF_TYPE.ATTACK , attackBuff );

			Buff moveBuff   = new Buff ( MOVE_POWER_UP_RATE    , effectiveTurn, false , -1 );
			friendPlay.Buff.AddBuff( BUFF_TYPE.MOVE , moveBuff );

			friendPlay.Effect.BeginAngelPower( TAKE_EFFECT_PATH ) ;

			// 効果付与中のフラグを立てる
			friendStatus.powerImpliedState = true ;
		}

	}


	/// @override
	public override void UnprepareAssets()
	{
		Singleton<EffectManager>.I.UnregisterEffect( EFFECT_BULLET_PATH );
		Singleton<EffectManager>.I.UnregisterEffect( EFFECT_PATH );
	}
	
	/// <summary>
	/// Backed by the settable field, so the parameter value reaches BlastBase's damage loop.
	/// </summary>
	protected override int ATTACK_NUM
	{
		get { return ATTACK_NUM_VALUE ; }
	}	
	protected int ATTACK_NUM_VALUE
	{
		get { return attack_num ; }
		set { attack_num =value ; }
	}
	
	protected float ATTACK_INTERVAL
	{
		get { return attack_interval ; }
		set  { attack_interval = value ; }
	}
	
	/// <summary>
	/// Backed likewise, so both the blast's lifetime and the charge gauge follow the DESTROY_TIME
	/// parameter.
	/// </summary>
	protected override float DESTROY_TIME
	{
		get { return DESTROY_TIME_VALUE ; }
	}
	
	protected float DESTROY_TIME_VALUE
	{
		get { return destroy_time ; }
		set { destroy_time = value ; }
	}

	protected int ATTACK_POWER_UP_RATE
	{
		get { return attack_power_up_rate ; }
		set { attack_power_up_rate = value ; }
	}

	protected int MOVE_POWER_UP_RATE
	{
		get { return move_power_up_rate ; }
		set { move_power_up_rate = value ; }
	}

	/// <summary>
	/// Virtual keys let a subclass read different AssetMap entries with the same loading logic.
	/// </summary>
	protected virtual string parameterKey	{get{ return "Param" ; }}
	protected virtual string hitKey			{get{ return "Hit" ; }}
	protected virtual string bulletKey		{get{ return "Bullet" ; }}
	protected virtual string takeEffectKey	{get{ return "TakeEffect" ; }}
}
