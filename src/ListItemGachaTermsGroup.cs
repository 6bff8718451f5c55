/*
 * List entry showing the gacha terms text and a TermsContract whose buttons report to an object
 * the caller supplies. Button names given to OnButtonPressed are passed straight to the contract.
 */
using UnityEngine;

public class ListItemGachaTermsGroup : FixedListItemContainer
{
	[SerializeField]
	private PrefabLocator _termsContractLocator;
	[SerializeField]
	private TextMeshHelper textTermsOfUse;

	public void SetTosCallBackClass(UnityEngine.GameObject obj)
	{
		foreach (EX2D_Button btn in m_TermsContract.GetComponentsInChildren<EX2D_Button>())
		{
			btn.CallBackClass = obj;
		}
	}

	public void OnButtonPressed(string buttonName)
	{
		m_TermsContract.PressedButton(buttonName);
	}

	public void SetTermsOfUse(string str)
	{
		string termsOfUse = str;

		// Null or empty text falls back to the common gacha rule message. Either way, the text is
		// passed through GameString.DecodeString.
		if (string.IsNullOrEmpty(termsOfUse))
		{
			termsOfUse = GameString.GetString(Message.Common_msg.GACHA_DESCRIBE_REGLARION);
		}
		
		this.textTermsOfUse.SetText(
			GameString.DecodeString(termsOfUse)
		);
	}
	
	private TermsContract m_TermsContract
	{
		get
		{
			return _termsContractLocator.GetInstance<TermsContract>();
		}
	}
}
