/*
 * Turns a HumanEnemy into a friendly NPC driven by a FriendlyNPCParameter. It reports itself as a
 * FRIEND and takes its name and group from the parameter. It picks its AI component from the
 * parameter's AI setting. During logic setup it applies an optional move-speed buff before
 * initialising its state logic.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using SRPG;

public class FriendlyHumanNPC : HumanEnemy
{
	#region StageObjectBase
	
	public override string DisplayName
	{
		get
		{
			return Parameter.CharacterName;
		}
	}

	#endregion
	
	#region StageCharacterBase
	
	public override string GroupId
	{
		get
		{
			// Each variation gets its own group, e.g. variationNo 3 gives "FriendlyNPC3", so NPCs
			// of the same variation share one GroupId.
			return "FriendlyNPC" + Parameter.variationNo;
		}
	}
	
	protected override IEnumerable<KeyValuePair<string, string>> PrefabPathsForBoneNames
	{
		get
		{
			return null;
		}
	}
	
	public override ICharacterAI AddAI()
	{
		// An AI component already on the object is returned as is, so repeated calls do not add a
		// second AI.
		ICharacterAI ai = this.GetComponent( typeof( ICharacterAI ) ) as ICharacterAI;
		if( ai != null ) return ai;
		
		FriendlyNPCParameter.AI type = Parameter.GetAI();
		switch ( type )
		{
		case FriendlyNPCParameter.AI.Attack:
			ai = gameObject.AddComponent<FriendlyNPCAI_Normal>();
			break;

		case FriendlyNPCParameter.AI.FollowPlayer_NoAttack:
		// Both follow modes share one AI class, and unlisted values fall back to the attacking AI.
		case FriendlyNPCParameter.AI.FollowPlayer_Attack:
			ai = gameObject.AddComponent<FriendlyNPCAI_FollowPlayer>();
			break;

		case FriendlyNPCParameter.AI.NoMove:
			ai = gameObject.AddComponent<FriendlyNPCAI_NoMove>();
			break;

		default:
			ai = gameObject.AddComponent<FriendlyNPCAI_Normal>();
			break;
		}
		
		return ai;
	}
	
	public override PLAYER_TYPE PlayerType
	{
		get
		{
			return PLAYER_TYPE.FRIEND;
		}
	}

	#endregion
	
	public FriendlyNPCParameter Parameter
	{
		get
		{
			// Hard cast: throws InvalidCastException if the base parameter is not a
			// FriendlyNPCParameter.
			return (FriendlyNPCParameter)base.Parameter;
		}
	}
	
	public Logic_FriendlyHumanNPC_Status Status
	{
		get
		{
			return (Logic_FriendlyHumanNPC_Status)m_StatusLogic;
		}
	}

	#region HumanEnemy implementation
	
	protected override void Init(CharacterParameter param)
	{
		base.Init(param);
		param.PlayerCharacterName = DisplayName;
	}
	
	protected override void OnInitLogics()
	{
		ApplyMoveBuff();
		
		((Logic_FriendlyHumanNPC_State)State).InitState();
	}

	#endregion

	#region GroupMember Stuff

	private void ApplyMoveBuff()
	{
		if ( Parameter.moveSpeedBuffValue > 0)
		{
			Buff buff = new Buff( Parameter.moveSpeedBuffValue , 1 , true , -1 );
			this.Buff.AddBuff( BUFF_TYPE.MOVE , buff );
		}
	}
	
	#endregion
}
