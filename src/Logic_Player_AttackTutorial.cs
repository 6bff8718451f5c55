/*
 * Shows a rubber-pulling instruction for Power and AttackDirection on the sibling CharacterBase's
 * UI from Start until destruction. Success fires OnSuccess and removes the component, which hides
 * the instruction. Failure only fires OnFailed and leaves the tutorial running.
 */
using System;
using UnityEngine;

public class Logic_Player_AttackTutorial : Logic_Character_Base {

	public Vector3 AttackDirection;
	public float Power;

	public Action OnSuccess;
	public Action OnFailed;

	public override void Init(CharacterParameter parameter)
	{

	}

	void Start()
	{
		CharacterBase chara = GetComponent<CharacterBase>();
		chara.UI.ShowRubberPullingInstruct(Power, AttackDirection);
	}

	void OnDestroy()
	{
		CharacterBase chara = GetComponent<CharacterBase>();
		chara.UI.HideRubberPullingInstruct();
	}

	public void OnAttackSucceeded()
	{
		if (OnSuccess != null) OnSuccess();
		GameObject.Destroy(this);
	}

	public void OnAttackFailed(Vector3 attackDirection, float power)
	{
		if (OnFailed != null) OnFailed();
	}

}
