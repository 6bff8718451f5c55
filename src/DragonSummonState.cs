/*
 * Plays a boss's summoning sequence and spawns one summoned minion for each entry in
 * SummonPositions. OnEnter points the camera at the living characters. It then runs a chain of
 * timed callbacks: the Summon animator flag is raised, a roar sound plays, the minions are
 * created, and a landing sound plays. Last, the flag is cleared and Finish ends the turn and
 * returns the owner to WAIT. OnExit stops and freezes the owner's rigidbody and ends the camera
 * dolly.
 */
using UnityEngine;
using System.Linq;
using System;

public class DragonSummonState : State<CharacterBase>
{
	public int RandomSeed;
	public Vector3[] SummonPositions;
	public CHARA_TYPE SummonType = CHARA_TYPE.MINI_DRAGON_WHITE;

	public Dragon Owner { get { return (Dragon)base.Owner; } }

	public override void OnEnter()
	{
		Owner.CameraController.SetTargets(StageObjectUtils.Alive(StageObjectManager.I.NonReserveCharacters));
		Owner.CameraController.StartDolly();

		// Each later callback is scheduled from inside the one that encloses it, so its delay is
		// counted from the moment that callback runs, not from OnEnter.
		this.InvokeAfterSeconds(0.5f, () =>
		{
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Summon"), true);

			this.InvokeAfterSeconds(1.2f, () =>
			{
				Singleton<Sounds>.I.PlaySE(Owner.SEParam.GetClip(Owner.SEParam.Roar));
			});
			this.InvokeAfterSeconds(1.7f, () =>
			{
				CreateMiniDragon();

				this.InvokeAfterSeconds(0.2f, () =>
				{
					Singleton<Sounds>.I.PlaySE(Owner.SEParam.GetClip(Owner.SEParam.Land));
				});

				this.InvokeAfterSeconds(0.8f, () =>
				{
					Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Summon"), false);
					Finish();
				});
			});
		});
	}

	private void CreateMiniDragon()
	{
		// With the same seed and the same number of positions, the facing angles repeat.
		var rand = new System.Random(RandomSeed);

		SpeedCounter.Group group = GetGroup();

		foreach (var pos in SummonPositions)
		{
			var summonPos = pos;
			Owner.EffectPlayer.PlayEffectOneShot("METEOR_DROP", summonPos);
			var newParam = ScriptableObject.CreateInstance<MiniDragonParameter>();
			newParam.CharaType = SummonType;
			// The chara type that is kept is the id of the owner's first dependent character
			// resource, and it replaces the SummonType set just above.
			CharacterResource resource = StageObjectResourceProvider.GetCharacterResource((int)Owner.CharacterType).GetDependentCharactersResource(0);
			newParam.CharaType = (CHARA_TYPE)resource.id;
			newParam.NameKeyString = Message.Ingame_msg.NAME_MINIDRAGON.ToString();
			Owner.SetMiniDraParam(ref newParam);
			// Both reward values are set after SetMiniDraParam, so every summoned minion ends with
			// 0 for each, whatever that call set.
			newParam.RewardItemPer = 0;
			newParam.RewardMoneyPer = 0;
			var newDragon = MiniDragon.CreateDynamically(newParam, summonPos, Quaternion.identity);
			// Each new minion joins the group from GetGroup before it is registered with the stage
			// manager.
			group.AddMember(newDragon.SpeedCounter);
			StageObjectManager.I.AddStageObject(newDragon);
			newDragon.CacheTrans.rotation = Quaternion.AngleAxis(AIUtil.NextFloat(rand, 0, 360), Vector3.up);
		}
	}

	private SpeedCounter.Group GetGroup()
	{
		string groupId = MiniDragon.GetGroupId(SummonType);
		// A group whose id matches the summon type is reused. If there is none, a new group with
		// that id is made.
		var group = StageObjectManager.I.Groups.FirstOrDefault(g => g.GroupId == groupId);
		if (group == null)
		{
			group = new SpeedCounter.Group(groupId);
		}
		return group;
	}

	public override void OnExit()
	{
		Owner.StopRigidbody();
		Owner.FreezeRigidbody();
		Owner.CameraController.StopDolly();
	}

	private void Finish()
	{
		Owner.Operator.ExecuteOperations(new FinishTurnOperation());
		Owner.State.Change(Logic_Character_State.STATE.WAIT);
	}
}
