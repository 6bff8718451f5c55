/*
 * Fills one friend-list row from a FriendModel: name, appeal comment, time since last login,
 * level, mutual-friend icon, unread-message badge and, when the friend has a character, a
 * head-only model. SetFriendInfo does all of this in one pass and replaces the row's press handler
 * each time, so a reused row only reports the friend it last showed.
 */
using System;
using UnityEngine;

public class ListItemFriend : MonoBehaviour
{
	[SerializeField]
	private EX2D_Button buttonSelect;
	[SerializeField]
	private TextMesh textFriendName;
	[SerializeField]
	private TextMesh textAppealComment;
	[SerializeField]
	private TextMesh textLastLoginTime;
	[SerializeField]
	private exSprite iconMutual;
	[SerializeField]
	private PrefabLocator _levelIconTextLocator;
	[SerializeField]
	private PrefabLocator _friendDetailModelLocator;
    [SerializeField]
    private PrefabLocator m_NotificationBadge_Message;

	private EquipmentStatusIconText levelIconText {
		get {
			return _levelIconTextLocator.GetInstance<EquipmentStatusIconText>();
		}
	}

	private EquipmentDetailModel friendDetailModel {
		get {
			return _friendDetailModelLocator.GetInstance<EquipmentDetailModel>();
		}
	}

    public NotificationBadge NotificationBadge_Message
    {
        get
        {
            return m_NotificationBadge_Message.GetInstance<NotificationBadge>();
        }
    }

	private FriendModel cachedFriendModel;

	/// <summary>
	/// Looked up once from the appeal text object and then kept, because rows are filled
	/// repeatedly.
	/// </summary>
	private TextMeshScroller cacheScrollAppeal;
	
	public FriendModel GetFriendInfo()
	{
		return cachedFriendModel;
	}
	
	public void SetFriendInfo(FriendModel friendModel, bool isMutual, Action<FriendModel> onButtonSelectPressed)
	{
		cachedFriendModel = friendModel;
		textFriendName.text = friendModel.name;
		textAppealComment.text = friendModel.appeal;

		textLastLoginTime.text = TimeUtil.GetElapsedTimeText(friendModel.lastLoginAt);

		levelIconText.SetIconIndex(StatusIconIndex.LEVEL);
		levelIconText.SetText(friendModel.lv.ToString(), false);

		// When chara is null, the model object keeps whatever active state it already had.
		// EnableFriendModel can hide it.
		if (friendModel.chara != null)
		{
			this.friendDetailModel.gameObject.SetActive(true);
			this.friendDetailModel.SetModelInfo(
				friendModel.chara, null, null, null,
				friendModel.chara.weapon.ToWeaponParameter().GetWeaponType()
			);
			this.friendDetailModel.StartLoad(
				EQUIPMENT_TYPE.HEAD, LayerMaskDef.GUIClip,
				(GameObject obj) =>
			{
				// Runs once the head object has loaded. MaskedObject is added at this point
				// because the object does not exist before loading finishes.
				obj.AddComponent<MaskedObject>();
			});
		}

		iconMutual.gameObject.SetActive(isMutual);
		
		// The lambda captures this call's friendModel and replaces the handler from any earlier
		// fill.
		buttonSelect.SetOnPressedDelegate((EX2D_Button btn) =>
		{
			if (onButtonSelectPressed != null)
			{
				onButtonSelectPressed(friendModel);
			}
		});
		if (this.cacheScrollAppeal == null)
		{
			this.cacheScrollAppeal = this.textAppealComment.GetComponent<TextMeshScroller>();
		}

		// If the appeal text has no TextMeshScroller, the comment is shown without scrolling.
		if (this.cacheScrollAppeal != null) {
			this.cacheScrollAppeal.CheckAndStartScroll();
		}

        NotificationBadge_Message.SetCount(friendModel.messageCount);
        // The badge is shown whatever the count. How a zero count looks is left to
        // NotificationBadge.
        NotificationBadge_Message.Show(true);
	}

	public void EnableFriendModel(bool enable)
	{
		this.friendDetailModel.gameObject.SetActive(enable);
	}
}
