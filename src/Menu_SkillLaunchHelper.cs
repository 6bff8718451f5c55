/*
 * Drives an in-game skill instruction panel. SetLaunchType stores the launch and effect types,
 * shows or hides the charge gauge and places the instruction text. SetChargeGauge then scales the
 * gauge fill and passes the clamped value to SetText, which picks the message and colour from the
 * stored types and that value. SetLaunchType has to run before any gauge update, because SetText
 * only reads the stored types. Gauge-less types call SetText directly with its default arguments.
 */
using UnityEngine;

public class Menu_SkillLaunchHelper : EX2D_GUIController
{
	[SerializeField]
	private TextMeshHelper instructText;
	
	[SerializeField]
	private GameObject gauge;

	[SerializeField]
	private exSpriteBorder chargeBorder;
	
	/// <summary>
	/// Set by SetLaunchType and read by every later SetText call; until that first call both hold
	/// their enum's zero value.
	/// </summary>
	private SKILL_LAUNCH_TYPE launchType;
	private SKILL_EFFECT_TYPE effectType;
	
	/// <summary>
	/// Text position used while the gauge is visible: 10 units above the centred (0, 0, -1)
	/// position that the gauge-less types use.
	/// </summary>
	private Vector3 offsetTextPos = new Vector3(0f, 10f, -1f);
	
	public exSpriteBorder SecondChargeBorder;
	public exSpriteBorder ThirdChargeBorder;

	public void SetLaunchType(SKILL_LAUNCH_TYPE launchType, SKILL_EFFECT_TYPE effectType)
	{
		this.launchType = launchType;
		this.effectType = effectType;
		
		// Gauge types seed the fill with 1 or 0, and that call also writes the text, so only the
		// gauge-less cases call SetText themselves.
		switch(this.launchType)
		{
			case SKILL_LAUNCH_TYPE.CONTINUOUS:
				gauge.SetActive(false);
				
				instructText.transform.localPosition = new Vector3(0f, 0f, -1f);			
				SetText();
				break;
				
			case SKILL_LAUNCH_TYPE.CHARGE_WAIT:
				instructText.transform.localPosition = offsetTextPos;
				gauge.SetActive(true);
				// Starting full means the first text shown is the full-charge message: focus for
				// damage, recovery otherwise.
				SetChargeGauge(1f);
				break;
				
			case SKILL_LAUNCH_TYPE.CHARGE_BONUS:
				instructText.transform.localPosition = offsetTextPos;
				gauge.SetActive(true);
				// Starting empty shows the white charge-bonus prompt until the gauge reaches 1.
				SetChargeGauge(0f);
				break;
				
			case SKILL_LAUNCH_TYPE.CONSUME:
				instructText.transform.localPosition = offsetTextPos;
				gauge.SetActive(true);
				SetChargeGauge(1f);
				break;
				
			case SKILL_LAUNCH_TYPE.CONTINUOUS_PULL:
				gauge.SetActive(false);
				
				instructText.transform.localPosition = new Vector3(0f, 0f, -1f);
				SetText();
				break;
			
			case SKILL_LAUNCH_TYPE.CANT_TARGET:
				instructText.transform.localPosition = offsetTextPos;
				gauge.SetActive(true);
				SetChargeGauge(1f);
				break;
			
			case SKILL_LAUNCH_TYPE.MOVE_GAUGE:
				instructText.transform.localPosition = offsetTextPos;
				gauge.SetActive(true);
				
				// The second and third borders are switched on only for this type.
				SetOtherChargeBorder(true);
				
				SetChargeGauge(0f);
				break;
		}
	}
	
	/// <summary>
	/// Shows or hides both extra borders together.
	/// </summary>
	private void SetOtherChargeBorder(bool active)
	{
		SecondChargeBorder.gameObject.SetActive(active);
		ThirdChargeBorder.gameObject.SetActive(active);
	}
	
	/// <summary>
	/// Clamps the value to the 0 to 1 range before scaling, so 1.4 becomes 1 and -0.2 becomes 0. It
	/// then stretches the border horizontally and refreshes the text with the clamped value.
	/// isMoveGauge only changes the MOVE_GAUGE text.
	/// </summary>
	public void SetChargeGauge(float normalizedValue, bool isMoveGauge = false)
	{
		normalizedValue = Mathf.Clamp(normalizedValue, 0f, 1f);
		
		chargeBorder.scale = new Vector2(normalizedValue, 1f);
		chargeBorder.Commit();
		
		SetText(normalizedValue, isMoveGauge);
	}
	
	/// <summary>
	/// With the defaults 0 and false, calls from SetLaunchType land on the uncharged branches;
	/// CONTINUOUS and CONTINUOUS_PULL ignore both arguments.
	/// </summary>
	private void SetText(float normalizedValue = 0f, bool isMoveGauge = false)
	{
		switch(launchType)
		{
			case SKILL_LAUNCH_TYPE.CONTINUOUS:
				// Every non-damage effect falls through to the green recovery text here and in the
				// other cases.
				if(effectType == SKILL_EFFECT_TYPE.DAMAGE)
				{
					instructText.color = Color.white;
					instructText.text = GameString.GetStringInGame(Message.Ingame_msg.SKILL_INSTRUCT_CONTINUOUS.ToString());
				}
				else
				{
					instructText.color = Color.green;
					instructText.text = GameString.GetStringInGame(Message.Ingame_msg.SKILL_INSTRUCT_RECOVERY.ToString());
				}
				break;
				
			case SKILL_LAUNCH_TYPE.CHARGE_WAIT:
				// Only a fill that reaches 1 counts as charged, which after clamping means exactly
				// 1, so 0.99 still shows the white wait prompt.
				if(normalizedValue >= 1f && effectType == SKILL_EFFECT_TYPE.DAMAGE)
				{
					instructText.color = Color.red;
					instructText.text = GameString.GetStringInGame(Message.Ingame_msg.SKILL_INSTRUCT_FOCUS.ToString());
				}
				else if(normalizedValue >= 1f)
				{
					instructText.color = Color.green;
					instructText.text = GameString.GetStringInGame(Message.Ingame_msg.SKILL_INSTRUCT_RECOVERY.ToString());
				}
				else
				{
					instructText.color = Color.white;
					instructText.text = GameString.GetStringInGame(Message.Ingame_msg.SKILL_INSTRUCT_CHARGE_WAIT.ToString());
				}
				break;
				
			case SKILL_LAUNCH_TYPE.CHARGE_BONUS:
				if(normalizedValue >= 1f && effectType == SKILL_EFFECT_TYPE.DAMAGE)
				{
					instructText.color = Color.red;
					instructText.text = GameString.GetStringInGame(Message.Ingame_msg.SKILL_INSTRUCT_CHARGE_BONUS_MAX.ToString());
				}
				else if(normalizedValue >= 1f)
				{
					instructText.color = Color.green;
					instructText.text = GameString.GetStringInGame(Message.Ingame_msg.SKILL_INSTRUCT_RECOVERY.ToString());
				}
				else
				{
					instructText.color = Color.white;
					instructText.text = GameString.GetStringInGame(Message.Ingame_msg.SKILL_INSTRUCT_CHARGE_BONUS.ToString());
				}
				break;
			
			case SKILL_LAUNCH_TYPE.CONSUME:
				// Shows a rounded percentage instead of a localized message, e.g. 0.456 gives
				// "Energy Remaining:46%".
				instructText.text = "Energy Remaining:" + Mathf.RoundToInt(normalizedValue * 100f) + "%";
				
				// The upper bound always holds after clamping. Bands: 0.5 and above is green,
				// above 0.25 is yellow, 0.25 or lower is red; e.g. 0.3 is yellow and 0.25 is red.
				if(normalizedValue <= 1f && normalizedValue >= 0.5f)
				{
					instructText.color = Color.green;
				}
				else if(normalizedValue > 0.25f)
				{
					instructText.color = Color.yellow;
				}
				else
				{
					instructText.color = Color.red;
				}
				break;
			
			case SKILL_LAUNCH_TYPE.CONTINUOUS_PULL:
				if(effectType == SKILL_EFFECT_TYPE.DAMAGE)
				{
					instructText.color = Color.white;
					instructText.text = GameString.GetStringInGame(Message.Ingame_msg.SKILL_INSTRUCT_CONTINUOUS_PULL.ToString());
				}
				else
				{
					instructText.color = Color.green;
					instructText.text = GameString.GetStringInGame(Message.Ingame_msg.SKILL_INSTRUCT_RECOVERY.ToString());
				}
				break;
			
			case SKILL_LAUNCH_TYPE.CANT_TARGET:
				// Uses the same threshold rule as CHARGE_WAIT, but with the target message when
				// full.
				if(normalizedValue >= 1f && effectType == SKILL_EFFECT_TYPE.DAMAGE)
				{
					instructText.color = Color.red;
					instructText.text = GameString.GetStringInGame(Message.Ingame_msg.SKILL_INSTRUCT_TARGET.ToString());
				}
				else if(normalizedValue >= 1f)
				{
					instructText.color = Color.green;
					instructText.text = GameString.GetStringInGame(Message.Ingame_msg.SKILL_INSTRUCT_RECOVERY.ToString());
				}
				else
				{
					instructText.color = Color.white;
					instructText.text = GameString.GetStringInGame(Message.Ingame_msg.SKILL_INSTRUCT_CHARGE_WAIT.ToString());
				}
				break;
				
			case SKILL_LAUNCH_TYPE.MOVE_GAUGE:
				// Chooses the text by the isMoveGauge flag, not by the fill value.
				if(isMoveGauge && effectType == SKILL_EFFECT_TYPE.DAMAGE)
				{
					instructText.color = Color.red;
					instructText.text = GameString.GetStringInGame(Message.Ingame_msg.SKILL_INSTRUCT_CHARGE_MOVE.ToString());
				}
				else if(isMoveGauge)
				{
					instructText.color = Color.green;
					instructText.text = GameString.GetStringInGame(Message.Ingame_msg.SKILL_INSTRUCT_RECOVERY.ToString());
				}
				else if(!isMoveGauge)
				{
					instructText.color = Color.white;
					instructText.text = GameString.GetStringInGame(Message.Ingame_msg.SKILL_INSTRUCT_CHARGE_WAIT.ToString());
				}
				break;
		}
	}
}
