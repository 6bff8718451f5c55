/*
 * A slider whose parry multiplies speed with a minimum and rotates the parried direction about the
 * Y axis by m_rot degrees. It lives for m_restTurn turns or until a character hits it. All four
 * settings are restorable, and OnRestored re-enables the collider and replays Init so the parry
 * component matches them again.
 */
using UnityEngine;

public class SliderTornado : SliderBase, IRestorationHandler
{
	// トルネードの残りターン
	[RestoreFieldAttribute("trnd_rt")]
	private int m_restTurn;
	// 速度倍率
	[RestoreFieldAttribute("trnd_spdr")]
	private float m_speedRate;
	// 最低速度
	[RestoreFieldAttribute("trnd_spdm")]
	private float m_minSpeed;
	// 回転角
	[RestoreFieldAttribute("trnd_r")]
	private float m_rot;
	
	// 復帰処理
	public void OnRestored()
	{
		m_collider.enabled = true;

		Init(m_restTurn , m_speedRate, m_minSpeed, m_rot);
	}
	
	// ターン延長.
	public void AddTurn(int _add = 1)
	{
		m_restTurn += _add;
	}
	
	// 初期化
	public void Init(int restTurn, float _speedRate, float _minSpeed, float _rot)
	{
		m_restTurn   = restTurn;
		m_speedRate  = _speedRate;
		m_minSpeed   = _minSpeed;
		m_rot        = _rot;
		
		// Switches the parry to multiply mode for velocity and rotate mode for direction, and only
		// the Y rotation is set.
		m_parry.m_velocityType = AttributeParry.ParryVelType.Multiply;
		m_parry.SpeedRate = _speedRate;
		m_parry.MinSpeed = _minSpeed;
		
		m_parry.m_dirType = AttributeParry.ParryDirType.Rotate;
		m_parry.ParryRot = new Vector3(0, _rot, 0) ;
		
	}
	
	// Awake
	void Awake ()
	{
		m_collider.enabled = true ;
		
		// 何かとぶつかったら消える
		m_onCollision = (_attacker) =>
			{
				KillSelf(_attacker);
			};
	}
	
	// Update is called once per frame
	void Update ()
	{
		// At zero or below, the slider kills itself with the owner as attacker, and Update keeps
		// calling Kill each frame after that.
		if(m_restTurn <= 0)
		{
			KillSelf(m_owner);
		}
	}
	
	public override void Init(CharacterBase owner, GIMMICK_TYPE type, GimmickResource resource)
	{
		// 共通処理
		base.Init(owner, type, resource);
	}
	
	void KillSelf(CharacterBase _attacker)
	{
		Kill(_attacker);
	}
}
