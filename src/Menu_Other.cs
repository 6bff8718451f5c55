/*
 * Runs the miscellaneous menu. It opens the footer once data is loaded and closes it on Close.
 * Button presses go to the news or help web view, the config or advanced menus, or the serial-code
 * flow. That flow requests the serial list, shows it in a selection dialog, opens a text-input
 * dialog for the chosen entry, and then posts the entry with the typed code. The two fields carry
 * the choice and the input dialog between those callbacks, and both server replies pass through
 * OperateSerialResponse, which runs the next step only on NO_ERROR.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu_Other : EX2D_GUIController
{
	public GameObject ButtonSerial;

	/// <summary>
	/// Kept so OnSerialCodeInput can read the typed text after the input dialog reports which
	/// button was pressed.
	/// </summary>
	Dialog m_CurrentDialog;
	/// <summary>
	/// The index reported by the selection dialog, posted later as the "id" parameter of
	/// /serial/input.
	/// </summary>
	int m_SelectedSerialCodeIndex;

	protected override void OnLoadedData ()
	{
		GUIManager.SetFooterKey("Other");
		GUIManager.OpenFooter(this, OnEscape);
	}

	protected override void PlayOpenAnimation(string animationName)
	{
		base.PlayOpenAnimation (animationName);
		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
	}

	public override void Close(string animationName)
	{
		GUIManager.CloseFooter();

		base.Close(animationName);
	}

	protected override void PlayCloseAnimation(string animationName)
	{
		base.PlayCloseAnimation (animationName);
		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
	}

	public override void OnClosed ()
	{
		base.OnClosed ();
	}

	protected override void OnUpdateSub()
	{
		base.OnUpdateSub ();
	}

	public void UpdateLeftTime()
	{
	}

	/// <summary>
	/// Back goes home through the background transition, and Menu_Model's panel is opened in the
	/// transition's completion callback.
	/// </summary>
	public override void OnEscape()
	{
		Singleton<GUIBgManager>.I.Transition(
			this,
			GUIManager.GetMenu<Menu_Home>(), 
			() => {
				GUIManager.GetMenu<Menu_Model>().OpenPanel("None");
			}
			);
	}

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		string name = iButton.name;
		switch (name)
		{
		case "ButtonNews":
			GUIManager.GetMenu<Menu_WebView>().OpenAsNews();
			break;
		case "ButtonHelp":
			GUIManager.GetMenu<Menu_WebView>().OpenAsHelp();
			break;
		case "ButtonSerial":
			GetSerialList ();
			break;
		case "ButtonSetting":
			ClosePanel("None");
			GUIManager.GetMenu<Menu_Config>().OpenPanel("None");
			break;
		case "ButtonAdvance":
			ClosePanel ("None");
			GUIManager.GetMenu<Menu_Advanced> ().OpenPanel ("None");
			break;
		default:
			break;

		}
	}

	public void GetSetting()
	{
		GUIManager.GetMenu<Menu_Other>().ClosePanel("None");
		GUIManager.GetMenu<Menu_Config>().OpenPanel("None");	
	}

	public void GetSerialList()
	{
		Singleton<HTTPRequest2>.I.RequestAPI<SerialsModel>("/serial/list", (SerialsModel response) => {
			this.OperateSerialResponse (response, () => {
				ShowSerialIDList (response.serials);
			});
		});
	}

	void ShowSerialIDList(List<SerialModel> serials){
		// Keyed by serial id; Dictionary.Add throws on a repeated key, so the list must hold
		// unique ids.
		Dictionary<int, string> serial_names = new Dictionary<int, string> ();
		foreach (SerialModel serial in serials) {
			serial_names.Add (serial.id, serial.name);
		}
		Dialog.SelectionDialog (GameString.GetString (Message.Common_msg.SERIAL), GameString.GetString (Message.Common_msg.SERIAL), "", serial_names, (buttonType, message, selectedIndex) => {
			// Indexes below zero open no input dialog and leave both fields unchanged.
			if (selectedIndex > -1) {
				m_SelectedSerialCodeIndex = selectedIndex;
				m_CurrentDialog = Dialog.Open("ScaleIn", GameString.GetString(Message.Common_msg.SERIAL) + "\n" + message, EX2D_DialogType.INPUT, OnSerialCodeInput);
			}
		});
	}

	void OnSerialCodeInput(EX2D_DialogButtonType buttonType){
		if (buttonType == EX2D_DialogButtonType.OK || buttonType == EX2D_DialogButtonType.YES) {
			string code = m_CurrentDialog.InputText;
			// Only OK and YES get this far; null or empty input stops here with an error dialog
			// and sends no request.
			if (string.IsNullOrEmpty(code)) {
				Dialog.ErrorDialog (Message.error_msg.ERR_SERIAL_EMPTY_CODE);
			} else {
				Singleton<HTTPRequest2>.I.RequestAPI<SerialsModel>("/serial/input", 
					HTTP.MakePostParams2("id", m_SelectedSerialCodeIndex.ToString(), "code", code),
					(SerialsModel response) => {
						this.OperateSerialResponse (response, () => {
							ShowSuccessInputSerialDialog ();
						});
					});
			}
		}
	}

	void ShowSuccessInputSerialDialog(){
		Dialog.Open ("ScaleIn", GameString.GetString(Message.Common_msg.SERIAL_CODE_SUCCESS), EX2D_DialogType.OK, null);
	}

	/// <summary>
	/// On NO_ERROR only onSuccess runs. Otherwise the error dialog is shown, and when it reports
	/// back onFail runs first, then ERR_UNKNOWN returns to the title.
	/// </summary>
	void OperateSerialResponse(SerialsModel response, System.Action onSuccess, System.Action onFail = null){
		ErrorCode resultCode = response.GetErrorCode ();
		if (resultCode == ErrorCode.NO_ERROR) {
			if (onSuccess != null) {
				onSuccess ();
			}
		} else {
			Dialog.ErrorDialog(response, errorCode =>{
				if(onFail != null){
					onFail();
				}

				if (errorCode == ErrorCode.ERR_UNKNOWN) {
					ReturnTitle();
				}
			});
		}
	}
}
