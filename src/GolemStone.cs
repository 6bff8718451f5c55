/*
 * A destroyable gimmick stone owned by a golem, with an HP ring and no knockback. Its owner id and
 * defense are restored from save data, and its defense replaces the base stats value. Init sets up
 * the operator before base init and registers the stone with the stage object manager, and Kill
 * unregisters it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GolemStone : StageGimmickBase, IRestorationHandler
{
	public const float RADIUS = 0.8f;

	[RestoreField("owner_id")]
	public int _owner_id;

	[RestoreField("golem_stone_defens")]
	public int _defense;

	public List<UnityEngine.Collider> colliders = new List<UnityEngine.Collider>();

	/// <summary>
	/// ゴーレムの石準備状態。
	/// この時、ゴーレムの石はプレイヤー等とは衝突しない。
	/// </summary>
	public void SetActiveCollision( bool active )
	{
		// Toggles every collider in the list; colliders not added to it are unaffected.
		foreach ( UnityEngine.Collider collider in colliders )
		{
			collider.enabled = active;
		}
	}

	public Golem Owner
	{
		get
		{
			return (Golem)base.Owner;
		}
	}

	public override BattleCharacterStats GetStats()
	{
		BattleCharacterStats stats = base.GetStats();
		stats.Defense = _defense;

		return stats;
	}

	#region StageMonsterBase

	protected override bool ShowHPRing
	{
		get
		{
			return true;
		}
	}

	protected override bool CanKnockBack
	{
		get
		{
			return false;
		}
	}

	protected override bool IsDestroyable
	{
		get
		{
			return true;
		}
	}

	#endregion

	#region GimmickBaseImplement

	public override void Init( CharacterBase owner, GIMMICK_TYPE type, GimmickResource resource )
	{
		this.m_GimmickType = type;
		InitOperator( true );
		base.Init( owner, type, resource );
		StageObjectManager.I.AddStageObject( this );
	}

	public override void Kill( CharacterBase attacker = null )
	{
		base.Kill(attacker);

		StageObjectManager.I.RemoveStageObject(this);
	}

	#endregion
}
