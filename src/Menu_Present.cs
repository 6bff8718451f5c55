/*
 * Lists the player's presents one page at a time and accepts one of them or the whole page.
 * LoadAPIData wires up the scroll view, pager and receive-all button, then requests page 1, which
 * OnOpened draws through ShowViews. Page changes and accept taps are dropped while isConnecting is
 * set. After each accept request, the local caches for what was accepted are cleared, a result
 * message opens, and the current page is reloaded and redrawn. The footer's escape and the back
 * button both lead home.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu_Present : EX2D_GUIController{
	
	[SerializeField] PrefabLocator _presentScrollViewLocator;
	[SerializeField] PrefabLocator _pagingOperatorLocator;
	[SerializeField] PrefabLocator _uIAdviceCharacterWindowLocator;
	
	[SerializeField] EX2D_Button buttonReceiveAll;
	[SerializeField] TextMesh noPresentMessage;
	
	/// <summary>
	/// Each access calls GetInstance on its locator instead of keeping the instance in a field
	/// here.
	/// </summary>
	PresentScrollView presentScrollView { get { return _presentScrollViewLocator.GetInstance<PresentScrollView>();} }
	UIPagingOperator pagingOperator { get { return _pagingOperatorLocator.GetInstance<UIPagingOperator>();} } 
	UIAdviceCharacterWindow uIAdviceCharacterWindow { get { return _uIAdviceCharacterWindowLocator.GetInstance<UIAdviceCharacterWindow>();} } 

	PresentsModel m_PresentsModel;
	
	/// <summary>
	/// Set by RequestPresentsModel and ReceivePresents and cleared when their response arrives. The
	/// page-change and receive handlers return early while it is set, so taps during a request are
	/// ignored.
	/// </summary>
	bool isConnecting = false;
	
	/// <summary>
	/// Subscribes OnPresentReceived and OnPageChanged and sets the receive-all delegate; OnClosed
	/// removes only the OnPresentReceived subscription.
	/// </summary>
	void Initialize(){
		presentScrollView.Init();
		presentScrollView.SetParentController(this);
		presentScrollView.ButtonReceivePressed +=  OnPresentReceived;
		
		pagingOperator.Init();
		pagingOperator.PageChanged += OnPageChanged;
		
		buttonReceiveAll.SetOnPressedDelegate(OnButtonReceiveAllPressed);
	}
	
	/// <summary>
	/// Redraws everything from m_PresentsModel: orientation, list, empty-state advice window,
	/// receive-all visibility and pager. Passing resetPosition as false keeps the scroll position,
	/// which single-present accepts rely on.
	/// </summary>
	void ShowViews(bool withAnimation, bool resetPosition = true){
		OnOrientationChanged(Singleton<OrientationManager>.I.CurrentMode);
		if (resetPosition) {
			presentScrollView.ResetPosition ();
		}
		
		presentScrollView.SetPresents(m_PresentsModel.presents, withAnimation);
		
		if(m_PresentsModel.presents.Count <= 0){
			uIAdviceCharacterWindow.SetText(GameString.GetString(Message.Common_msg.PRESENT_NOT_FOUND));
			uIAdviceCharacterWindow.Show();
		}else{
			uIAdviceCharacterWindow.Hide();
		}
		
		// Receive-all is shown only when the loaded page holds at least one present.
		buttonReceiveAll.gameObject.SetActive(m_PresentsModel.presents.Count > 0);
		
		pagingOperator.SetPages(m_PresentsModel.page, m_PresentsModel.pages);
		
		GUIManager.OpenFooter(this, GoHome);
		GUIManager.SetFooterKey("Present");
	}
	
	/// <summary>
	/// The first page is requested with no callback; it is drawn later, when OnOpened calls
	/// ShowViews.
	/// </summary>
	protected override void LoadAPIData()
	{
		Initialize();
		RequestPresentsModel(1);
	}
	
	protected override bool OnLoadDataFailed ()
	{
		GoHome();
		return true;
	}
	
	protected override void OnLoadedData()
	{
		
	}
	
	public override void OnOpened ()
	{
		base.OnOpened ();
		
		ShowViews(true);
	}
	
	public override void OnClosed ()
	{
		Singleton<LocalCacheManager>.I.UserHome.Clear();
		presentScrollView.ButtonReceivePressed -=  OnPresentReceived;
		base.OnClosed();
	}
	
	public override void OnButtonPressed(EX2D_Button iButton)
	{
		string name = iButton.name;
		switch (name)
		{            
		default:
			break;
		}
	}
	
	protected override bool OnTouchBegan(Vector3 inputPosition)
	{
		return base.OnTouchBegan(inputPosition);
	}
	
	/// <summary>
	/// Drags are forwarded to the scroll view before the base handler sees them.
	/// </summary>
	protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
	{
		presentScrollView.OnTouchMoved(inputPosition, deltaPosition);
		return base.OnTouchMoved(inputPosition, deltaPosition);
	}
	
	protected override bool OnTouchEnded(Vector3 inputPosition)
	{
		return base.OnTouchEnded(inputPosition);
	}
	
	public override void OnEscape() {
		OnBackButtonPressed ();
	}
	
	void OnBackButtonPressed(){
		GoHome();
	}
	
	/// <summary>
	/// Closes this menu with no animation once ShowHome calls back.
	/// </summary>
	void GoHome(){
		ShowHome (() => {Close("None");});
	}
	
	public override void OnOrientationChanged (OrientationManager.Orientation orientation)
	{
		base.OnOrientationChanged (orientation);
	}
	
	void OnPresentReceived(PresentModel presentModel){
		if (isConnecting) {
			return;
		}
		
		ReceivePresent(presentModel);
	}
	
	void OnButtonReceiveAllPressed(EX2D_Button btn){
		if (isConnecting) {
			return;
		}
		
		ReceiveAllPresents();
	}
	
	/// <summary>
	/// Shows the connecting indicator and loads the chosen page, then resets the scroll and redraws
	/// with animation.
	/// </summary>
	void OnPageChanged(int page){
		if (isConnecting) {
			return;
		}
		
		GUIManager.I.DispConnecting(true);
		RequestPresentsModel(page, () => {
			GUIManager.I.DispConnecting(false);
			presentScrollView.ResetPosition();
			ShowViews(true);});
	}
	
	/// <summary>
	/// Sets isConnecting and increments the inherited m_ConnectCount before sending. On an error
	/// reply the old m_PresentsModel is kept, the error goes to LoadingErrorOccured, and
	/// onReqestFinished is skipped. On success the model is replaced, m_LoadSuccessCount is
	/// incremented, and the callback runs.
	/// </summary>
	void RequestPresentsModel(int page = 1, System.Action onReqestFinished = null){
		isConnecting = true;
		++m_ConnectCount;
		
		Singleton<HTTPRequest2>.I.RequestAPI<PresentsModel>("/present/list?page=" + page.ToString(),
		                                                    (PresentsModel presentsModel) => {
			// The indicator is hidden here on every reply, whether or not the caller showed it.
			GUIManager.I.DispConnecting(false);
			isConnecting = false;
			if (presentsModel.IsError()) {
				LoadingErrorOccured(presentsModel);
				return;
			}
			
			m_PresentsModel = presentsModel;
			
			++m_LoadSuccessCount;
			
			if(onReqestFinished != null) onReqestFinished();
		});
	}
	
	/// <summary>
	/// Wraps the single present in a list so it goes through the same request as receive-all.
	/// </summary>
	void ReceivePresent(PresentModel presentModel){
		List<PresentModel> presents = new List<PresentModel>{presentModel};
		ReceivePresents(presents);
	}
	
	void ReceiveAllPresents(){
		ReceivePresents(m_PresentsModel.presents);
	}
	
	void ReceivePresents(List<PresentModel> presents){
		// Ids are comma-joined into the query, so presents 12 and 15 give
		// /present/accept?ids=12,15.
		string ids = string.Join (",", presents.ConvertAll<string>(p => p.id).ToArray ());
		isConnecting = true;
		GUIManager.I.DispConnecting(true);
		Singleton<HTTPRequest2>.I.RequestAPI<PresentAcceptResultModel>("/present/accept?ids=" + ids,
		                                                               delegate(PresentAcceptResultModel resultModel) {
			GUIManager.I.DispConnecting(false);
			isConnecting = false;
			// On failure, ERR_UNKNOWN returns to the title; any other code re-enables the
			// controller and reloads the current page. The scroll resets only when more than one
			// present was sent, so accepting a single present keeps the player's place.
			if(resultModel.GetErrorCode() != ErrorCode.NO_ERROR){
				Dialog.ErrorDialog(resultModel, errorCode => {
					if(errorCode == ErrorCode.ERR_UNKNOWN){
						ReturnTitle();
					}else{
						ControllerEnabled = true;
						RequestPresentsModel(pagingOperator.currentPage, () => {
							ShowViews(false, presents.Count > 1);});
					}
				});
				return;
			}
			
			// Caches are cleared and the result message is opened before the page reload is
			// requested; the reward sound plays after that request is sent.
			ClearCachesIfNeeded(resultModel);
			CheckResultAndShowMessage(resultModel);
			
			RequestPresentsModel(pagingOperator.currentPage, () => {
				ShowViews(false, presents.Count > 1);});
			
			Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.RewardGet);
		});
	}
	
	/// <summary>
	/// Each accepted category clears the cache that holds it. Coins and mates both clear My, and
	/// Items is cleared whenever anything at all was accepted.
	/// </summary>
	void ClearCachesIfNeeded(PresentAcceptResultModel resultModel){
		if(resultModel.GetAcceptedGemsCount() > 0){
			Singleton<LocalCacheManager>.I.MyExt.Clear();
		}
		
		if(resultModel.GetAcceptedCoinsCount() > 0){
			Singleton<LocalCacheManager>.I.My.Clear();
		}
		
		if(resultModel.GetAcceptedMatesCount() > 0){
			Singleton<LocalCacheManager>.I.My.Clear();
		}
		
		if(resultModel.GetAcceptedEquipmentsCount() > 0){
			Singleton<LocalCacheManager>.I.Equipments.Clear();
		}
		
		if(resultModel.GetAllAcceptedCount() > 0){
			Singleton<LocalCacheManager>.I.Items.Clear();
		}
		
		if(resultModel.GetAcceptedElementsCount() > 0){
			Singleton<LocalCacheManager>.I.Elements.Clear();
		}
		
		if(resultModel.GetAcceptedConsumablesCount() > 0){
			Singleton<LocalCacheManager>.I.Consumables.Clear();
		}
	}
	
	void CheckResultAndShowMessage(PresentAcceptResultModel resultModel){
		int overflownItemsCount = resultModel.GetAllOverflownCount();
		// Overflowed items don't count as accepted: 5 items with 2 overflowed give 3 accepted and
		// the PRESENT_ERROR_MULTI message with 3.
		int acceptedItemsCount = resultModel.items.Count - overflownItemsCount;
		
		if(acceptedItemsCount <= 0){
			bool showGemsMessage = resultModel.GetOverflownGemsCount() > 0;
			bool showEquipmentMessage = resultModel.GetOverflownEquipmentsCount() > 0;
			
			// Takes the action to run after OK, which lets the equipment prompt follow the gems
			// notice when both overflowed.
			System.Action<System.Action> showGemsDialog = (onOk) => {
				Dialog.Open("None", 
				            GameString.GetString(Message.Common_msg.PRESENT_ERROR_CRYSTAL), 
				            EX2D_DialogType.OK, 
				            btn => {
					if(onOk != null) onOk();
				});
			};
			
			System.Action showEquipmentsDialog = () => {
				Dialog.Open("None", 
				            GameString.GetString(Message.Common_msg.PRESENT_ERROR_CARD), 
				            EX2D_DialogType.YESNO, 
				            btn => {
					if(btn == EX2D_DialogButtonType.YES){
						// YES moves to the equipment menu using the "bg_party" background.
						Singleton<GUIBgManager>.I.Transition(this, 
						                                     GUIManager.GetMenu<Menu_Equipment>(), 
						                                     () => {
						},
						                                     null,
						                                     "bg_party"
						);
					}
				});
			};
			
			if(showGemsMessage){
				if(showEquipmentMessage){
					showGemsDialog(showEquipmentsDialog);
				}
				else{
					showGemsDialog(null);
				}
			}else if(showEquipmentMessage){
				showEquipmentsDialog ();
			}
			
		}
		else if(acceptedItemsCount == 1
		        && overflownItemsCount == 0){
			return;
		}
		else if(acceptedItemsCount >= 1
		        && overflownItemsCount > 0){
			string message = string.Format(GameString.GetString(Message.Common_msg.PRESENT_ERROR_MULTI), acceptedItemsCount);
			Dialog.Open("None", message, EX2D_DialogType.OK);
		}
		else if(acceptedItemsCount >= 1
		        && overflownItemsCount == 0){
			// Exactly one accepted with no overflow already returned earlier without a message, so
			// this message appears only for two or more.
			string message = string.Format(GameString.GetString(Message.Common_msg.PRESENT_GET), acceptedItemsCount);
			Dialog.Open("None", message, EX2D_DialogType.OK);
		}
	}
	
	
	
	/// <summary>
	/// Maps the three present-specific error codes to their messages and any other code to the
	/// unknown-error message, passing onClosed through.
	/// </summary>
	void ShowErrorDialog(ErrorCode error, System.Action onClosed){  
		switch (error) {
		case ErrorCode.ERR_PRESENT_NOT_EXIST_PRESENT:
			Dialog.ErrorDialog (Message.error_msg.ERR_PRESENT_NOT_EXIST_PRESENT, onClosed);
			break;
		case ErrorCode.ERR_PRESENT_NOT_MY_PRESENT:
			Dialog.ErrorDialog (Message.error_msg.ERR_PRESENT_NOT_MY_PRESENT, onClosed);
			break;
		case ErrorCode.ERR_PRESENT_ALREADY_PRESENT:
			Dialog.ErrorDialog (Message.error_msg.ERR_PRESENT_ALREADY_PRESENT, onClosed);
			break;
		default:
			Dialog.ErrorDialog (Message.error_msg.ERR_UNKNOWN, onClosed);
			break;
		}
		
	}
}
