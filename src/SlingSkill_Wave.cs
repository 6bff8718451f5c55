/*
 * Throw-style area skill that spawns a hit effect at each ground impact and then deals damage in
 * timed ticks. Each tick gives full power to targets inside a circle around the impact and reduced
 * power to enemies caught by hidden fan areas attached to the effect. PrepareAssets must succeed
 * first, because it registers both effects, reads every timing, count and range from a parameter
 * asset, and builds the fans. The impact routine holds dcn raised for its whole run, which
 * IsPullEnable checks, while a parallel coroutine fills the charge gauge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 範囲攻撃: 丸
/// </summary>
public abstract class SlingSkill_Wave : SlingSkill_ThrowObject {
	/// <summary>
	/// 半径
	/// </summary>
	protected float _radius;
	/// <summary>
	/// 攻撃エリア
	/// </summary>
	protected List<FanArea> _targetArea = new List<FanArea>();
	// attack_range
	private float ATTACK_RANGE;
	private float DAMAGE_INTERVAL;
	private float FARTHEST_ATTACK_RATE;
	private int DAMAGE_COUNT;
	private float TO_DAMAGE_TIME;
	/// <summary>
	/// Keyed by object Id, so an enemy seen by several fans or ticks is stored once, and the
	/// dictionary is emptied only after the last tick.
	/// </summary>
	private Dictionary<int,StageObjectBase> subAttackTargets = new Dictionary<int, StageObjectBase>();
	/// <summary>
	/// Y rotations for the fans, 120° apart; UpdateTargetArea indexes this by fan number, so a
	/// CORE_NUM above 3 throws ArgumentOutOfRangeException on impact.
	/// </summary>
	private List<float> angle_list = new List<float>() { 30, 150, 270};

	private int CORE_NUM = 3;
	private float CORE_RADIUS;
	protected SlingSkillParameter m_parameter;
	
	public override string EFFECT_WORLD_PATH
	{
		get{ return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }
	}

	protected override string EFFECT_PATH
	{
		get{return "Effects/Sling_Skill/prefab/Wave";}
	}

	public override bool IsPullEnable ()
	{
		return dcn == 0;
	}

	public override SKILL_LAUNCH_TYPE LaunchType {
		get{ return SKILL_LAUNCH_TYPE.CHARGE_WAIT; }
	}

	virtual protected string hitEffectKey {
		get{ return "hitEffect";}
	}
	virtual protected string bulletEffectKey {
		get{ return "bullet";}
	}
	virtual protected string parameterKey {
		get{ return "param";}
	}

	/// <summary>
	/// 効果範囲
	/// </summary>
	override protected float SPLASH_ATTACK_RADIUS {
		get {
			return ATTACK_RANGE;
		}
	}

	virtual protected void PlaySkillSE(){}

	public override bool PrepareAssets ()
	{
		var hitEffect = AssetMap.GetAsset<GameObject> (hitEffectKey);
		var bulletEffect = AssetMap.GetAsset<GameObject>(bulletEffectKey);
		m_parameter = AssetMap.GetAsset<SlingSkillParameter>(parameterKey);
		
		// A missing effect asset fails before anything is registered, while a failed registration
		// unregisters both paths before returning false.
		if (hitEffect == null || bulletEffect == null) {
			return false;
		}
		if (!Singleton<EffectManager>.I.RegisterEffect (hitEffect, EFFECT_PATH, 5)) {
			UnprepareAssets ();
			return false;
		}
		if (!Singleton<EffectManager>.I.RegisterEffect (bulletEffect, EFFECT_BULLET_PATH, 5)) {
			UnprepareAssets ();
			return false;
		}
		if (m_parameter == null) {
			return false;
		}
		// These must be read before CreateTargetArea, which uses CORE_NUM and CORE_RADIUS.
		ATTACK_RANGE = m_parameter.GetFloatParam ("ATTACK_RANGE");
		FARTHEST_ATTACK_RATE = m_parameter.GetFloatParam ("FARTHEST_ATTACK_RATE");
		DAMAGE_INTERVAL = m_parameter.GetFloatParam ("DAMAGE_INTERVAL");
		DAMAGE_COUNT = m_parameter.GetIntParam ("DAMAGE_COUNT");
		TO_DAMAGE_TIME = m_parameter.GetFloatParam("TO_DAMAGE_TIME");
		CORE_NUM = m_parameter.GetIntParam("CORE_NUM");
		CORE_RADIUS = m_parameter.GetFloatParam("SUB_ATTACK_RANGE");
		CreateTargetArea ();
		ResetShader (hitEffect);
		ResetShader (bulletEffect);
		return true;

	}

	public override void UnprepareAssets ()
	{
		Singleton<EffectManager>.I.UnregisterEffect(EFFECT_BULLET_PATH);
		Singleton<EffectManager>.I.UnregisterEffect(EFFECT_PATH);
	}

	protected override void CreateHitGroundEffect (Vector3 hit_pos)
	{
		StartCoroutine (EffectImpl (hit_pos));
	}

	IEnumerator EffectImpl(Vector3 hit_pos){
		dcn += 1;
		StartCoroutine(UpdateGauge());

		PlaySkillSE ();

		// Damage is centred on the impact point dropped to y = 0, and the sphere below uses the
		// same ground point.
		Vector3 target_pos = hit_pos.YReplacedBy(0);

		EffectBase effect = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH, target_pos);

		UpdateTargetArea (effect);

		yield return new WaitForSeconds(TO_DAMAGE_TIME);

		//ここからダメージ処理
		for( int i = 0; i < DAMAGE_COUNT; ++i ){
			// Runs every tick and only adds newly caught enemies, so earlier entries stay even
			// after they leave the fans.
			GetSubAttackTarget(_targetArea );
			var sphere = new Sphere( new Vector3(target_pos.x,0,target_pos.z) , SPLASH_ATTACK_RADIUS);

			var hitEnemies = (StageObjectUtils.StageObjectsIntersectsWith(sphere))
				.Where(obj => JudgeTarget(obj))
				.Where(obj => 
					obj.GetComponentInChildren<Collider>()			// コライダが存在する
				);
			
			DamageImpl(hitEnemies);
			yield return new WaitForSeconds(DAMAGE_INTERVAL);
		}
		subAttackTargets.Clear();
		dcn -= 1;

		UpdateChargeGauge( 1f, false );
	}

	IEnumerator UpdateGauge(){
		float timer = 0;
		// Covers only the damage ticks, not TO_DAMAGE_TIME: 4 ticks 0.5 s apart fill the gauge
		// over 2 s, and a zero product means the loop never runs; EffectImpl sets the gauge to 1
		// at the end.
		float max_time = DAMAGE_INTERVAL * DAMAGE_COUNT;
		while( timer < max_time ){
			timer += Time.deltaTime;
			UpdateChargeGauge( timer / max_time, false );
			yield return null;
		}
	}

	/// <summary>
	/// Empty, so any base-class call deals no damage and all damage comes from DamageImpl on the
	/// timed ticks.
	/// </summary>
	protected override void GiveDamage (IEnumerable<StageObjectBase> hitEnemies){}
	private void DamageImpl(IEnumerable<StageObjectBase> hitEnemies){
		var attack_power = Mathf.RoundToInt(GetAttackPower());
		// For example, attack power 100 with FARTHEST_ATTACK_RATE 0.4 gives 40 to fan targets, and
		// an enemy in both the circle and a fan is damaged twice in that tick.
		var subAttack_power = Mathf.RoundToInt(FARTHEST_ATTACK_RATE * GetAttackPower());
		var attr_attack_power = Mathf.RoundToInt(GetAttrAttackPower());
		var subAttr_attack_power = Mathf.RoundToInt(FARTHEST_ATTACK_RATE * GetAttrAttackPower());
		foreach(var obj in hitEnemies){
			var op = CreateSkillDamageOperation(obj, attack_power, attr_attack_power, GetAttribute());
			obj.Operator.ExecuteOperations(op);
		}
		foreach(var kvp in subAttackTargets){
			var target = kvp.Value;
			// Each stored target is checked again every tick, because it may have died since it
			// was collected.
			if( !target.IsDead && target.IsEnemy ){
				var op = CreateSkillDamageOperation(target, subAttack_power, subAttr_attack_power, GetAttribute());
				target.Operator.ExecuteOperations(op);
			}
		}
	}

	public void GetSubAttackTarget( List<FanArea> _targetArea ){
		foreach( var area in _targetArea )
		{
			var targets = GetTargets( area );
			foreach( var obj in targets )
			{
				if( !subAttackTargets.ContainsKey(obj.Id ) )
				{
					subAttackTargets.Add( obj.Id ,obj );
				}
			}
		}
	}

	private IEnumerable<StageObjectBase> GetTargets( FanArea _area ){
		return ( 
			(from c in AIUtil.StageObjectsIntersectsWith(_area).OfType<StageObjectBase>()
				where c.gameObject.activeInHierarchy
				where c.IsEnemy                      // 敵であること
				where !c.IsDead                      // 死亡していない
				where c.GetComponentInChildren<Collider>() 	// コライダが存在する
				select c)
					);
	}

	public void CreateTargetArea(  )
	{
		for( int i=0; i <CORE_NUM; ++i ){
			var area = AIUtil.CreateFanArea(User, false);
			// Each fan spans 20° with a radius read from SUB_ATTACK_RANGE, and is hidden after
			// creation.
			area.CentralAngle = 20;
			area.Radius = CORE_RADIUS;
			area.Hide();
			_targetArea.Add(area);
		}
	}

	void UpdateTargetArea( EffectBase effect )
	{
		for( int i=0; i<_targetArea.Count; ++i){
			var angle = angle_list[i];
			var tran = _targetArea[i].transform;
			// Parenting moves every fan to the newest impact effect, so the fans always follow the
			// most recent effect only.
			tran.parent = effect.CacheTrans;
			tran.localPosition = Vector3.zero;
			tran.localRotation = Quaternion.Euler(Vector3.zero.AddY(angle));
		}
	}

	void OnDestroy(){
		foreach( var area in _targetArea )
		{
			Destroy(area);
		}
		// This step is skipped when no EffectManager instance exists.
		if (Singleton<EffectManager>.I != null){
			Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH, false);
			Singleton<EffectManager>.I.UnloadEffect(EFFECT_BULLET_PATH, false);
		}
	}
}
