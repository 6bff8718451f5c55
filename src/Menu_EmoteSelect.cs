/*
 * Slides an emote picker in and out and sends the chosen emote. Button i sends emote message i +
 * MESSAGE_NUMBER_OFFSET through PlayerEmoteHandler, and Awake labels text i with the same message.
 * Show and Hide tween the anchor's pixel offset between zero and showPixelOffset with iTween, and
 * they mirror the toggle icon. Lock, which OnTurnEnd calls, hides the panel and grays out the
 * toggle.
 */
using System.Collections;
using UnityEngine;

public class Menu_EmoteSelect : EX2D_GUIController
{
    /// <summary>
    /// Button 0 sends message 12, and button 3 sends 15.
    /// </summary>
    private const int MESSAGE_NUMBER_OFFSET = 12;

    [SerializeField]
    private GUIAnchor anchor;

	[SerializeField]
	private EX2D_Button openCloseButton;
	
	[SerializeField]
	private EX2D_Button[] emoteButtons;

	[SerializeField]
	private TextMesh[] emoteTexts;

	[SerializeField]
	private TextMesh titleText;

    /// <summary>
    /// Pixel offset of the fully shown panel; the hidden offset is zero.
    /// </summary>
    private Vector3 showPixelOffset = new Vector3(391f, 0f, 0f);

    /// <summary>
    /// Counts the Show calls that got past the forceLocked check.
    /// </summary>
    public int OpenCount { get; private set;}
    private bool forceLocked;

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		Debug.Log("Button Pressed " + iButton.name);
        
        // The toggle press falls through, but unless it is also in emoteButtons, IndexOf gives -1
        // and no emote is sent.
        if(iButton == openCloseButton)
        {
            if (IsShowing)
                Hide();
            else
                Show();
        }

        // Returns when no emote handler exists.
        if (Singleton<PlayerEmoteHandler>.I == null)
            return;

        int playerId = 0;
        PlayerEmoteHandler handler = Singleton<PlayerEmoteHandler>.I;
        if (Singleton<DataTransferManager>.I.CoopMode)
        {
            playerId = GUIManager.GetMenu<Menu_FaceInGame>().StatusRings[0].Player.Id;
        }
        else if(Singleton<BattleManager>.I.IsUserTurn)
        {
            playerId = Singleton<BattleManager>.I.ActivePlayerId;
        }

        int idx = System.Array.IndexOf<EX2D_Button>(emoteButtons, iButton);
        if (idx < 0)
            return;

        handler.Emote(idx + MESSAGE_NUMBER_OFFSET);
    }

    public override void OnOrientationChanged(OrientationManager.Orientation orientation)
    {
    }

	private void Awake()
	{
		// Each text needs a TextWordWrapper, and the handler singleton must exist when Awake runs.
		for (var i = 0; i < emoteTexts.Length; i++)
		{
			var emoteText = emoteTexts[i];
			var wrapper = emoteText.GetComponent<TextWordWrapper>();
            emoteText.text = wrapper.WrapText(Singleton<PlayerEmoteHandler>.I.GetEmoteMessage(i + MESSAGE_NUMBER_OFFSET));
		}
	}

    protected override void OnUpdateSub()
    {
        
    }

    /// <summary>
    /// 선택지를 연다
    /// </summary>
    public void Show()
    {
        if (forceLocked)
            return;

        // Stopping the running tween keeps an unfinished Hide from writing the offset at the same
        // time.
        iTween.Stop(gameObject);

        IsShowing = true;
        OpenCount += 1;

        // 아이콘 뒤집기
        openCloseButton.GetComponent<exSprite>().scale = new Vector2(-1, 1);
        // The mirrored scale takes effect once Commit is called.
        openCloseButton.GetComponent<exSprite>().Commit();
        
        Hashtable animParams = new Hashtable();

        animParams["from"] = 0f;
        animParams["to"] = 1f;
        animParams["speed"] = 5f;
        // At t = 0.5 the lerp gives an offset of (195.5, 0, 0).
        animParams["onupdate"] = (System.Action<float>)((t)=>{
            anchor.PixelOffset = Vector3.Lerp(Vector3.zero, showPixelOffset, t);
        });

        animParams["easetype"] = iTween.EaseType.easeInOutCubic;
                
        iTween.ValueTo(this.gameObject, animParams);
    }

    // 선택지 닫기
    public void Hide()
    {
        // Does nothing when already hidden, so Lock(true) on a closed panel only disables the
        // button.
        if (!IsShowing)
            return;

        iTween.Stop(gameObject);

        
        IsShowing = false;
        
        // 아이콘 복구
        openCloseButton.GetComponent<exSprite>().scale = new Vector2(1, 1);
        openCloseButton.GetComponent<exSprite>().Commit();
        
        Hashtable animParams = new Hashtable();

        animParams["from"] = 0f;
        animParams["to"] = 1f;
        animParams["speed"] = 5f;
        animParams["onupdate"] = (System.Action<float>)((t) => {
            // Same 0-to-1 tween with the lerp ends swapped, so the offset moves from
            // showPixelOffset back to zero.
            anchor.PixelOffset = Vector3.Lerp(showPixelOffset, Vector3.zero,  t);
        });

        animParams["easetype"] = iTween.EaseType.easeInOutCubic;
                
        iTween.ValueTo(this.gameObject, animParams);
    }


    /// <summary>
    /// Lock(false) re-enables the button and removes the gray, but it does not reopen the panel.
    /// </summary>
    public void Lock( bool active )
    {
        if (IsShowing)
        {
            if (active)  Hide();
        }
        openCloseButton.SetGrayScale( active );
        openCloseButton.ButtonEnable = !active;
    }

    public bool IsShowing { get; private set; }
    public void OnTurnMain() { }
    /// <summary>
    /// Ending a turn hides and locks the picker; OnTurnMain does nothing.
    /// </summary>
    public void OnTurnEnd() { Lock(true); }

}
