/*
 * Shows the element list screen. LoadAPIData fetches the element list, runs the tutorial check and
 * prepares the advice window. OnLoadedData then sets up the footer, the title, the sorter and the
 * scroll view, and it starts the detail dialog hidden. Picking a list item fills ElementDataDialog
 * and scales it open. The close button and the back key scale it shut again, and the back key
 * moves to the equipment menu when the dialog is already hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Menu_ElementList : EX2D_GUIController {
	[SerializeField]
	private PrefabLocator _equipmentScrollViewLocator;

	[SerializeField]
	private PrefabLocator _elementDataDialogLocator;

    [SerializeField]
    private PrefabLocator _uIAdviceCharacterWindowLocator;

	private ElementModels m_ElementModels;

	/// <summary>
	/// The scroll view, the dialog and the advice window are reached only through these locator
	/// properties.
	/// </summary>
	private Element_ScrollView ScrollView { get { return _equipmentScrollViewLocator.GetInstance<Element_ScrollView>(); } }
	private ElementDataDialog elementDataDialog { get { return _elementDataDialogLocator.GetInstance<ElementDataDialog>(); } }

    public UIAdviceCharacterWindow uIAdviceCharacterWindow { get { return _uIAdviceCharacterWindowLocator.GetInstance<UIAdviceCharacterWindow>(); } }

    // 튜토리얼에서 Request했는지 체크해볼 수 있도록, HTTPRequest 메소드를 재정의합니다.
    #region Request APIs
    protected override void LoadAPIData() 
    {
        // The connect counter rises for each request, and the success counter rises only on a
        // non-error reply. On an error, LoadingErrorOccured runs and the model is left unset.
        m_ConnectCount++;
        Singleton<HTTPRequest2>.I.RequestAPI<ElementModels>("/element/list", (elements) =>
        {
            if (elements.IsError())
            {
                this.LoadingErrorOccured(elements);
                return;
            }

            // Kept for OnLoadedData, which passes it to the scroll view and checks its element
            // count.
            m_ElementModels = elements;
            m_LoadSuccessCount++;
            
        }, null, false);


        // UITutorialManager에서 UITutorial을 실행시켜줍니다. 
        // 튜토리얼에서 OnLoadedData에서 보여지는 UI Element들을 다루기 때문에
        // 튜토리얼의 Request API가 OnLoadedData에서 보여지는 UI Element들보다 더 먼저 호출되어야 하기 때문에
        // HTTPRequest가 LoadAPI와 관련된 메소드인 LoadAPIData에서 호출합니다.
        Singleton<UITutorialManager>.I.CheckUserState(this);
        // The advice window gets the no-elements message before the data arrives. OnLoadedData
        // later either shows it or calls Init on it.
        this.uIAdviceCharacterWindow.Init();
        this.uIAdviceCharacterWindow.SetText(GameString.GetString(Message.Common_msg.MSG_NOTHING_ELEMENT));
        this.uIAdviceCharacterWindow.Show();
    }
    #endregion

    protected override bool OnLoadDataFailed()
    {
        // A failed load leaves the screen the same way the back button does, then returns true.
        OnBackButtonPressed();
        return true;
    } 

    protected override void OnLoadedData ()
	{
		GUIManager.SetFooterKey("ElementList");
		GUIManager.OpenFooter(this, OnEscape, () => GoHome());

		GUIManager.GetMenu<Menu_Face>().ClosePanel("None");
		GUIManager.GetMenu<Menu_Title>().SetPositionUpper();
		GUIManager.GetMenu<Menu_Title>().OnOrientationChanged(Singleton<OrientationManager>.I.CurrentMode);
        this.ScrollView.gameObject.SetActive(true);
        // Runs before LoadElement, so the list is filled with only category and having-count
        // sorting and the all filter available.
        ResetSorter();
        // Paging is turned off through both the field and EnablePage before the elements are
        // loaded.
        this.ScrollView.applyPage = false;
        this.ScrollView.EnablePage(false);
        // The same handler is passed for both item callbacks, so either one opens the detail
        // dialog for that item.
        this.ScrollView.LoadElement(this.m_ElementModels, this, this.OnEquipmentSelected, this.OnEquipmentSelected);
		this.ScrollView.Open(this);
		ResizeViews();
		// Scale (0,0,1) and inactive is the closed state that TweenElementDialog starts from when
		// opening.
		this.elementDataDialog.transform.localScale = new Vector3(0, 0, 1);
		this.elementDataDialog.gameObject.SetActive(false);

        // With zero elements, the prepared advice window is shown; otherwise Init is called on it.
        if(m_ElementModels.elements.Count == 0)
        {
            this.uIAdviceCharacterWindow.Show();
        }
        else
        {
            this.uIAdviceCharacterWindow.Init();
        }
	}

	public override void OnOpened ()
	{
		base.OnOpened ();
		ResizeViews();
		GUIManager.GetMenu<Menu_Title>().SetPositionUpper();
        this.ScrollView.UpdateClipper(false);
        
        //튜토리얼 실행
        if (Singleton<UITutorialManager>.I.Current != null)
        {
            Singleton<UITutorialManager>.I.OpenTutObjects(this);
            Dictionary<string, string> p;
            
            p = new Dictionary<string, string>()
            {
                { "flag", ((int)TUTORIAL_FLAG.ELEMENT_LIST).ToString() }
            };

            Singleton<HTTPRequest2>.I.RequestAPI<TutorialFlagModel>("/user/updatetutorialflag", p, (result) =>
            {
                if (result.GetErrorCode() == ErrorCode.NON_ERROR)
                {
                    Singleton<LocalCacheManager>.I.TutorialFlag = result.tutorialFlag;
                    return;
                }
            }, null, false);
        }
	}

	protected override void OnPreClose ()
	{
		GUIManager.GetMenu<Menu_Title>().SetPositionLower();
		base.OnPreClose ();
	}
    
    public override void OnButtonPressed (EX2D_Button iButton)
	{
		// Only ButtonClose is handled here; other buttons do nothing.
		switch ( iButton.name )
		{
		case "ButtonClose":
		{
			TweenElementDialog(false, () => {
				this.elementDataDialog.gameObject.SetActive(false);
			});
			break;
		}
		}
	}

	protected override bool OnTouchBegan(Vector3 inputPosition) { return true; }

	protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition) 
	{
		// Small moves are ignored. A delta of (2,1) has a squared length of 5 and scrolls, while
		// (2,0) gives 4 and does not.
		if (deltaPosition.sqrMagnitude < 5)
			return false;
		Scroll (inputPosition, deltaPosition);
		return base.OnTouchMoved (inputPosition, deltaPosition);
	}

	protected override bool OnTouchEnded(Vector3 inputPosition) { return true; }

	public override void OnEscape ()
	{
		OnBackButtonPressed ();
	}

	private void OnBackButtonPressed ()
	{
		// Back closes an open detail dialog first. Only when the dialog is hidden does it
		// transition to Menu_Equipment with the "bg_party" background.
		if ( this.elementDataDialog.gameObject.activeSelf )
		{
			TweenElementDialog(false, () => {
				this.elementDataDialog.gameObject.SetActive(false);
			});
		}
		else
		{            
            Singleton<GUIBgManager>.I.Transition( this, GUIManager.GetMenu<Menu_Equipment>(), ()=>{}, ()=>{}, "bg_party");
		}
	}

	public override void OnOrientationChanged (OrientationManager.Orientation orientation)
	{
		ResizeViews();
		base.OnOrientationChanged (orientation);
	}

	private void OnEquipmentSelected (EX2D_Button btn)
	{
		if ( this.ScrollView.IsScroll() )
		{
			// drag중에는 무시
			return;
		}

		// The element is read from the ListItemEquipment on the pressed button. Only its first
		// skill, if it has one, goes to the dialog.
		ElementModel element = btn.GetComponent<ListItemEquipment>().element;

		Debug.Log("OnSelect : " + element.name + "*" + element.count);
		this.elementDataDialog.SetElementData(element, string.Empty);
		if ( element.skills != null && element.skills.Count > 0 ) 
		{
			elementDataDialog.SetSkillData(element.skills[0]);
		}
		// Activated before the tween so the scale animation can be seen.
		this.elementDataDialog.gameObject.SetActive(true);

		TweenElementDialog(true, () => {});
	}

	private void TweenElementDialog(bool open, Action onComplete)
	{
        // Vector3.forward is (0,0,1), so opening grows x and y from 0 to 1 over 0.3 seconds while
        // z stays 1, and closing shrinks them back. The start scale is set directly, so each tween
        // begins from the closed or open end.
        Vector3 from = open ? Vector3.forward : Vector3.one;
        Vector3 to = open ? Vector3.one : Vector3.forward;

        this.elementDataDialog.transform.localScale = from;
		// The oncomplete wrapper skips the callback when onComplete is null.
		iTween.ScaleTo(this.elementDataDialog.gameObject, iTween.Hash (
			"scale", to,
			"islocal", true,
			"easetype", iTween.EaseType.easeInOutQuart,
			"time", 0.3f,
			"oncomplete", (Action)(() => { if (onComplete != null) onComplete(); })
			));
	}

	private void Scroll(Vector3 inputPosition, Vector3 deltaPosition)
	{
		ScrollView.scrollView.Scroll(inputPosition, deltaPosition);
	}

	private void ResizeViews ()
	{
		ScrollView.ResizeViews();
	}

	private void ReqTexture(string textureName)
	{
		if(Singleton<HTTPRequest2>.I.isImageCache(textureName))
			return;
		Singleton<HTTPRequest2>.I.LoadImage(textureName, null, www => {
			Debug.Log("LoadImage() encountered error : " + www.error);
		});
	}
	
	/// <summary>
	/// Runs on every OnLoadedData: the sorter is reset, then given two sort types and one filter.
	/// </summary>
	private void ResetSorter ()
	{
		ScrollView.ResetSorter();
		ScrollView.EnableSorter(false, true);
		ScrollView.AddAvailableSortType(ELEMENT_SORT_TYPE.CATEGORY_TYPE);
		ScrollView.AddAvailableSortType(ELEMENT_SORT_TYPE.HAVING_COUNT);
		ScrollView.AddAvailableFilterType(ELEMENT_FILTER_TYPE.ALL);
	}

	/// <summary>
	/// Home action for the footer; ShowHome gets an empty callback.
	/// </summary>
	private void GoHome()
	{
		ShowHome(() => {});
	}
   
}
