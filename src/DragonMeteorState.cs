/*
 * Plays the dragon's meteor attack after DragonMeteorOperation has stored RandomSeed and
 * MeteorPositions and routed the dragon here through DRAGON_FLYING_UP. OnEnter frames all alive
 * non-reserve characters, sets the Meteor animator flag and registers three waits on the
 * animator's state info. At 30% of the METEOR-tagged state the breath effect plays, and at 50%
 * Meteor spawns ground objects at MeteorPositions and damages every alive Friends character.
 * Reaching METEOR_WAIT calls Finish, which clears the flag, ends the METEOR_ENVIRONMENT looped
 * effect and hands over to DragonFlyingDownState with FinishTurn set and WAIT as its next state.
 */
using System;
using System.Linq;
using UnityEngine;


/// <summary>
/// ドラゴンのメテオ状態
/// </summary>
public class DragonMeteorState : State<CharacterBase>
{
	/// <summary>
	/// Seed for the generator built in Meteor; it drives the random rotation given to each spawned
	/// object.
	/// </summary>
	public int RandomSeed;

	/// <summary>
	/// Points where objects are spawned, one per entry, except for HOLY_DRAGON, which gets only the
	/// drop effect.
	/// </summary>
	public Vector3[] MeteorPositions;


	public DragonMeteorState()
	{
	}

	/// <summary>
	/// オーナー
	/// </summary>
	public Dragon Owner { get { return (Dragon)base.Owner; } }


	public override void OnEnter()
	{
		base.OnEnter();

		// 対象を設定する
		Owner.CameraController.SetTargets(StageObjectUtils.Alive(StageObjectManager.I.NonReserveCharacters));
		Owner.CameraController.StartDolly();

		StartAttack();

		// The three waits run side by side, so they fire in the order the animation reaches their
		// conditions, not in the order they were registered.
		UnityUtils.InvokeAfterCoroutine(this,
			UnityUtils.WaitUntil(this, () => {
				var stateInfo = Owner.Animation.AnimatorStateInfo;
				// The tag is checked together with normalizedTime, so progress from some other
				// animator state cannot satisfy the condition.
				return stateInfo.tagHash == AnimatorHashes.GetHash("METEOR") && stateInfo.normalizedTime >= 0.3f;
			}),
			() => {
				// ブレスエフェクトを出す
				MeteorBreath();
			}
		);

		UnityUtils.InvokeAfterCoroutine(this,
			UnityUtils.WaitUntil(this, () => {
				var stateInfo = Owner.Animation.AnimatorStateInfo;
				return stateInfo.tagHash == AnimatorHashes.GetHash("METEOR") && stateInfo.normalizedTime >= 0.5f;
			}),
			() => {
				Meteor();
			}
		);


		UnityUtils.InvokeAfterCoroutine(this,
			UnityUtils.WaitUntil(this, () => {
				var stateInfo = Owner.Animation.AnimatorStateInfo;
				// Only the tag is checked; reaching METEOR_WAIT ends the state.
				return stateInfo.tagHash == AnimatorHashes.GetHash("METEOR_WAIT");
			}),
			() => {
				Finish();
			}
		);

	}


	/// <summary>
	/// 攻撃開始時の呼び出し
	/// </summary>
	private void StartAttack()
	{
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Meteor"), true);
	}


	/// <summary>
	/// 攻撃開始
	/// </summary>
	private void MeteorBreath()
	{
		Owner.EffectPlayer.PlayEffectOneShot("METEOR_METEOR_BREATH", Owner.Nose.position);
	}


	/// <summary>
	/// ミニドラゴンを作る
	/// </summary>
	/// <param name="random"></param>
	private void CreateMiniDragon(System.Random random, SpeedCounter.Group group)
	{

		// Each point returned here gets one mini dragon, and the same random also sets each one's
		// rotation.
		var pl = AIUtil.GridPointsSpherePlacableRandTake(Singleton<Stage>.I, 1f, 1.5f, 1f, random, 3);

		foreach (var pos in pl)
		{
			var position = pos;
			// 出現エフェクトを出す
			Owner.EffectPlayer.PlayEffectOneShot("METEOR_DROP", position);

			// Parameters are built at run time: the type comes from the owner's first dependent
			// character resource, and the stats are the fixed values below.
			var param = ScriptableObject.CreateInstance<MiniDragonParameter>();
			var resource = StageObjectResourceProvider.GetCharacterResource((int)Owner.CharacterType);
			var dependentResource = resource.GetDependentCharactersResource(0);
			param.CharaType = (CHARA_TYPE)dependentResource.id;
			param.Atb = 20;
			param.MaxHP = 500;
			param.Defense = 100;
			param.Level = 10;
			param.AttackPowers = new[] { 100, 100, 100 };
			var miniDragon = MiniDragon.CreateDynamically(param, position, Quaternion.identity);

			// The new unit's speed counter joins the given group before the unit is added to the
			// stage.
			group.AddMember(miniDragon.SpeedCounter);

			StageObjectManager.I.AddStageObject(miniDragon);
			// Random yaw between 0 and 360 degrees from AIUtil.NextFloat; draws come from the
			// shared generator, so the spawn order decides which angle each unit gets.
			miniDragon.CacheTrans.rotation = Quaternion.AngleAxis(AIUtil.NextFloat(random, 0, 360), Vector3.up);

		}
	}


	private void CreateStone(System.Random random)
	{
		foreach (var pos in MeteorPositions)
		{
			var position = pos;
			// 出現エフェクトを出す
			Owner.EffectPlayer.PlayEffectOneShot("METEOR_DROP", position);

			// DRAGON_STONE is the default. BLUE_DRAGON and WIND_DRAGON switch the type, and
			// HOLY_DRAGON skips the point after its drop effect has already played.
			GIMMICK_TYPE gimmickType = GIMMICK_TYPE.DRAGON_STONE;

			if (Owner.CharacterType == CHARA_TYPE.BLUE_DRAGON)
			{
				gimmickType = GIMMICK_TYPE.BLUE_DRAGON_STONE;
			}
			else if (Owner.CharacterType == CHARA_TYPE.HOLY_DRAGON)
			{
				continue; // 今はやらない
			}
			else if (Owner.CharacterType == CHARA_TYPE.WIND_DRAGON)
			{
				gimmickType = GIMMICK_TYPE.TORNADO;
			}

			// The object itself comes from Owner.GetMeteorResource; gimmickType only decides
			// whether the tornado setup below runs.
			var stone = GimmickCreator.Create(Owner.GetMeteorResource(), position, Owner);
			StageObjectManager.I.AddStageObject(stone);
			if (gimmickType == GIMMICK_TYPE.TORNADO)
			{
				var tornado = stone.GetComponent<SliderTornado>();
				tornado.Init(Owner.GetTornadoTurn(), Owner.GetTornadoSpeedRate(), Owner.GetTornadeMinSpeed(), Owner.GetTornadoRot());

			}
			// One random angle is drawn per spawned object, in MeteorPositions order; skipped
			// HOLY_DRAGON points draw nothing.
			stone.CacheTrans.rotation = Quaternion.AngleAxis(AIUtil.NextFloat(random, 0, 360), Vector3.up);
		}
	}




	/// <summary>
	/// Meteor
	/// </summary>
	private void Meteor()
	{
		// A fresh generator from RandomSeed, so the stone rotations repeat for the same seed and
		// positions.
		var random = new System.Random(RandomSeed);

		// Looks up the existing MINI_DRAGON speed-counter group by id, and creates one when none
		// is found.
		var groupId = MiniDragon.GetGroupId(CHARA_TYPE.MINI_DRAGON);
		var group = StageObjectManager.I.Groups.FirstOrDefault(g => g.GroupId == groupId);
		if (group == null)
		{
			group = new SpeedCounter.Group(groupId);
		}

		//岩を作る
		CreateStone(random);

		// Every alive Friends character in NonReserveCharacters is hit, with no range check.
		var targets = StageObjectUtils.Alive(StageObjectUtils.Friends(StageObjectManager.I.NonReserveCharacters));
		foreach (var target in targets)
		{
			// ElementAtOrDefault gives 0 when AttackPowers has no METEOR entry.
			var damiAttackInfo = new AttackInfo { Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Dragon.ATTACK_NUMBERS.METEOR), Attributes = AttackAttributes.Magic };
			// The element attack is Fire unless the owner is BLUE_DRAGON (Ice), HOLY_DRAGON
			// (Shine) or WIND_DRAGON (Wind).
			var elemAttackInfo = new AttackInfo { Attack = Owner.GetElementAttackPower(Dragon.ATTACK_NUMBERS.METEOR), Attributes = AttackAttributes.Fire };
			if (Owner.CharacterType == CHARA_TYPE.BLUE_DRAGON)
			{
				elemAttackInfo.Attributes = AttackAttributes.Ice;

			}
			else if (Owner.CharacterType == CHARA_TYPE.HOLY_DRAGON)
			{
				elemAttackInfo.Attributes = AttackAttributes.Shine;

			}
			else if (Owner.CharacterType == CHARA_TYPE.WIND_DRAGON)
			{
				elemAttackInfo.Attributes = AttackAttributes.Wind;

			}

			Owner.PlayAttrEffect(new[] { damiAttackInfo, elemAttackInfo }, target);

			var op = Owner.CreateDamageOperation(target, damiAttackInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER, sub_attack_info: new[] { elemAttackInfo });
			target.Operator.ExecuteOperations(op);
		}
	}


	/// <summary>
	/// 終了
	/// </summary>
	private void Finish()
	{
		Owner.CameraController.StopDolly();

		Owner.EffectPlayer.GetLoopedEffect("METEOR_ENVIRONMENT").End();

		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Meteor"), false);

		// DragonFlyingDown状態にする
		var next = Owner.ComponentCache.GetComponent<DragonFlyingDownState>();
		// Set on the cached DragonFlyingDownState before the state change, so the values are in
		// place when that state enters.
		next.NextState = Logic_Character_State.STATE.WAIT;
		next.FinishTurn = true;
		Owner.State.Change(Logic_Character_State.STATE.DRAGON_FLYING_DOWN);
	}
}
