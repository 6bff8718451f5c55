/*
 * Drives one shared modal dialog panel that every static entry point routes through `sInstance`,
 * which `Awake` sets. Each variant (plain OK, yes/no, crystal cost, box extension, ticket
 * recovery, age input, selection) calls `OpenDialog`, which hides every optional button and block,
 * then shows only those its `EX2D_DialogType` needs. `OnButtonPressed` records the pressed button.
 * Keyboard, selection and link buttons keep the panel open, and any other button closes it.
 * `OnClosed` then turns the recorded button into OK, YES or NO and either hands it to the single
 * pending `CallBack`, runs age validation, or reports a selection. Since the panel is shared,
 * opening a new dialog replaces the pending callback and resets the last pressed button.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using System.Linq;


public class Dialog : EX2D_GUILayer
{
	/// <summary>
	/// Set in `Awake`; every static helper dereferences it, so they can only be used after this
	/// component has awoken.
	/// </summary>
	public static Dialog sInstance;

	public EX2D_Button ButtonOK;
	public EX2D_Button ButtonYes;
	public EX2D_Button ButtonNo;
	public EX2D_Button	KeyboardInput;
	public EX2D_Button ButtonClose;
	public EX2D_Button ButtonYesEx;
	public EX2D_Button ButtonNoEx;

	public EX2D_DialogCallback CallBack;
	public EX2D_DialogCallback AgeInputCallback;
	public EX2D_DialogCallback AgeInputFailedCallback;
	public EX2D_DialogSelectionCallback SelectionCallback;

	/// <summary>
	/// Holds the keyboard result for the INPUT types. `OpenDialog` resets it to empty for those
	/// types, and the keyboard callback overwrites it.
	/// </summary>
	[HideInInspector] public string InputText;
	/// <summary>
	/// Month and year text typed on the "AgeM" and "AgeY" keyboards; `SubmitAgeInput` parses them.
	/// </summary>
	[HideInInspector] public string InputM;
	[HideInInspector] public string InputY;

	[SerializeField] private TextMesh					m_ErrorCode				  = null;
	[SerializeField] private TextMesh					Description				  = null;
	[SerializeField] private TextMesh					SubDescription			  = null;
	[SerializeField] private GameObject					CrystalBlock			  = null;
	[SerializeField] private GameObject					BoxExtendBlock			  = null;
	[SerializeField] private GameObject					RecoverTicketBlock		  = null;
	[SerializeField] private GameObject					AgeInputBlock			  = null;
	[SerializeField] private EX2D_Select				SelectionBlock			  = null;
	[SerializeField, AutoSet(false)] private EX2D_Select_Scroller SelectorScroller= null;
	[SerializeField] private GameObject					bgMask					  = null;
	[SerializeField] private List<PrefabLocator>		listItemEquipmentList	  = null;
	[SerializeField] private List<PrefabLocator>		uiPresentIconList		  = null;
	[SerializeField] private EX2D_DialogType			m_DialogType			  = 0;

	/// <summary>
	/// Accumulated vertical drag, in input units, that must be exceeded before touch moves are
	/// forwarded to `SelectorScroller`.
	/// </summary>
	private float		scrollThreshold = 8.0f;
	private float		deltaY			= 0.0f;
	/// <summary>
	/// Static backing for `IsOpening`: `OpenDialog` sets it, and `OnClosed` or `OnEscape` clears
	/// it.
	/// </summary>
	private static bool m_IsOpning		= false;

	private List<ListItemEquipment> m_cacheListItemList	= null;
	private List<UIPresentIcon> m_cacheIconList			= null;

	public List<ListItemEquipment> ListItemList	{ get { return this.m_cacheListItemList; } }
	public List<UIPresentIcon> IconList			{ get { return this.m_cacheIconList; } }

	/// <summary>
	/// Caches component instances from the prefab locator lists once, so `ListItemList` and
	/// `IconList` are ready before any dialog opens.
	/// </summary>
	public void Awake()
	{
		sInstance = this;
		this.InitializeList<ListItemEquipment>( this.listItemEquipmentList, ref this.m_cacheListItemList );
		this.InitializeList<UIPresentIcon>( this.uiPresentIconList, ref this.m_cacheIconList );
	}

	/// <summary>
	/// Fills `targetList` only when it is still null or empty and locators exist, keeping just the
	/// non-null `GetInstance` results. If no locator yields an instance, `targetList` stays as it
	/// was (null on first use) rather than becoming an empty list.
	/// </summary>
	private void InitializeList<T>( List<PrefabLocator> baseList, ref List<T> targetList )
		where T : Component
	{
		if ( targetList != null && targetList.Count > 0 )
		{
			return;
		}
		if ( baseList == null || baseList.Count == 0 )
		{
			return;
		}

		List<T> _targetList	= new List<T>();
		baseList.ForEach( delegate( PrefabLocator p )
		{
			T instance = p.GetInstance<T>();
			if ( instance != null )
			{
				_targetList.Add( instance );
			}
		});
		if ( _targetList.Count > 0 )
		{
			targetList = new List<T>( _targetList );
		}
	}
	
	/// <summary>
	/// Resets the panel to its parent origin before the open transition runs, so each opening
	/// starts from the same place.
	/// </summary>
	protected override void PlayOpenAnimation(string animationName)
	{
		base.PlayOpenAnimation(animationName);
		transform.localPosition = Vector3.zero;
		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
	}
		
	/// <summary>
	/// Detaching `bgMask` first keeps the mask from moving with the dialog during the close
	/// transition; `DesableBgMask` reattaches it after closing.
	/// </summary>
	protected override void PlayCloseAnimation(string animationName)
	{
		if (bgMask != null)
		{
			bgMask.transform.parent = null;
		}
		base.PlayCloseAnimation(animationName);
		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
	}
	
	/// <summary>
	/// The `animationName` argument is not passed on. This method forwards "FadeIn", and
	/// `OpenDialog` in turn always opens with "ScaleIn". The callback is stored before opening, and
	/// `OpenDialog` does not touch `CallBack`.
	/// </summary>
	public static Dialog Open(string animationName, string Message, EX2D_DialogType DialogType, EX2D_DialogCallback callBack = null, string error_code = null)
	{
		SetCallBack(callBack);
		return sInstance.OpenDialog("FadeIn", Message, DialogType, error_code);
	}
	
	/// <summary>
	/// The looked-up entry is indexed as a pair: element 0 becomes the message body and element 1
	/// is shown in the error-code field. The caller's action runs only when the OK button closed
	/// the dialog.
	/// </summary>
	public static void ErrorDialog(Message.error_msg messageId, Action button_callback = null)
	{
		var message = GameString.GetString( messageId );
		Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Error);
		Dialog.Open("FadeIn", message[0], EX2D_DialogType.OK, delegate(EX2D_DialogButtonType type)
		{
			if ( type == EX2D_DialogButtonType.OK && button_callback != null )
			{
				button_callback();
			}
		}, message[1]);
	}

	/// <summary>
	/// Same as the overload above, but the message is a single string and no error code is
	/// displayed.
	/// </summary>
	public static void ErrorDialog(Message.Client_error_msg messageId, Action button_callback = null)
	{
		var message = GameString.GetString( messageId );
		Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Error);
		Dialog.Open("FadeIn", message, EX2D_DialogType.OK, delegate(EX2D_DialogButtonType type)
		{
			if ( type == EX2D_DialogButtonType.OK && button_callback != null )
			{
				button_callback();
			}
		}, null);
	}

	public static void ErrorDialog(IErrorResponseModel errorResponsModel, Action<ErrorCode> button_callback = null)
	{
		ErrorDialogImpl(errorResponsModel, string.Empty, EX2D_DialogType.OK, button_callback, null);
	}

	/// <summary>
	/// Same as `ErrorDialog`, but it appends a retry prompt and offers YES/NO; YES routes to `onOK`
	/// and NO to `onCancel`.
	/// </summary>
	public static void RetryErrorDialog(IErrorResponseModel errorResponsModel, Action<ErrorCode> onOK = null, Action<ErrorCode> onCancel = null)
	{
		ErrorDialogImpl(errorResponsModel, "<BR>Retry?", EX2D_DialogType.YESNO, onOK, onCancel);
	}

	/// <summary>
	/// When the response carries no error, no dialog opens and `onOK` receives `NON_ERROR` at once.
	/// Otherwise the decoded server message plus `additiveMessage` becomes the body. A harmless
	/// error shows only its number in the code field, while any other error formats the number into
	/// the common description template.
	/// </summary>
	static private void ErrorDialogImpl(IErrorResponseModel errorResponsModel, string additiveMessage, EX2D_DialogType dialogType, Action<ErrorCode> onOK, Action<ErrorCode> onCancel)
	{
		if (!errorResponsModel.IsError())
		{
			Debug.Log("[ErrorDialg] No Error");
			if (onOK != null)
			{
				onOK(ErrorCode.NON_ERROR);
			}
			return;
		}

		Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Error);
		string contents = GameString.DecodeString( errorResponsModel.GetErrorMessage() ) + additiveMessage;
		string desc		= string.Empty;
		if (errorResponsModel.IsErrorHarmless())			// 無害なエラーはエラー番号のみ表示する
		{
			desc = errorResponsModel.GetErrorNumber();
		}
		else
		{
			desc = string.Format( GameString.GetString( Message.Common_msg.ERROR_DIALOG_DESCRIPTION ), errorResponsModel.GetErrorNumber() );
		}

		Dialog.Open("FadeIn", contents, dialogType, delegate(EX2D_DialogButtonType type)
		{
			// OK and YES both count as acceptance; NO, or a close with no recognised button
			// (NONE), goes to `onCancel`.
			if ( type == EX2D_DialogButtonType.OK || type == EX2D_DialogButtonType.YES )
			{
				if (onOK != null)
				{
					onOK(errorResponsModel.GetErrorCode());
				}
			}
			else
			{
				if (onCancel != null)
				{
					onCancel(errorResponsModel.GetErrorCode());
				}
			}
		}, desc);
	}
	
	/// <summary>
	/// The static helpers below only forward to the instance methods on `sInstance`.
	/// </summary>
	public static Dialog CrystalDialog(string message, int current, int use, EX2D_DialogCallback complete)
	{
		return sInstance.OpenCrystalDialog(message, current, use, complete);
	}
		
	public static Dialog BoxExtendDialog(string message, int currentCrystal, int useCrystal, int currentBox, int maxBox, EX2D_DialogCallback complete)
    {
		return sInstance.OpenBoxExtendDialog(message, currentCrystal, useCrystal, currentBox, maxBox, complete);
	}

	public static Dialog AgeInputDialog(string message, EX2D_DialogCallback complete, EX2D_DialogCallback failed = null)
	{
		return sInstance.OpenAgeInputDialog(message, complete, failed);
	}

	public static Dialog SelectionDialog( string message, string selectionCaption, string description, Dictionary<int, string> selectionData, EX2D_DialogSelectionCallback callback )
	{
		return sInstance.OpenSelectionDialog(message, selectionCaption, description, selectionData, callback);
	}

	//チケット回復後ダイアログ
	public static Dialog RecoverTicketDialog(int currentCrystal, int useCrystal, int currentCnt, int maxCnt, EX2D_DialogCallback complete)
	{
		return sInstance.OpenRecoverTicketDialog(currentCrystal, useCrystal, currentCnt, maxCnt, complete);
	}

	/// <summary>
	/// OKボタンのみのダイアログ
	/// </summary>
	/// <returns>The dialog.</returns>
	/// <param name="msg">Message.</param>
	/// <param name="complete">Callback.</param>
	public static Dialog OKDialog(string msg, Action complete = null)
	{
		// Wraps the parameterless action in a dialog callback that ignores which button was
		// pressed; without an action, any previous callback is cleared so it cannot fire for this
		// dialog.
		if (complete != null)
		{
			SetCallBack((EX2D_DialogButtonType buttonType) => {
				complete();
			});
		}
		else
		{
			SetCallBack(null);
		}

		return sInstance.OpenDialog("None", msg, EX2D_DialogType.OK);
	}
	
	public static Dialog OKDialog(Message.Common_msg type, Action complete = null)
	{
		if (complete != null)
		{
			SetCallBack((EX2D_DialogButtonType buttonType) => {
				complete();
			});
		}
		else
		{
			SetCallBack(null);
		}

		return sInstance.OpenDialog("None", GameString.GetString( type ), EX2D_DialogType.OK, null);
	}

	/// <summary>
	/// はい/いいえダイアログ
	/// </summary>
	/// <returns>The no dialog.</returns>
	/// <param name="msg">Message.</param>
	/// <param name="complete">Callback.</param>
	public static Dialog YesNoDialog(string msg, EX2D_DialogCallback complete)
	{
		// The callback receives YES or NO, or NO when the dialog is escaped, because `OnEscape`
		// maps YESNO to `ButtonNo`.
		SetCallBack(complete);
		return sInstance.OpenDialog("None", msg, EX2D_DialogType.YESNO);
	}
	
	public static Dialog YesNoDialog(Message.Common_msg type, EX2D_DialogCallback complete)
	{
		SetCallBack(complete);
		return sInstance.OpenDialog("None", GameString.GetString( type ), EX2D_DialogType.YESNO);
	}
	
	public static string GetInputText()
	{
		return sInstance.InputText;
	}
	
	public static void SetCallBack(EX2D_DialogCallback callback)
	{
		sInstance.CallBack = callback;
	}

	public static void SetDescription(string msg)
	{
		// Both the description and the sub-description require a `TextWordWrapper` on the same
		// object; text is decoded before it is wrapped.
		var tww = sInstance.Description.GetComponent<TextWordWrapper>();
		sInstance.Description.text = tww.WrapText(GameString.DecodeString(msg));
	}

	public static void SetSubDescription(string msg)
	{
		var tww = sInstance.SubDescription.GetComponent<TextWordWrapper>();
		sInstance.SubDescription.text = tww.WrapText(GameString.DecodeString(msg));
	}
	
	public static Dialog OpenNetworkError( EX2D_DialogCallback callback = null )
	{
		return Dialog.Open("None", GameString.GetString(Message.Common_msg.NETWORK_ERROR_OK), EX2D_DialogType.OK, callback, null);
    }
	
	/// <summary>
	/// Shows the balance before and after the purchase; for example, `current` 100 and `use` 30
	/// display 100 and 70. No check stops the "after" value from going negative. The callback is
	/// assigned after `OpenDialog`, which leaves `CallBack` untouched.
	/// </summary>
	public Dialog OpenCrystalDialog(string message, int current, int use, EX2D_DialogCallback callback)
	{
		m_LastPushedButton = null;

		Dialog dialog = OpenDialog("None", message, EX2D_DialogType.CRYSTAL);
		
		Transform crystalTrans = CrystalBlock.transform;
		
		SetDescription(message);
		crystalTrans.Find("TextCurrent").GetComponent<TextMesh>().text = current.ToString();
		crystalTrans.Find("TextNext").GetComponent<TextMesh>().text = (current - use).ToString();
		
		CallBack = callback;

		return dialog;
	}

	/// <summary>
	/// Child paths such as "Crystal/TextNext" must exist under `BoxExtendBlock`, or `Find` returns
	/// null and the `GetComponent` call throws.
	/// </summary>
	public Dialog OpenBoxExtendDialog(string message, int currentCrystal, int useCrystal, int currentBox, int maxBox, EX2D_DialogCallback callback)
	{
		m_LastPushedButton = null;

		Dialog dialog = OpenDialog("None", message, EX2D_DialogType.BOX_EXTEND);
		
		Transform boxTrans = BoxExtendBlock.transform;
		
		SetDescription(message);
		boxTrans.Find("Crystal/TextCurrent").GetComponent<TextMesh>().text = currentCrystal.ToString();
		boxTrans.Find("Crystal/TextNext").GetComponent<TextMesh>().text = (currentCrystal - useCrystal).ToString();
		boxTrans.Find("Box/TextCurrentBox").GetComponent<TextMesh>().text = currentBox.ToString();
		boxTrans.Find("Box/TextMaxBox").GetComponent<TextMesh>().text = maxBox.ToString();
		
		CallBack = callback;

		return dialog;
	}

	//チケットダイアログ
	public Dialog OpenRecoverTicketDialog(int currentCrystal, int useCrystal, int currentCnt, int maxCnt, EX2D_DialogCallback callback)
	{
		// Builds the confirmation text from a template and `RECOVER_GOLD_NUM`. When the cached
		// ticket has a `recoverTicketDateTime`, it is appended after a "<BR>": if that value
		// contains "{0}", it is used as a format string with the localized date message inserted,
		// and otherwise it is appended verbatim.
		string msg = string.Format(GameString.GetString(Message.Common_msg.CONFIRM_TICKET_REFRESH), MyExtModel.RECOVER_GOLD_NUM);

		if (Singleton<LocalCacheManager>.I.Ticket != null && 
		    !string.IsNullOrEmpty(Singleton<LocalCacheManager>.I.Ticket.recoverTicketDateTime))
		{
			if (Singleton<LocalCacheManager>.I.Ticket.recoverTicketDateTime.Contains("{0}"))
			{
				msg +=  "<BR>"+ string.Format(Singleton<LocalCacheManager>.I.Ticket.recoverTicketDateTime, 
				                              GameString.GetString(Message.Common_msg.RECOVER_TICKET_DATE_MSG));
			} else {
				msg +=  "<BR>"+ Singleton<LocalCacheManager>.I.Ticket.recoverTicketDateTime;;
			}
		}
		string text = GameString.DecodeString(msg);

		m_LastPushedButton = null;
		
		Dialog dialog = OpenDialog("None", text, EX2D_DialogType.RECOVER_TICKET);
		
		Transform ticketBlock = RecoverTicketBlock.transform;
		
		SetDescription(text);
		ticketBlock.Find("Crystal/TextCurrent").GetComponent<TextMesh>().text = currentCrystal.ToString();
		ticketBlock.Find("Crystal/TextNext").GetComponent<TextMesh>().text = (currentCrystal - useCrystal).ToString();
		
		CallBack = callback;
		
		return dialog;
	}
	
	/// <summary>
	/// The callback set here handles only NO, which forwards to the failed callback. YES never
	/// reaches it, because `OnClosed` sends YES on an AGE_INPUT dialog to `SubmitAgeInput` first.
	/// </summary>
	public Dialog OpenAgeInputDialog(string message, EX2D_DialogCallback completed, EX2D_DialogCallback failed)
	{
		m_LastPushedButton = null;

		Dialog dialog = OpenDialog("ScaleIn", message, EX2D_DialogType.AGE_INPUT);
		
		SetDescription(message);
		this.AgeInputCallback = completed;
		this.AgeInputFailedCallback = failed;
		SetCallBack((EX2D_DialogButtonType type)=>{
			if (type == EX2D_DialogButtonType.NO && this.AgeInputFailedCallback != null)
			{
				this.AgeInputFailedCallback(type);
			}
		} );

		return dialog;
	}

	public Dialog OpenSelectionDialog( string message, string selectionCaption, string description, Dictionary<int, string> selectionData, EX2D_DialogSelectionCallback callback )
	{
		m_LastPushedButton = null;

		// Only the dictionary values are kept, in enumeration order, and the keys are dropped. The
		// index later reported by the selection callback is therefore a position in this list, not
		// a dictionary key.
		var list = selectionData.Select(c => c.Value).ToList();

		Dialog dialog = OpenDialog("None", message, EX2D_DialogType.SELECT);

		SelectionBlock.ClearListItems();
		SelectionBlock.Setup( selectionCaption, list, null, null, 0 );
		
		SetDescription(message);
		SetSubDescription(description);
		
		SelectionCallback = callback;
		// The general callback is cleared, so closing through the normal buttons reports nothing;
		// only the selection path in `OnClosed` reports a choice.
		SetCallBack(null);

		return dialog;
	}
	
	/// <summary>
	/// The button whose press most recently closed or affected the panel. `OnClosed` uses it to
	/// decide the result, and a null value means the panel closed without a recognised button.
	/// </summary>
	EX2D_Button m_LastPushedButton = null;
	
	/// <summary>
	/// Set by `OnEscape` so that `OnClosed` skips the button sound effects for a back-key close.
	/// </summary>
	bool m_IsEscape;
	
	/// <summary>
	/// Every optional element is hidden first, and `SetActiveDialogObjects` then turns on only what
	/// this type needs. Without that order, buttons and blocks from a previous dialog on the shared
	/// panel would stay visible. The description text is only replaced when `Message` is non-null.
	/// </summary>
	private Dialog OpenDialog(string animationName, string Message, EX2D_DialogType DialogType, string error_code = null)
	{
		if (bgMask != null)
		{
			bgMask.SetActive(true);
        }

		m_LastPushedButton = null;
		animationName = "ScaleIn";

		ControllerEnabled = true;
		OpenPanel(animationName, false);

		m_IsOpning = true;
		m_IsEscape = false;

		m_DialogType = DialogType;
		
		m_ErrorCode.text = string.Empty;
		ButtonOK.gameObject.SetActive(false);
		ButtonNo.gameObject.SetActive(false);
		ButtonYes.gameObject.SetActive(false);

		if (ButtonClose != null)
		{
			ButtonClose.gameObject.SetActive(false);
		}

		if (ButtonYesEx != null)
		{
			ButtonYesEx.gameObject.SetActive(false);
		}
		
		if (ButtonNoEx != null)
		{
			ButtonNoEx.gameObject.SetActive(false);
		}

		if (Message != null)
		{
			SetDescription(Message);
		}
		
		if (CrystalBlock != null)
		{
			CrystalBlock.SetActive(false);
		}
		
		if (BoxExtendBlock != null)
		{
			BoxExtendBlock.SetActive(false);
		}
		
		if (KeyboardInput != null)
		{
			KeyboardInput.gameObject.SetActive(false);
		}

		if (AgeInputBlock != null)
		{
			AgeInputBlock.gameObject.SetActive(false);
		}

		if (SelectionBlock != null)
		{
			SelectionBlock.gameObject.SetActive(false);
		}

		if (RecoverTicketBlock != null)
		{
			RecoverTicketBlock.gameObject.SetActive(false);
		}

		SetActiveDialogObjects(DialogType);
		SetTextPosition(DialogType);
		SetSubDescriptionTextPosition(DialogType);

		// Input dialogs start with empty text, and the keyboard is cleared, so a previous entry is
		// never submitted again.
		if( m_DialogType == EX2D_DialogType.INPUT_YESNO || m_DialogType == EX2D_DialogType.INPUT )
		{
			sInstance.InputText = string.Empty;
			if (KeyboardInput != null)
			{
				KeyboardInput.GetComponent<Keyboard>().Clear();
			}
		}

		if (error_code != null)
		{
			m_ErrorCode.text = error_code;
		}

		return this;
	}

	/// <summary>
	/// Types not listed here, such as OK_REWARD, leave every button hidden. INPUT, INPUT_YESNO,
	/// AGE_INPUT and SELECT use their objects without a null check, so those objects must be
	/// assigned.
	/// </summary>
	private void SetActiveDialogObjects(EX2D_DialogType type)
	{
		switch (type)
		{
			case EX2D_DialogType.CRYSTAL:
				ButtonYes.gameObject.SetActive(true);
				ButtonNo.gameObject.SetActive(true);
				if (CrystalBlock != null) { CrystalBlock.gameObject.SetActive(true); }
				break;
			case EX2D_DialogType.BOX_EXTEND:
				ButtonYes.gameObject.SetActive(true);
				ButtonNo.gameObject.SetActive(true);
				if (BoxExtendBlock != null) { BoxExtendBlock.gameObject.SetActive(true); }
				break;
			case EX2D_DialogType.INPUT:
				ButtonOK.gameObject.SetActive(true);
				KeyboardInput.gameObject.SetActive(true);
				break;
			case EX2D_DialogType.INPUT_YESNO:
				KeyboardInput.gameObject.SetActive(true);
				ButtonYesEx.gameObject.SetActive(true);
				ButtonNoEx.gameObject.SetActive(true);
				break;
			case EX2D_DialogType.OK:
				ButtonOK.gameObject.SetActive(true);
				break;
			case EX2D_DialogType.YESNO:
				ButtonYes.gameObject.SetActive(true);
				ButtonNo.gameObject.SetActive(true);
				break;
			case EX2D_DialogType.AGE_INPUT:
				AgeInputBlock.gameObject.SetActive(true);
				ButtonYes.gameObject.SetActive(true);
				ButtonNo.gameObject.SetActive(true);
				break;
			// A selection dialog uses `ButtonClose` when one is assigned and falls back to the
			// YES/NO pair otherwise.
			case EX2D_DialogType.SELECT:
				SelectionBlock      .gameObject.SetActive( true );
				if ( ButtonClose != null )
				{
					ButtonClose     .gameObject.SetActive( true );
				}
				else
				{
					ButtonYes.gameObject.SetActive( true );
					ButtonNo.gameObject.SetActive( true );
				}
				break;
			case EX2D_DialogType.RECOVER_TICKET:
				if (RecoverTicketBlock != null) { RecoverTicketBlock.gameObject.SetActive(true); }
				ButtonYes.gameObject.SetActive(true);
				ButtonNo.gameObject.SetActive(true);
				break;
		}
	}
	
	/// <summary>
	/// Moves the description to a named layout state of its `ToggleTransformTweener`; for example,
	/// SELECT shares the "AgeInput" layout, and any unlisted type uses "Default".
	/// </summary>
	private void SetTextPosition(EX2D_DialogType type)
	{
		switch (type)
		{	
			case EX2D_DialogType.CRYSTAL:
				Description.GetComponent<ToggleTransformTweener>().Set("Crystal");
				break;
			case EX2D_DialogType.INPUT:
			case EX2D_DialogType.BOX_EXTEND:		// fallthrough
			case EX2D_DialogType.INPUT_YESNO:		// fallthrough
				Description.GetComponent<ToggleTransformTweener>().Set("BoxExtend");
				break;
			case EX2D_DialogType.AGE_INPUT:
			case EX2D_DialogType.SELECT:
				Description.GetComponent<ToggleTransformTweener>().Set("AgeInput");
				break;
				
			case EX2D_DialogType.OK_REWARD:
				Description.GetComponent<ToggleTransformTweener>().Set("Reward");
				break;
			case EX2D_DialogType.RECOVER_TICKET:
				Description.GetComponent<ToggleTransformTweener>().Set("RecoverTicket");
				break;
			default:
				Description.GetComponent<ToggleTransformTweener>().Set("Default");
				break;
		}
	}
	
	/// <summary>
	/// The sub-description is visible only for SELECT dialogs and is hidden for every other type.
	/// </summary>
	private void SetSubDescriptionTextPosition(EX2D_DialogType type)
	{
		switch (type)
		{	
		case EX2D_DialogType.SELECT:
			this.SubDescription      .gameObject.SetActive( true );
			SubDescription.GetComponent<ToggleTransformTweener>().Set("Default");
			break;
		default:
			this.SubDescription      .gameObject.SetActive( false );
			break;
		}
	}

	/// <summary>
	/// Looks up the text key "ERROR_" followed by the code; for example, code "123" looks up
	/// "ERROR_123". An unknown key falls back to the default error entry, and both the description
	/// and the code field are set.
	/// </summary>
	private void SetErrorCode(string error_code)
	{
		if ( m_ErrorCode != null && !string.IsNullOrEmpty(error_code) )
		{
			string desc = GameString.GetString("ERROR_" + error_code);
			if ( desc == null )
			{
				desc = GameString.GetString("ERROR_001001");	// デフォルトエラーメッセージ
			}
			SetDescription(desc);
			m_ErrorCode.text = error_code;
        }
	}
	
	/// <summary>
	/// The pressed button is recorded before any branch, so `OnClosed` can act on it. Keyboard,
	/// age, selection and link buttons return without closing; only the remaining buttons close the
	/// panel.
	/// </summary>
	public override void OnButtonPressed(EX2D_Button iButton)
	{
		m_LastPushedButton = iButton;
		
		if (iButton == KeyboardInput)
		{
			// The keyboard result is stored regardless of `result`, so a cancelled entry still
			// overwrites `InputText` with whatever text the keyboard returns.
			iButton.GetComponent<Keyboard>().Open( delegate(Keyboard.RESULT result, string inputText)
			{
				InputText = inputText;
			});
			return;
		}
		else if (iButton.name == "AgeM")
		{
			iButton.GetComponent<Keyboard>().Open( delegate(Keyboard.RESULT result, string inputText)
			{
				InputM = inputText;
			});
			return;
		}
		else if (iButton.name == "AgeY")
		{
			iButton.GetComponent<Keyboard>().Open( delegate(Keyboard.RESULT result, string inputText)
			{
				InputY = inputText;
			});
			return;
		}
		else if( iButton.name.StartsWith("SelectionItem") )
		{
			SelectionBlock.SelectItem( iButton );
			return;
		}
		else if( iButton.name == "ButtonSelection" )
		{
			SelectionBlock.SelectStart( iButton );
			return;
		}
		else if (iButton.name == "ButtonLinkToShikinKessai")
		{
			// Opens the terms page in the web view while leaving the dialog open underneath.
			GUIManager.GetMenu<Menu_WebView>(false).OpenURL("/tos/found", GameString.GetString(Message.Common_msg.TERMS_PURCHASE_A13));
			return;
		}
		else
		{
			ClosePanel("ScaleOut");
		}
	}
	
	/// <summary>
	/// Runs after the close transition. A null `m_LastPushedButton`, as when an Open method has
	/// reset it, only restores the background mask and reports nothing.
	/// </summary>
	public override void OnClosed()
	{
		base.OnClosed();

		if (m_LastPushedButton == null)
		{
			DesableBgMask();
			return;
		}

		EX2D_Button iButton = m_LastPushedButton;

		if( iButton.name.StartsWith("SelectionItem") )
		{
			SelectionBlock.SelectItem( iButton );
			return;
		}
		else if( iButton.name == "ButtonSelection" )
		{
			SelectionBlock.SelectStart( iButton );
			return;
		}
		
		// Buttons other than the OK, YES and NO buttons leave the result as NONE; for example, a
		// "SelectItem_" button reports NONE to the selection callback.
		EX2D_DialogButtonType button = EX2D_DialogButtonType.NONE;

		if (iButton == ButtonOK)
		{
			if (m_IsEscape == false)
			{
				Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Ok);
			}
			button = EX2D_DialogButtonType.OK;
		}
		else if (iButton == ButtonYes || iButton == ButtonYesEx)
		{
			if (m_IsEscape == false)
			{
				Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Ok);
			}
			button = EX2D_DialogButtonType.YES;
		}
		else if (iButton == ButtonNo || iButton == ButtonNoEx)
		{
			if (m_IsEscape == false)
			{
				Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Cancel);
			}
			button = EX2D_DialogButtonType.NO;
		}
		else
		{
			if (iButton == KeyboardInput)
			{
				iButton.GetComponent<Keyboard>().Open( delegate(Keyboard.RESULT result, string inputText)
				{
					InputText = inputText;
				});
				return;
			}
			else if (iButton.name == "AgeM")
			{
				iButton.GetComponent<Keyboard>().Open( delegate(Keyboard.RESULT result, string inputText)
				{
					InputM = inputText;
				});
				return;
			}
			else if (iButton.name == "AgeY")
			{
				iButton.GetComponent<Keyboard>().Open( delegate(Keyboard.RESULT result, string inputText)
				{
					InputY = inputText;
				});
				return;
			}
		}
		
		// On an age dialog, YES starts validation instead of invoking `CallBack`, and the
		// background mask is left as it is here.
		if (m_DialogType == EX2D_DialogType.AGE_INPUT && iButton == ButtonYes)
		{
			SubmitAgeInput();
			return;
		}
		
		// This selection path reports through `SelectionCallback` and does not hide the background
		// mask or touch `CallBack`.
		if ( m_DialogType == EX2D_DialogType.SELECT && iButton.name.StartsWith("SelectItem_") )
		{
			m_IsOpning = false;
			SelectionBlock.SelectItem( iButton );
			if (SelectionCallback != null)
			{
				SelectionCallback(button, SelectionBlock.SelectedString, SelectionBlock.SelectedIndex);
			}
		}
		else
		{
			DesableBgMask();

			m_IsOpning = false;
			if (CallBack != null)
			{
				// The callback is cleared before it is invoked, so a callback that opens another
				// dialog and sets a new `CallBack` on the shared panel keeps it instead of having
				// it wiped.
				var callback = CallBack;
				CallBack = null;
				callback(button);
			}
		}
	}
	
	/// <summary>
	/// The back key acts as OK for OK-style dialogs and as NO for YESNO and BOX_EXTEND. It is
	/// ignored for INPUT, CRYSTAL and AGE_INPUT. For any other type, the panel closes with whatever
	/// button was last recorded, usually none.
	/// </summary>
	public override void OnEscape()
	{
		switch (m_DialogType)
		{
			case EX2D_DialogType.OK:
			case EX2D_DialogType.OK_REWARD:
				m_LastPushedButton = ButtonOK;
				break;
		
			case EX2D_DialogType.YESNO:
			case EX2D_DialogType.BOX_EXTEND:
				m_LastPushedButton = ButtonNo;
				break;
			
			case EX2D_DialogType.INPUT:
			case EX2D_DialogType.CRYSTAL:
			case EX2D_DialogType.AGE_INPUT:
				return;
		}

		ClosePanel("ScaleOut");
		
		m_IsOpning = false;
		m_IsEscape = true;
	}
	
	/// <summary>
	/// Validates the typed birth month and year, then asks the user to confirm before sending them
	/// to the server; every rejection path ends by calling the failed callback with NO.
	/// </summary>
	private void SubmitAgeInput()
	{
		Debug.Log(InputY + ":" + InputM);
		
		bool error = false;
		if (InputM == null || InputY == null) { error = true;}
		
		// The pattern is not anchored, so any run of four digits matches; "12345" passes here but
		// is then rejected by the year range check below.
		string pattern = "[0-9]{4}";
		if (!Regex.Match(InputY, pattern).Success) { error = true; }
		if (!Regex.Match(InputY, pattern).Success) { error = true; }

		int M;
		int Y;
		try
		{
			// A non-numeric month or year makes `int.Parse` throw, and the catch turns that into a
			// validation error. The month must be 1 to 12. The year must be from 1900 to the
			// current year, and a date in the current year must not be in a later month than the
			// present one.
			M = int.Parse(InputM);
			if (M < 1 || M > 12) { error = true; }
			
			Y = int.Parse(InputY);
			if (Y < 1900 || Y > DateTime.Now.Year || (Y == DateTime.Now.Year && M > DateTime.Now.Month))
			{
				error = true;
			}
		}
		catch (Exception)
		{
			error = true;
		}
		
		if (error)
		{
			// `OKDialog` replaces the shared callback, so the failed callback runs only after the
			// user dismisses the error message.
			Dialog.OKDialog(GameString.GetString(Message.Common_msg.REG_AGE_ERROR), ()=>{
				if (AgeInputFailedCallback != null)
				{
					AgeInputFailedCallback(EX2D_DialogButtonType.NO);
				}
			});
			
			return;
		}
		

		string message = string.Format(GameString.GetString(Message.Common_msg.REG_AGE_CONFIRM), InputY, InputM);
	
		Dialog.Open("ScaleIn", message, EX2D_DialogType.YESNO, delegate(EX2D_DialogButtonType buttonType) {
			if (buttonType == EX2D_DialogButtonType.YES)
			{
				// On success, the cached extension data is cleared and fetched again, so
				// `is13thOver` reflects the age just stored before the completed or failed
				// callback is chosen.
				Singleton<HTTPRequest2>.I.RequestAPI<ResponseModel>( "/user/updateage", HTTP.MakePostParams2("birthYear", InputY, "birthMonth", InputM),
				(res) => {
					if (!res.IsError()) {
						Singleton<LocalCacheManager>.I.MyExt.Clear();
						Singleton<LocalCacheManager>.I.MyExt.get(
						(userMyExt) =>
						{
							if (userMyExt.myExt.is13thOver)
							{
								if (AgeInputCallback != null)
								{
									AgeInputCallback(EX2D_DialogButtonType.YES);
								}
							}
							else
							{
								Dialog.OKDialog(GameString.GetString(Message.Common_msg.REG_UNDER_AGE_WORNING), ()=>{
									if (AgeInputFailedCallback != null)
									{
										AgeInputFailedCallback(EX2D_DialogButtonType.NO);
									}
								});
							}
						});
					} else {
						Dialog.ErrorDialog(res, (ErrorCode errorCode) => {
							if (AgeInputFailedCallback != null)
							{
								AgeInputFailedCallback(EX2D_DialogButtonType.NO);
							}
						});
					}
				}, null, false);

			}
			else
			{
				Debug.Log("NO");
				if (AgeInputFailedCallback != null)
				{
					AgeInputFailedCallback(EX2D_DialogButtonType.NO);
				}
			}
		}, null);
	}

	/// <summary>
	/// Vertical movement accumulates until it passes `scrollThreshold`, and only then are moves
	/// forwarded to the scroller. For example, moves of 3, 3 and 3 give totals of 3, 6 and 9, so
	/// only the third move scrolls. After that, accumulation stops and every later move is
	/// forwarded until the touch ends.
	/// </summary>
	protected override bool OnTouchMoved( Vector3 inputPosition, Vector3 deltaPosition )
	{
		if( this.deltaY < scrollThreshold ) 
		{
			this.deltaY += Mathf.Abs( deltaPosition.y );
		}
		if( this.deltaY > scrollThreshold )
		{
			SelectorScroller.OnTouchMoved( inputPosition, deltaPosition );
		}
		return true;
	}

	/// <summary>
	/// Returns false when this touch scrolled past the threshold and true otherwise. The counter is
	/// then reset, so each touch is measured from zero.
	/// </summary>
	protected override bool OnTouchEnded( Vector3 inputPosition )
	{
		bool scrolling = ( this.deltaY > scrollThreshold );
		this.deltaY = 0.0f;
		return !scrolling;
	}

	/// <summary>
	/// Puts the mask back under the dialog, which undoes the detach in `PlayCloseAnimation`. It
	/// resets the local transform and places the mask at z 3 relative to the dialog.
	/// </summary>
	void DesableBgMask()
	{
		if (bgMask != null)
		{
			bgMask.SetActive(false);
			bgMask.transform.parent = transform;
			bgMask.transform.ClearLocal();
			bgMask.transform.localPosition = new Vector3(0, 0, 3);
		}
	}

	/// <summary>
	/// True from the moment a dialog opens until it closes or is escaped.
	/// </summary>
	public static bool IsOpening
	{
		get { return m_IsOpning; }
	}
}
