/*
 * Lobby list row showing the owner's name, appeal comment, level, attack, HP and defence, plus a
 * downloaded 3D character. SetData fills the text and points the row's button at the owning
 * controller. It then replaces any earlier character with a fresh UIPlayer from resources, placed
 * under m_CharaLocator. A loading indicator stays up until the character's assets finish
 * downloading, and ShowObject activates the character after the next fixed update. The row
 * destroys its character when refilled or destroyed, so it holds at most one.
 */
using System;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(EX2D_Button))]
public class ListItemLobby : MonoBehaviour
{
	private EX2D_Button m_ButtonControll;
	private UIPlayer m_UICharacter;
	[SerializeField]
	private Transform m_CharaLocator;
	[SerializeField]
	private TextMesh m_TextName;
	[SerializeField]
	private TextMesh m_TextComment;
	private TextMeshScroller m_ScrollComment;

	[SerializeField]
	private PrefabLocator _levelIconTextLocator;
	[SerializeField]
	private PrefabLocator _atkIconTextLocator;
	[SerializeField]
	private PrefabLocator _hpIconTextLocator;
	[SerializeField]
	private PrefabLocator _defIconTextLocator;

	[SerializeField]
	private GameObject loadingIndicator;

	void Awake()
	{
		m_ButtonControll = GetComponent<EX2D_Button>();
		Initalize();
	}

	/// <summary>
	/// Empty hook, called from Awake after the button is fetched. Subclasses can override it to add
	/// their own setup.
	/// </summary>
	protected virtual void Initalize()
	{
	}

	public void SetData(UserLobby userLobby, EX2D_GUIController owner, LayerMaskDef layer)
	{
		QuestFriendModel ownerUser = userLobby.ownerUser;
		CharaModel charaModel = ownerUser.chara;
		m_TextName.text = ownerUser.name;
		m_TextComment.text = !string.IsNullOrEmpty(ownerUser.appeal) ? ownerUser.appeal : string.Empty;
		// The scroller is looked up and started only on the first fill. Later fills do not call
		// CheckAndStartScroll again.
		if (m_ScrollComment == null)
		{
			var scroll = m_TextComment.GetComponent<TextMeshScroller>();
			if (scroll != null)
			{
				m_ScrollComment = scroll;
				m_ScrollComment.CheckAndStartScroll();
			}
		}

		levelIconText.SetIconIndex(StatusIconIndex.LEVEL);
		levelIconText.SetText(ownerUser.lv.ToString(), false);
		
		atkIconText.SetIconIndex(StatusIconIndex.ATK);
		// Attack, HP and defence are shown with passive skills included.
		atkIconText.SetText(charaModel.GetAtkIncludingPassiveSkill().ToString(), false);
		
		hpIconText.SetIconIndex(StatusIconIndex.HP);
		hpIconText.SetText(charaModel.GetHpIncludingPassiveSkill().ToString(), false);
		
		defIconText.SetIconIndex(StatusIconIndex.DEF);
		defIconText.SetText(charaModel.GetDefIncludingPassiveSkill().ToString(), false);

		if (m_ButtonControll != null)
		{
			m_ButtonControll.CallBackClass = owner.gameObject;
		}
		// A refill destroys the previous character first, so repeated SetData calls do not stack
		// characters.
		if (m_UICharacter != null)
		{
			Destroy(m_UICharacter.gameObject);
			m_UICharacter = null;
		}
		GameObject obj = Instantiate(Resources.Load("Prefabs/UI/UIPlayer")) as GameObject;
		// If the prefab cannot be loaded or has no UIPlayer, the row keeps its text but shows no
		// character, and the loading indicator is never turned on.
		if (obj == null)
		{
			return;
		}
		m_UICharacter = obj.GetComponent<UIPlayer>();
		if (m_UICharacter == null)
		{
			return;
		}

		this.loadingIndicator.SetActive(true);
		m_UICharacter.InitWithDownLoadAsset(charaModel, layer, () =>
		{
			// Runs after the download finishes, when the character's objects exist and can take
			// MaskedObject.
			m_UICharacter.gameObject.AddComponent<MaskedObject>();
			this.loadingIndicator.SetActive(false);
		});
		// The character is parented right after loading starts, without waiting for it to finish.
		m_UICharacter.transform.parent = m_CharaLocator;
		m_UICharacter.transform.ClearLocal();
		StartCoroutine(ShowObject());
	}

	private System.Collections.IEnumerator ShowObject()
	{
		yield return new WaitForFixedUpdate();
		UICharacter.gameObject.SetActive(true);
	}

	public void SetCallbackClass(string button_name, GameObject parent)
	{
		EX2D_Button button = GetChildButton(button_name);
		if (button != null)
		{
			button.CallBackClass = parent;
		}
	}
	
	/// <summary>
	/// Searches this object and its descendants, and returns the first button with the given name,
	/// or null if none matches.
	/// </summary>
	public EX2D_Button GetChildButton(string button_name)
	{
		EX2D_Button[] buttons = GetComponentsInChildren<EX2D_Button>();
		if (buttons == null || buttons.Count() == 0)
			return null;
		
		var targets = buttons.Where(b => b.name == button_name);
		if (targets.Count() == 0 )
			return null;
		
		return targets.First();
	}

	void OnDestroy()
	{
		if (m_UICharacter != null)
		{
			// The character was created as a separate object in SetData, so the row destroys it
			// explicitly.
			Destroy(m_UICharacter.gameObject);
		}
	}

	public UIPlayer UICharacter
	{
		get
		{
			return m_UICharacter;
		}
	}
	
	public Transform CharaLocator
	{
		get
		{
			return m_CharaLocator;
		}
		set
		{
			m_CharaLocator = value;
		}
	}

	private EquipmentStatusIconText levelIconText {
		get {
			return _levelIconTextLocator.GetInstance<EquipmentStatusIconText>();
		}
	}
	private EquipmentStatusIconText atkIconText {
		get {
			return _atkIconTextLocator.GetInstance<EquipmentStatusIconText>();
		}
	}
	private EquipmentStatusIconText hpIconText {
		get {
			return _hpIconTextLocator.GetInstance<EquipmentStatusIconText>();
		}
	}
	private EquipmentStatusIconText defIconText {
		get {
			return _defIconTextLocator.GetInstance<EquipmentStatusIconText>();
		}
	}
}
