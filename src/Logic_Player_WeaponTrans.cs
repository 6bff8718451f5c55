/*
 * Handles a player's weapon transformation. When the weapon supports it and the gauge reaches the
 * required share, Trans plays a camera and animation sequence and switches the weapon combo rate
 * to the one for the weapon's own rarity. Untrans runs at turn end when the gauge falls below that
 * share, and switches to the rate of the rarity one step lower. The transformed flag is saved and
 * restored, and OnRestored and OnEnable replay the matching animation.
 */
using UnityEngine;
using System.Collections;

[RestorableClass]
public class Logic_Player_WeaponTrans : Logic_Character_Base, ITurnEndHandler, IRestorationHandler
{
	public new Player Owner
	{
		get { return (Player)base.Owner; }
	}

	WeaponParameter weaponParam;

	PlayerParameter playerParam;

	AnimationEventReceiver reciever;

	[SerializeField]
	float zoomDuration;

	[SerializeField]
	float zoomDistance;

	/// <summary>
	/// Saved under this key so a restored player keeps the transformed state. Init, OnRestored and
	/// OnEnable all read it.
	/// </summary>
	[RestoreField("player_weapon_transed")]
	bool isTransed;

	public override void Init (CharacterParameter chara)
	{
		playerParam = chara as PlayerParameter;
		weaponParam = playerParam.WeaponParam;
		// A player already transformed at this point keeps the current combo rate; otherwise the
		// reduced, untransformed rate is applied.
		if(!isTransed)
		{
			ReduceComboRate();
		}
	}

	public void OnRestored()
	{
		if(isTransed)
		{
			var transAnimator = Owner.GetComponentInChildren<WeaponTransAnimator>();
			if(transAnimator)
			{
				StartCoroutine(transAnimator.PlayTrans());
			}
		}
	}

	void OnEnable()
	{
		// Restarts the looping transformed animation whenever the component is enabled again while
		// transformed.
		if(isTransed)
		{
			var transAnimator = Owner.GetComponentInChildren<WeaponTransAnimator>();
			if(transAnimator)
			{
				transAnimator.PlayLoop();
			}
		}
	}

	public void OnTurnEnd()
	{
		// Compares normalized values: a RequireSp of 50 means the gauge must hold at least 50 of
		// 100 to stay transformed.
		if (Owner.Status.NormalizedSkillPoint < RequireSp / 100f)
		{
			Untrans();
		}
	}

	public IEnumerator Trans()
	{
		if (!CanTrans)
		{
			yield break;
		}

		// The flag is set before the sequence starts, so CanTrans is already false if Trans is
		// started again while it runs.
		IsTransed = true;

		SetActiveAnimReciever(true);

		SetTransComboRate();

		// For the length of the sequence the background is cleared to black, the stage is hidden
		// and stage animators are stopped. All three are undone at the end.
		BattleManager.I.BattleCamera.camera.backgroundColor = Color.black;
		BattleManager.I.BattleCamera.camera.clearFlags = CameraClearFlags.Color;
		Stage.I.SetActiveStage(false);
		StageObjectManager.I.DisableAllAnimators();

		Owner.CameraController.StopDolly();
		// The pan target is the player's position moved by -5 × right and +2.5 × forward, which
		// puts it to the left of and in front of the player.
		Owner.CameraController.BattleCam.Pan(Owner.CacheTrans.position + ((Owner.CacheTrans.right - Owner.CacheTrans.forward / 2) * -5), zoomDuration);

		var initialDistance = Owner.CameraController.BattleCam.Distance;
		yield return StartCoroutine(Zoom(initialDistance, zoomDistance, zoomDuration));

		var transAnimator = Owner.GetComponentInChildren<WeaponTransAnimator>();
		if(transAnimator)
		{
			yield return StartCoroutine(transAnimator.PlayTrans());
		}

		Owner.CameraController.BattleCam.Pan(Owner.CacheTrans.position + Owner.CacheTrans.forward * 5, 0.5f);
		Owner.CameraController.StartDolly();
		// The return zoom goes back to the distance captured before the sequence, taking half the
		// zoom time.
		yield return StartCoroutine(Zoom(Owner.CameraController.BattleCam.Distance, initialDistance, zoomDuration / 2f));

		Stage.I.SetActiveStage(true);
		BattleManager.I.BattleCamera.camera.clearFlags = CameraClearFlags.Depth;
		StageObjectManager.I.EnableAllAnimators();

		SetActiveAnimReciever(false);
	}

	public void Untrans()
	{
		if (!IsTransed)
		{
			return;
		}

		IsTransed = false;

		ReduceComboRate();

		var transAnimator = Owner.GetComponentInChildren<WeaponTransAnimator>();
		if(transAnimator)
		{
			StartCoroutine(transAnimator.PlayUntrans());
		}
	}

	public int RequireSp
	{
		get { return weaponParam.TransRequireSp; }
	}

	public bool IsTransed
	{
		get { return isTransed; }
		private set { isTransed = value; }
	}

	public bool CanTrans
	{
		get
		{
			if (!IsTransed && weaponParam.HasTrans && Owner.Status.NormalizedSkillPoint >= RequireSp / 100f)
			{
				return true;
			}
			return false;
		}
	}

	void SetActiveAnimReciever(bool active)
	{
		var transAnimator = Owner.GetComponentInChildren<WeaponTransAnimator>();
		if(transAnimator && transAnimator.EventReciever)
		{
			transAnimator.EventReciever.enabled = active;
		}
	}

	void ReduceComboRate()
	{
		if(weaponParam.HasTrans)
		{
			// Drops the rarity by one step of 10, so a rarity value of 40 maps to 30. If the
			// result is not a defined RARITY_TYPE value, C is used instead.
			var rarityNum = ((int)weaponParam.Rarity / 10 - 1) * 10;
			var original = RARITY_TYPE.C;
			if(System.Enum.IsDefined(typeof(RARITY_TYPE), rarityNum))
			{
				original = (RARITY_TYPE)rarityNum;
			}

			playerParam.WeaponComboRate =
				BattleMasterDataCache.equipTypeParam.comboRates.GetRateData(weaponParam.GetWeaponType(), original);
		}
	}

	void SetTransComboRate()
	{
		if(weaponParam.HasTrans)
		{
			playerParam.WeaponComboRate =
				BattleMasterDataCache.equipTypeParam.comboRates.GetRateData(weaponParam.GetWeaponType(), weaponParam.Rarity);
		}
	}

	IEnumerator Zoom(float from, float to, float duration)
	{
		ChaseCameraController chaseCam = Owner.CameraController.BattleCam.ComponentCache.GetComponent<ChaseCameraController>(false);
		chaseCam.ChasingTarget = Owner.CacheTrans;

		var time = 0f;
		// The distance follows a linear interpolation advanced by deltaTime each frame; a duration
		// of zero or less skips the loop entirely.
		while(time < duration)
		{
			chaseCam.Distance = Mathf.Lerp(from, to, time / duration);
			time += Time.deltaTime;
			yield return null;
		}
	}
}
