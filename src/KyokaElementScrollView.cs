/*
 * Lists element models in a paged, sortable scroll view and reports which one the player picks,
 * also routing touch drags and laying out the frame around the list. Init registers the sort and
 * filter choices and the resize handler. SetElements then fills in owned counts, hands the models
 * to the list item creator, wires the sorter to that creator, sorts and starts loading. Touch
 * input is handled in three steps: TouchBegan, Scroll and TouchRelease. Scroll only moves the list
 * while a touch is held and the input lies inside the on-screen rectangle of the scroll view.
 * ResizeViews runs whenever the scroll view transform changes and moves the masks, background and
 * buttons to match.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 強化更新時のスクロールビュー
/// </summary>
public class KyokaElementScrollView : MonoBehaviour {

	private const float defaultBgWidth = 432;
	/// <summary>
	/// Added on each side of the scroll view, so the frame is 2 * 4 = 8 units wider and taller than
	/// the list.
	/// </summary>
	private const float borderWidth = 4;

	[SerializeField]
	private EX2D_ScrollView scrollView = null;
	[SerializeField]
	private PrefabLocator _scrollViewSorterLocator = null;
	[SerializeField]
	private ElementScrollViewListItemCreator listItemCreator = null;
	[SerializeField]
	private BoxCollider collisionMaskHeader = null;
	[SerializeField]
	private BoxCollider collisionMaskFooter = null;
	[SerializeField]
	private exSpriteBorder backgroundBorder = null;
	[SerializeField]
	private exSprite[] backgroundSprites = null;
	[SerializeField]
	private GameObject buttonContainer = null;
	[SerializeField]
	private ListItemShinkaElement listItemPrefab = null;

	/// <summary>
	/// Set by TouchBegan and cleared by TouchRelease; Scroll ignores drags while it is false.
	/// </summary>
	private bool isTouched = false;

	/// <summary>
	/// Resolved through the locator on every access rather than cached in a field.
	/// </summary>
	private ShinkaElementScrollViewSorter scrollViewSorter
	{
		get {
			return _scrollViewSorterLocator.GetInstance<ShinkaElementScrollViewSorter>();
		}
	}

	/// <summary>
	/// Raised with the chosen model when a list item is selected, but not while the view is
	/// scrolling.
	/// </summary>
	public event System.Action<ElementModel> BaseSelected;

	/// <summary>
	/// Passed to the sorter only inside SetElements, so a change made afterwards takes effect on
	/// the next SetElements call.
	/// </summary>
	[SerializeField]
	private int m_limitItemCountInOnePage = 30;
	public int limitItemCountInOnePage
	{
		set { m_limitItemCountInOnePage = value; }
		get { return m_limitItemCountInOnePage; }
	}
	
	/// <summary>
	/// Copied onto the list item creator in SetElements.
	/// </summary>
	[SerializeField]
	private bool m_applyPage = true;
	public bool applyPage
	{
		set { m_applyPage = value; }
		get { return m_applyPage; }
	}

	public void Init() {

		// Removing before adding keeps exactly one subscription even if Init is called repeatedly.
		scrollView.ScrollViewTransformModified -= ResizeViews;
		scrollView.ScrollViewTransformModified += ResizeViews;

		// At this point the sorter has no item creator; SetElements initialises it again with one.
		scrollViewSorter.Init(scrollView, null);
		scrollViewSorter.ResetSorter();
		scrollViewSorter.AddAvailableSortType(ELEMENT_SORT_TYPE.ELEM_TYPE);
		scrollViewSorter.AddAvailableSortType(ELEMENT_SORT_TYPE.HAVING_COUNT);
		scrollViewSorter.SetSortType(ELEMENT_SORT_TYPE.ELEM_TYPE);
		scrollViewSorter.AddAvailableFilterType(ELEMENT_FILTER_TYPE.ALL);
		scrollViewSorter.AddAvailableFilterType(ELEMENT_FILTER_TYPE.CAN_EVOLVE);
		scrollViewSorter.AddAvailableFilterType(ELEMENT_FILTER_TYPE.NOT_HAVE);
	}

	public void SetParentController( EX2D_GUIController controller ) {
		scrollView.Panel = controller;
	}
	
	public void SetEquipments( List<EquipmentModel> equipmentModels, Dictionary<EquipmentModel, float> progressions, EX2D_GUIController controller ) {
	}
	
	public void SetElements( List<ElementModel> elementModels, ElementModels ownElements, Dictionary<ElementModel, int> enables, Dictionary<ElementModel, bool> grayscale, Dictionary<ElementModel, int> ownCount, EX2D_GUIController controller ) {

		// Mutates the caller's models: each count becomes the owned entry's count with the same
		// id, or 0 when the player owns none.
		elementModels.ForEach ((ElementModel e) => {
			ElementModel owned = ownElements.elements.Find( (ElementModel oe) => oe.id == e.id );
			if ( owned == null )  {
				e.count = 0;
			}else{
				e.count = owned.count;
			}
		});
		// The first callback binds an item to its element; the second tells whether an existing
		// item already shows that element, by id. Every element must be a key in enables,
		// grayscale and ownCount, or binding it throws KeyNotFoundException.
		listItemCreator.Init ( elementModels, (item, element) => {
			ApplyModelToListItem (element, ownElements, item.GetComponent<ListItemShinkaElement>(), enables[element], grayscale[element], ownCount[element], controller);
		}, (item, element) => item.GetComponent<ListItemShinkaElement>().GetElementInfo().id == element.id, listItemPrefab.gameObject);
		listItemCreator.applyPage = applyPage;
		
		// Re-initialised with the creator so that sorting and filtering reorder the items actually
		// shown.
		scrollViewSorter.Init(scrollView, listItemCreator);
		scrollViewSorter.SetlimitItemCountInOnePage(limitItemCountInOnePage);
		// The CAN_EVOLVE and NOT_HAVE filters registered in Init rely on these predicates.
		scrollViewSorter.CanEvolve = (ElementModel element) => CanEvolve( element, enables[element] );
		scrollViewSorter.NotHave = (ElementModel element) => NotHave( element, ownElements.elements );
		// Sorting happens before loading, so items are created in the sorted order.
		scrollViewSorter.SortByCurrentType();
		listItemCreator.StartLoad();
	}

	void ApplyEquipmentModelToListItem(EquipmentModel equipment, ListItemShinkaEquipment listItemShinkaEquipment, float progression, EX2D_GUIController controller)
	{
	}

	/// <summary>
	/// The int from enables arrives here as a float; any value of 1 or more marks the item as
	/// enabled. isMask both greys the item and hides its possible text.
	/// </summary>
	void ApplyModelToListItem( ElementModel element, ElementModels ownElements, ListItemShinkaElement listItem, float enable, bool isMask, int ownCount, EX2D_GUIController controller ){

		listItem.SetElementInfo (element, enable >= 1, isMask, ownCount, ownElements);
		listItem.SetActivePossibleText( !isMask );

		// This component is optional; when present it builds extra content from the owned element
		// list.
		ListItemShinkaElement_Shinka lise = listItem.GetComponent<ListItemShinkaElement_Shinka>();
		if( lise != null ) lise.GenerateItem( ownElements.elements );

		listItem.SetGUIControllerToDelegate (controller);
		// Items can be bound more than once, and removing before adding prevents one tap from
		// raising the event twice.
		listItem.EquipmentSelected -= OnListItemSelected;
		listItem.EquipmentSelected += OnListItemSelected;
	}

	private void OnListItemSelected( ElementModel model )
	{
		// Ignores a tap that ends a drag, and does nothing when no one listens.
		if( IsScroll() || BaseSelected == null ) return;
		BaseSelected( model );
	}
	
	private bool CanEvolve( ElementModel model,  int enable ){
		// Any enable value other than 3 counts as able to evolve.
		return enable != 3;
	}

	/// <summary>
	/// Treats an element as not owned when no owned entry has its id, or when the owned entry's
	/// count is zero.
	/// </summary>
	private bool NotHave( ElementModel model, List<ElementModel> elements){
		ElementModel item = elements.Find ( (ElementModel e) => e.id == model.id );
			if ( item == null ) return true;
			if ( item.count == 0 ) return true;
		return false;
	}

	public bool IsScroll() {

		return scrollView.IsScrolling();
	}

	public void TouchBegan(Vector3 inputPosition) {

		isTouched = true;
	}

	public void Scroll(Vector3 inputPosition, Vector3 deltaPosition) {

		// A drag that leaves the area stops moving the list without ending the touch; it resumes
		// if the drag comes back inside.
		if( isTouched && IsInScrollArea( inputPosition ) ) {

			scrollView.Scroll (inputPosition, deltaPosition);
		}
	}

	public void TouchRelease(Vector3 inputPosition) {

		isTouched = false;
	}

	public bool IsInScrollArea(Vector3 inputPosition) {

		return IsInScrollAreaWidth( inputPosition ) && IsInScrollAreaHeight( inputPosition );
	}

	public bool IsInScrollAreaHeight(Vector3 inputPosition) {

		Vector3 leftTop, rightBottom;
		GetScrollAreaPositions( out leftTop, out rightBottom );

		// Screen y grows upward, so the top-left corner holds the larger y.
		return rightBottom.y <= inputPosition.y && inputPosition.y <= leftTop.y;
	}

	public bool IsInScrollAreaWidth(Vector3 inputPosition) {

		Vector3 leftTop, rightBottom;
		GetScrollAreaPositions( out leftTop, out rightBottom );

		return leftTop.x <= inputPosition.x && inputPosition.x <= rightBottom.x;
	}

	/// <summary>
	/// Builds a rectangle centred on the scroll view's world position, then projects its corners
	/// through the GUI camera so they compare with screen-space input. For example, a position of
	/// (0,0) and a size of (400,600) give corners at world (-200,300) and (200,-300) before
	/// projection.
	/// </summary>
	private void GetScrollAreaPositions(out Vector3 leftTop, out Vector3 rightBottom) {

		Rect scrollArea;
		
		Vector3 scrollViewPosition = scrollView.transform.position;

		scrollArea = new Rect (scrollViewPosition.x - scrollView.ScrollViewSize.x/2,
		                               scrollView.transform.position.y - scrollView.ScrollViewSize.y/2,
		                               scrollView.ScrollViewSize.x,
		                               scrollView.ScrollViewSize.y);

		leftTop = Singleton<GUIManager>.I.GUICamera.WorldToScreenPoint ( new Vector3( scrollArea.xMin, scrollArea.yMax ) );
		rightBottom = Singleton<GUIManager>.I.GUICamera.WorldToScreenPoint ( new Vector3( scrollArea.xMax, scrollArea.yMin ) );
	}

	public void ResetSorter() {

		scrollViewSorter.ResetSorter ();
	}
	
	public void UpdateClipper() {
		
		// Passes true here, whereas ResizeViews passes false; item positions are recomputed after
		// the clipper update.
		scrollView.Helper.UpdateClipper (true);
		listItemCreator.RepositionItems ();
	}

	public void ResizeViews() {
		ResizeViews( scrollView );
	}
	
	public void EnablePage(bool enable)
	{
		scrollViewSorter.EnablePage (enable);
	}
	
	/// <summary>
	/// Places the header mask so that its bottom touches the top edge of the list: y = viewY + h/2
	/// + maskH/2. For example, viewY 0, h 600 and maskH 100 give 350. The footer mirrors this below
	/// the list.
	/// </summary>
	private void ResizeViews( EX2D_ScrollView s ) {
		
		Vector2 scrollViewSize = scrollView.ScrollViewSize;
		
		// 衝突マスクの調整
		if( collisionMaskHeader != null ) {
			
			Vector3 pos = collisionMaskHeader.transform.localPosition;
			Vector3 maskBoxSize = collisionMaskHeader.size;
			collisionMaskHeader.transform.localPosition = new Vector3( pos.x, scrollView.transform.localPosition.y + scrollViewSize.y / 2 + maskBoxSize.y / 2, pos.z);
		}
		
		if( collisionMaskFooter != null ) {
			
			Vector3 pos = collisionMaskFooter.transform.localPosition;
			Vector3 maskBoxSize = collisionMaskFooter.size;
			collisionMaskFooter.transform.localPosition = new Vector3( pos.x, scrollView.transform.localPosition.y - scrollViewSize.y / 2 - maskBoxSize.y / 2, pos.z);
		}

		// For example, a scroll view of 400 by 600 gives a frame of 408 by 608.
		float boarderWidth = scrollView.ScrollViewSize.x + borderWidth * 2;
		float boarderHeight = scrollView.ScrollViewSize.y + borderWidth * 2;
		if( backgroundBorder != null ) {

			backgroundBorder.width = boarderWidth;
			backgroundBorder.height = boarderHeight;
			backgroundBorder.Commit ();
			
			Vector3 pos = backgroundBorder.transform.localPosition;
			backgroundBorder.transform.localPosition = new Vector3( pos.x, scrollView.transform.localPosition.y, pos.z);
		}

		// Each background sprite is given the same frame size but keeps its own position.
		foreach ( exSprite backgroundSprite in backgroundSprites ) {

			backgroundSprite.width  = boarderWidth;
			backgroundSprite.height = boarderHeight;
			backgroundSprite.Commit ();
		}

		// The sorter UI is sized to the full frame width, border included.
		scrollViewSorter.UpdateSize( boarderWidth );

		if( buttonContainer != null ) {

			// Moves the button container to the bottom edge of the frame, for example y = -304 for
			// a 608-tall frame. x is reset to 0 and this y ignores the scroll view's own y offset.
			buttonContainer.transform.localPosition = new Vector3( 0, -boarderHeight * 0.5f, buttonContainer.transform.localPosition.z );
		}

		scrollView.Helper.UpdateClipper (false);
	}

	/// <summary>
	/// リストのアイテムを空っぽにする。
	/// </summary>
	public void ClearElements(){
		// Removes the list items so that the view is empty until the next SetElements call.
		scrollView.Helper.Clear (true, false);
	}
}
