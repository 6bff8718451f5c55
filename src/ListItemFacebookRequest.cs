/*
 * Shows one incoming social-network request or present as a selectable row with a check mark.
 * SetRequestInfo fills the row from a FacebookRequestFriendModel, clears the check and starts
 * loading the sender's picture. Taps toggle the check unless the owning list reports that it is
 * scrolling. The check state lives only in whether checkMarkGroup is active, which IsChecked reads
 * back.
 */
using System;
using UnityEngine;

public class ListItemFacebookRequest : MonoBehaviour
{

    [SerializeField]
    EX2D_Button buttonSelect;
    [SerializeField]
    TextMeshHelper textMessage;
    [SerializeField]
    GameObject checkMarkGroup;
    [SerializeField]
    GameObject backgroundRequest;
    [SerializeField]
    GameObject backgroundPresent;
    [SerializeField]
    PrefabLocator _facebookUserPictureSpriteLocator;

    FacebookUserPictureSprite facebookUserPictureSprite
    {
        get
        {
            return _facebookUserPictureSpriteLocator.GetInstance<FacebookUserPictureSprite>();
        }
    }

    FacebookRequestFriendModel cachedRequestModel;

    /// <summary>
    /// Supplied by the list. When it returns true, a tap is treated as part of a drag and ignored.
    /// When it is null, taps always toggle.
    /// </summary>
    Func<bool> isScrolling;

    void Awake()
    {
        buttonSelect.SetOnPressedDelegate(OnButtonSelectPressed);
    }

    public FacebookRequestFriendModel GetRequestInfo()
    {
        return cachedRequestModel;
    }

    public void SetRequestInfo(FacebookRequestFriendModel friendModel, Func<bool> isScrolling)
    {
        this.cachedRequestModel = friendModel;
        this.isScrolling = isScrolling;

        // A reused row may still carry the check from its previous request, so the check is
        // cleared on every fill.
        Check(false);

        textMessage.text = friendModel.message;
        // A type not listed here leaves both backgrounds as they were from the row's previous use.
        switch (friendModel.GetRequestDataType())
        {
            case FacebookRequestDataType.REQUEST:
                backgroundRequest.SetActive(true);
                backgroundPresent.SetActive(false);
                break;
            case FacebookRequestDataType.PRESENT:
            case FacebookRequestDataType.PRESENT_FROM_REQUEST:
                backgroundRequest.SetActive(false);
                backgroundPresent.SetActive(true);
                break;
        }

        facebookUserPictureSprite.LoadUserPicture(
            cachedRequestModel.pictureUrl
        );
    }

    void OnButtonSelectPressed(EX2D_Button btn)
    {
        if (isScrolling != null && isScrolling())
        {
            return;
        }
        // Flips the state: a checked row becomes unchecked and an unchecked one becomes checked.
        Check(IsChecked == false);
    }

    public void Check(bool check)
    {
        checkMarkGroup.SetActive(check);
    }

    /// <summary>
    /// There is no separate flag. The visible check mark is the state, so Check and IsChecked
    /// cannot disagree.
    /// </summary>
    public bool IsChecked
    {
        get
        {
            return checkMarkGroup.activeSelf;
        }
    }
}
