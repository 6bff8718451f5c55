/*
 * Fills one character list row from a CharaModel: it writes name, level, HP, attack, defence and
 * comment into the TextMesh fields and shows a 3D UI model of the character under a locator
 * transform. Awake caches the button and hides the refollow icon and the mate-point text. Every
 * SetData overload ends in the full SetData, which loads and parents the model and activates it
 * one fixed step later. The item destroys that model itself in OnDestroy. GetChildButton and
 * SetCallbackClass let a caller point a named child button at its own handler object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(EX2D_Button))]
public class ListItemCharacter : MonoBehaviour
{
	/// <summary>
	/// Cached in Awake; SetData skips the callback wiring while this is null.
	/// </summary>
	private EX2D_Button m_ButtonControll;
	[SerializeField]
	private TextMesh m_TextMate;
	private CharaModel m_CharaModel;
	private FriendModel m_FriendModel;
	/// <summary>
	/// Model instance created by SetData and destroyed in OnDestroy.
	/// </summary>
	private UIPlayer m_UICharacter;
	[SerializeField]
	private Transform m_CharaLocator;
	[SerializeField]
	private Color m_CaptionColor;
	[SerializeField]
	private TextMesh m_TextName;
	[SerializeField]
	private TextMesh m_TextLevel;
	[SerializeField]
	private TextMesh m_TextCharaHP;
	[SerializeField]
	private TextMesh m_TextCharaAttack;
	[SerializeField]
	private TextMesh m_TextCharaDeffence;
	[SerializeField]
	private TextMesh m_TextComment;
	[SerializeField]
	private GameObject m_RefollowObject;

	public TextMesh TextMate
	{
		get
		{
			return this.m_TextMate;
		}
		set
		{
			this.m_TextMate = value;
		}
	}

	public CharaModel CharaModel
	{
		get
		{
			return this.m_CharaModel;
		}
		set
		{
			this.m_CharaModel = value;
		}
	}

	public FriendModel FriendModel
	{
		get
		{
			return this.m_FriendModel;
		}
		set
		{
			this.m_FriendModel = value;
		}
	}

	public UIPlayer UICharacter
	{
		get
		{
			return this.m_UICharacter;
		}
	}

	public Transform CharaLocator
	{
		get
		{
			return this.m_CharaLocator;
		}
		set
		{
			this.m_CharaLocator = value;
		}
	}

	/// <summary>
	/// Hides the refollow icon and the mate text, so a new row shows neither until a caller turns
	/// them on.
	/// </summary>
	private void Awake()
	{
		this.m_ButtonControll = base.GetComponent<EX2D_Button>();
		this.Initalize();
		this.SetRefollowIcon(false);
		this.SetMatePoint(false, 0);
	}

	/// <summary>
	/// Empty hook that subclasses can override; Awake calls it after the button is cached and
	/// before the icons are hidden.
	/// </summary>
	protected virtual void Initalize()
	{
	}

	public void SetRefollowIcon(bool show)
	{
		if (this.m_RefollowObject != null)
		{
			this.m_RefollowObject.SetActive(show);
		}
	}

	/// <summary>
	/// Shows or hides the mate text and fills it from the localized template, with mate as its
	/// first argument. The text is rewritten even while hidden, and nothing happens when the field
	/// is unset.
	/// </summary>
	public void SetMatePoint(bool show, int mate = 0)
	{
		if (this.m_TextMate == null)
		{
			return;
		}
		this.m_TextMate.gameObject.SetActive(show);
		string mateText = GameString.GetString(Message.Common_msg.GACHA_MY_FP, -1);
		mateText = string.Format(mateText, mate.ToString());
		this.m_TextMate.text = mateText;
	}

	/// <summary>
	/// Quest friends carry no comment, so the comment text keeps whatever it held before.
	/// </summary>
	public void SetData(QuestFriendModel quest, EX2D_GUIController owner, LayerMaskDef layer = LayerMaskDef.GUI)
	{
		this.SetData(quest.lv, null, quest.chara, layer, owner, null, null);
	}

	/// <summary>
	/// The friend model is assigned after the call because the full SetData resets m_FriendModel to
	/// null; swapping the two lines would lose it.
	/// </summary>
	public void SetData(FriendModel friend, EX2D_GUIController owner, LayerMaskDef layer = LayerMaskDef.GUI)
	{
		this.SetData(friend.lv, friend.appeal, friend.chara, layer, owner, null, null);
		this.m_FriendModel = friend;
	}

	/// <summary>
	/// Clears the friend link, then fills each text field that is assigned. Defence is the sum of
	/// the body and head defence, for example 12 + 8 shows 20. A null or empty comment leaves the
	/// old comment text in place. After that it loads the UI player prefab, initialises it with the
	/// character and render layer, and parents it under m_CharaLocator with its local transform
	/// cleared. If the prefab or its UIPlayer component is missing, the method returns early, and
	/// complete_set_data and the show coroutine are skipped.
	/// </summary>
	public void SetData(int level, string comment, CharaModel chara, LayerMaskDef layer, EX2D_GUIController callback_calss, string last_login_at = null, Action complete_set_data = null)
	{
		this.m_FriendModel = null;
		this.m_CharaModel = chara;
		if (this.m_TextName != null)
		{
			this.m_TextName.text = chara.name;
		}
		if (this.m_TextCharaHP != null)
		{
			this.m_TextCharaHP.text = chara.hp.ToString();
		}
		if (this.m_TextLevel != null)
		{
			this.m_TextLevel.text = GameString.GetString(Message.Common_msg.EQUIPMENT_DETAIL_LV, -1) + level.ToString();
		}
		if (this.m_TextCharaAttack != null)
		{
			this.m_TextCharaAttack.text = chara.weapon.atk.ToString();
		}
		if (this.m_TextCharaDeffence != null)
		{
			int totalDef = chara.body.def + chara.head.def;
			this.m_TextCharaDeffence.text = totalDef.ToString();
		}
		if (this.m_TextComment != null && !string.IsNullOrEmpty(comment))
		{
			this.m_TextComment.text = comment;
		}
		if (this.m_ButtonControll != null)
		{
			this.m_ButtonControll.CallBackClass = callback_calss.gameObject;
		}
		GameObject playerObj = UnityEngine.Object.Instantiate(Resources.Load(CharacterGenerator.UIPlayerPrefabPath)) as GameObject;
		if (playerObj == null)
		{
			return;
		}
		this.m_UICharacter = playerObj.GetComponent<UIPlayer>();
		if (this.m_UICharacter == null)
		{
			return;
		}
		this.m_UICharacter.Init(chara, layer, null, null);
		this.m_UICharacter.transform.parent = this.m_CharaLocator;
		this.m_UICharacter.transform.ClearLocal();
		if (complete_set_data != null)
		{
			complete_set_data();
		}
		base.StartCoroutine(this.ShowObject());
	}

	/// <summary>
	/// Activates the model only after the next fixed-update step, not within SetData itself.
	/// </summary>
	private IEnumerator ShowObject()
	{
		yield return new WaitForFixedUpdate();
		this.UICharacter.gameObject.SetActive(true);
		yield break;
	}

	public void SetCallbackClass(string button_name, GameObject parent)
	{
		EX2D_Button childButton = this.GetChildButton(button_name);
		if (childButton != null)
		{
			childButton.CallBackClass = parent;
		}
	}

	/// <summary>
	/// Searches this object and all of its active descendants and returns the first button whose
	/// GameObject name matches exactly. It returns null when there are no buttons or no match.
	/// </summary>
	public EX2D_Button GetChildButton(string button_name)
	{
		EX2D_Button[] buttons = base.GetComponentsInChildren<EX2D_Button>();
		if (buttons == null || buttons.Count<EX2D_Button>() == 0)
		{
			return null;
		}
		IEnumerable<EX2D_Button> matches = from b in buttons
		where b.name == button_name
		select b;
		if (matches.Count<EX2D_Button>() == 0)
		{
			return null;
		}
		return matches.First<EX2D_Button>();
	}

	private void OnDestroy()
	{
		if (this.m_UICharacter != null)
		{
			UnityEngine.Object.Destroy(this.m_UICharacter.gameObject);
		}
	}
}
