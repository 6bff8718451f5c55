using UnityEngine;

/// <summary>
/// A character's share of co-op sync: packs its position, rotation, HP, combo and speed into the
/// packets the turn setup exchanges, and applies the packets the other side sent.
/// </summary>
public class Logic_Character_Sync : MonoBehaviour
{
	CharacterBase Owner { get { return GetComponent<CharacterBase>(); } }

	public Coop_Model_Status.Status CreateSyncStatus()
	{
		var status = new Coop_Model_Status.Status();
		status.id = Owner.Id;
		status.position = transform.position;
		status.rotation = transform.rotation;
		status.hp = Owner.Status.HP;
		var player = Owner as Player;
		if (player != null) status.combo = player.ComboCounter.ComboCount;
		return status;
	}

	public void SyncStatus(Coop_Model_Status.Status status)
	{
		transform.position = status.position;
		transform.rotation = status.rotation;
		Owner.Status.HP = status.hp;
		var player = Owner as Player;
		if (player != null && player.ComboCounter.ComboCount != status.combo) {
			player.ComboCounter.ClearComboCount();
			player.ComboCounter.AddComboCount(status.combo);
		}
	}

	public Coop_Model_BattleChange.Status CreateSpeedSyncStatus()
	{
		var counter = Owner.SpeedCounter;
		var status = new Coop_Model_BattleChange.Status();
		status.Id = Owner.Id;
		status.Speed = Mathf.RoundToInt(counter.CurrentSpeed);
		status.Priority = counter.Priority;
		status.Immobile = counter.Immobile;
		return status;
	}

	public void SyncSpeedStatus(Coop_Model_BattleChange.Status status)
	{
		var counter = Owner.SpeedCounter;
		counter.CurrentSpeed = status.Speed;
		counter.Priority = status.Priority;
		counter.Immobile = status.Immobile;
	}
}
