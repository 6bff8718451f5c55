/*
 * Drives one party slot on the confirm screen. It shows the character's HP, attack and summed
 * defence, and holds a 3D model under Locator. The PlayerNumber setter chooses between helper and
 * player visuals and sets the role label: LEADER and HELPER get one string, SUB_A and SUB_B
 * another. The model is handed in through SetCharacterGenerator and released with
 * BackCharacterGenerator. SetSelectIcon and IsSelected share the selected group's active state.
 */
using System;
using UnityEngine;

public class ListItemCharacterConfirm : MonoBehaviour
{
	/// <summary>
	/// Slot roles; MAX_NUM is a count, and the setter's switch leaves the label unchanged for it.
	/// </summary>
	public enum PLAYER_NUMBER
	{
		LEADER,
		SUB_A,
		SUB_B,
		HELPER,
		MAX_NUM
	}

	/// <summary>
	/// Model currently owned by this slot; replacing or releasing it destroys the object.
	/// </summary>
	private GameObject m_Character;

	private Transform m_ChacheTrans;

	[SerializeField]
	private TextMesh m_TextCharaHP;

	[SerializeField]
	private TextMesh m_TextCharaAttack;

	[SerializeField]
	private TextMesh m_TextCharaDefence;

	[SerializeField]
	private TextMesh m_TextPlayertype;

	[SerializeField]
	private GameObject m_SelectedGroup;

	[SerializeField]
	private GameObject m_NonSelectedGroup;

	[SerializeField]
	private GameObject m_PlayerStatusWindowBg;

	[SerializeField]
	private GameObject m_HelperStatusWindowBg;

	[SerializeField]
	private Transform m_Locator;

	private int m_CharaId;

	[SerializeField]
	private GameObject m_LeaderIcon;

	[SerializeField]
	private GameObject m_HelperIcon;

	[SerializeField]
	private GameObject m_PlayerBg;

	[SerializeField]
	private GameObject m_HelperBg;

	[SerializeField]
	private GameObject[] m_CaptionAndIcon;

	[SerializeField]
	private ListItemCharacterConfirm.PLAYER_NUMBER m_PlayerNumber;

	private bool m_MultiLobbyMode;

	public GameObject Character
	{
		get
		{
			return this.m_Character;
		}
	}

	public Transform Locator
	{
		get
		{
			return this.m_Locator;
		}
		set
		{
			this.m_Locator = value;
		}
	}

	public int CharaId
	{
		get
		{
			return this.m_CharaId;
		}
		set
		{
			this.m_CharaId = value;
		}
	}

	/// <summary>
	/// Helper slots show the helper window, background and icon, and all other slots show the
	/// player ones. Only LEADER shows the leader icon.
	/// </summary>
	public ListItemCharacterConfirm.PLAYER_NUMBER PlayerNumber
	{
		get
		{
			return this.m_PlayerNumber;
		}
		set
		{
			this.m_PlayerNumber = value;
			this.m_PlayerStatusWindowBg.SetActive(this.m_PlayerNumber != ListItemCharacterConfirm.PLAYER_NUMBER.HELPER);
			this.m_HelperStatusWindowBg.SetActive(this.m_PlayerNumber == ListItemCharacterConfirm.PLAYER_NUMBER.HELPER);
			this.m_LeaderIcon.SetActive(this.m_PlayerNumber == ListItemCharacterConfirm.PLAYER_NUMBER.LEADER);
			this.m_HelperIcon.SetActive(this.m_PlayerNumber == ListItemCharacterConfirm.PLAYER_NUMBER.HELPER);
			this.m_PlayerBg.SetActive(this.m_PlayerNumber != ListItemCharacterConfirm.PLAYER_NUMBER.HELPER);
			this.m_HelperBg.SetActive(this.m_PlayerNumber == ListItemCharacterConfirm.PLAYER_NUMBER.HELPER);
			switch (this.m_PlayerNumber)
			{
			case ListItemCharacterConfirm.PLAYER_NUMBER.LEADER:
			case ListItemCharacterConfirm.PLAYER_NUMBER.HELPER:
				this.m_TextPlayertype.text = GameString.GetString(Message.Common_msg.REGLER, -1);
				break;
			case ListItemCharacterConfirm.PLAYER_NUMBER.SUB_A:
			case ListItemCharacterConfirm.PLAYER_NUMBER.SUB_B:
				this.m_TextPlayertype.text = GameString.GetString(Message.Common_msg.ALTERNATE, -1);
				break;
			}
		}
	}

	/// <summary>
	/// True hides every caption and icon part, false shows them again. The array must have no null
	/// entries.
	/// </summary>
	public bool MultiLobbyMode
	{
		set
		{
			this.m_MultiLobbyMode = value;
			GameObject[] captionAndIcon = this.m_CaptionAndIcon;
			for (int i = 0; i < captionAndIcon.Length; i++)
			{
				GameObject part = captionAndIcon[i];
				part.SetActive(!this.m_MultiLobbyMode);
			}
		}
	}

	public void SetSelectIcon(bool select)
	{
		this.m_SelectedGroup.SetActive(select);
		this.m_NonSelectedGroup.SetActive(!select);
	}

	/// <summary>
	/// Uses activeInHierarchy, so it returns false while the whole item is inactive, even when
	/// SetSelectIcon(true) was called.
	/// </summary>
	public bool IsSelected()
	{
		return this.m_SelectedGroup.activeInHierarchy;
	}

	/// <summary>
	/// Defence is body plus head defence. The character id is kept for the caller to read back.
	/// </summary>
	public void SetData(CharaModel chara)
	{
		this.m_TextCharaAttack.text = chara.weapon.atk.ToString();
		this.m_TextCharaDefence.text = (chara.body.def + chara.head.def).ToString();
		this.m_TextCharaHP.text = chara.hp.ToString();
		this.CharaId = chara.charaId;
	}

	/// <summary>
	/// Destroys any model already held before taking obj. It then parents obj under Locator with a
	/// cleared local transform, scales it by 80 and moves it to the GUI layer. isCopy is not read.
	/// </summary>
	public void SetCharacterGenerator(GameObject obj, bool isCopy = false)
	{
		if (this.m_Character != null)
		{
			UnityEngine.Object.Destroy(this.m_Character);
			this.m_Character = null;
		}
		this.m_Character = obj;
		this.m_ChacheTrans = obj.transform;
		this.m_ChacheTrans.parent = this.Locator.transform;
		this.m_ChacheTrans.ClearLocal();
		this.m_ChacheTrans.localScale = Vector3.one * 80f;
		this.m_Character.SetLayer(LayerMaskDef.GUI);
		this.m_Character.SetActive(true);
	}

	public void BackCharacterGenerator()
	{
		UnityEngine.Object.Destroy(this.m_Character);
		this.m_ChacheTrans = null;
		this.m_Character = null;
	}
}
