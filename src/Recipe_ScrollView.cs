/*
 * Runs the recipe list. LoadRecipe clears the helper and starts a coroutine that creates one
 * ListItemRecipe per recipe with its base and piece models, then sorts them through the
 * RecipeScrollViewSorter reached via a PrefabLocator. Update turns touch or mouse input into a
 * TouchPhase. A press on a collider named "RecipeModel" scales it up and sets m_showDetail. The
 * release scales it back and, if the pointer barely moved, opens Menu_RecipeDetail, whose close
 * callback clears m_showDetail. ResizeViews, hooked to the scroll view's transform changes in
 * Start, fits the masks, background and buttons to the scroll view size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


////////////////////////////////////////////////////////////////
//レシピ一覧スクロールビュー用処理
public class Recipe_ScrollView : MonoBehaviour
{

    /// <summary>
    /// This margin is added on each side of the scroll view for the background, so a 400x600 view
    /// gets a 416x616 border.
    /// </summary>
    private const float BORDER_WIDTH = 8f;
    protected Vector3 mBeginInputPosition;
    protected Vector3 mPrevInputPosition;
    protected string mBeginInputButton;
    private bool onControllerStartingFrame = false;
    public TouchPhase InputPhase;
    public Vector3 PressedScale = new Vector3(1.1f, 1.1f, 1.1f);

    /// <summary>
    /// Holds the time of the last accepted press; Update drops presses that come within 0.2 s of
    /// it.
    /// </summary>
    private float mTapTime = 0.0f;

    public Camera GUICamera;
    private GameObject mTouchObject;
	#region Field
    public EX2D_ScrollView scrollView;

    [SerializeField]
    BoxCollider collisionMaskHeader = null;
    [SerializeField]
    BoxCollider collisionMaskFooter = null;

    [SerializeField]
    exSpriteBorder backgroundBorder = null;
    [SerializeField]
    exSprite[] backgroundSprites = null;

    [SerializeField]
    GameObject buttonContainer = null;

    [SerializeField]
    PrefabLocator m_ScrollViewSorterLocator = null;

    /// <summary>
    /// True from a press on a recipe until the detail menu closes or the release counts as a drag.
    /// While it is true, new presses are ignored and only a release is handled.
    /// </summary>
    bool m_showDetail = false;

    RecipeModels m_CacheRecipes = null;
    #endregion

	#region MonoBehaviorlmpl
    void Awake()
    {
    }

    void Start()
    {
        // Presses are raycast through the camera on the object named "GUI", so this must be found
        // before the first press.
        GUICamera = GameObject.Find("GUI").camera;
        // Keeps the masks and background in step whenever the scroll view's transform changes.
        scrollView.ScrollViewTransformModified += new System.Action<EX2D_ScrollView>(ResizeViews);
    }

    void Update()
    {
        Vector3 inputPos;

        // Reset to Stationary every frame, so a detected phase lasts only the frame it happens in.
        InputPhase = TouchPhase.Stationary;

        // Touch takes priority over the mouse: while any finger is down, the first finger's phase
        // is used.
        if (Input.touchCount > 0)
        {
            inputPos = Input.GetTouch(0).position;
            if (onControllerStartingFrame)
            {
                InputPhase = TouchPhase.Began;
                mPrevInputPosition = inputPos;
            }
            else
            {
                InputPhase = Input.GetTouch(0).phase;
            }

            onControllerStartingFrame = false;
        }
        else
        {
            // Mouse down maps to Began and release maps to Ended. Moved is reported whenever the
            // button is held away from the press point, because mPrevInputPosition is only updated
            // on press.
            if (Input.GetMouseButtonDown(0))
            {
                InputPhase = TouchPhase.Began;
                mPrevInputPosition = Input.mousePosition;
            }

            if ((mPrevInputPosition != Input.mousePosition) && Input.GetMouseButton(0))
            {
                if (onControllerStartingFrame)
                {
                    InputPhase = TouchPhase.Began;
                    mPrevInputPosition = Input.mousePosition;
                    onControllerStartingFrame = false;
                }
                else
                {
                    InputPhase = TouchPhase.Moved;

                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                InputPhase = TouchPhase.Ended;
            }

            inputPos = Input.mousePosition;
        }

        if (InputPhase == TouchPhase.Began && !m_showDetail)
        {
            // Presses within 0.2 s of the last accepted one are dropped, so rapid repeat taps
            // start nothing.
            if (Time.time - mTapTime < 0.2f)
            {
                return;
            }

            // Kept to measure how far the pointer moved by the time of release.
            mBeginInputPosition = inputPos;
            mBeginInputButton = string.Empty;

            mTapTime = Time.time;
            var ray = GUICamera.ScreenPointToRay(inputPos);
            RaycastHit hit;
            if ( Physics.Raycast( ray, out hit ) )
            {
                mTouchObject = hit.collider.gameObject;
                // Only a collider named "RecipeModel" whose parent holds a ListItemRecipe starts a
                // detail press. It grows to DefaultScale times PressedScale (1.1 on each axis by
                // default) over 0.1 s.
                if(mTouchObject != null && mTouchObject.name == "RecipeModel")
                {
                    var listItemRecipe = mTouchObject.transform.parent.gameObject.GetComponent<ListItemRecipe>();

                    if (listItemRecipe != null)
                    {
                        m_showDetail = true;
                        var initScale = listItemRecipe.DefaultScale;

                        iTween.ScaleTo(mTouchObject,
                                        new Vector3(initScale.x * PressedScale.x,
                                                    initScale.y * PressedScale.y,
                                                    initScale.z * PressedScale.z),
                                        0.1f);
                    }
                }
            }
        }else if (InputPhase == TouchPhase.Ended && m_showDetail)
        {
            // On release after a recipe press, the item eases back to DefaultScale over 0.2 s. The
            // tap-or-drag decision runs in the tween's completion callback.
            if (mTouchObject != null)
            {
                var listItemRecipe = mTouchObject.transform.parent.gameObject.GetComponent<ListItemRecipe>();

                if (listItemRecipe != null)
                {
                    var defaultScale = listItemRecipe.DefaultScale;
                    iTween.ScaleTo(mTouchObject, iTween.Hash(
                        "x", defaultScale.x,
                        "y", defaultScale.y,
                        "z", defaultScale.z,
                        "time", 0.2f,
                        "oncomplete", (System.Action)(() =>
                        {
                            // inputPos is the position captured at release, so this is the
                            // distance from press to release.
                            var move =  mBeginInputPosition - inputPos;

                            var threshhold = 60f;

                            var resolutionSize = new Vector2();

                            //横の場合
                            if (Singleton<OrientationManager>.I.CurrentMode == OrientationManager.Orientation.LANDSCAPE)
                            {
                                resolutionSize.x = Screen.width;
                                resolutionSize.y = Screen.height;
                            }
                            else
                            {
                                resolutionSize.x = Screen.height;
                                resolutionSize.y = Screen.width;
                            }

                            // Compares the screen's long-to-short side ratio with 16:9. At
                            // 1920x1080 the ratio is 1 and the threshold stays 60 px; at 2400x1080
                            // the ratio is 1.25 and the threshold becomes 48 px.
                            var ratio = resolutionSize.x / resolutionSize.y / (16f / 9f);

                            // Below the threshold the release counts as a tap and opens the
                            // detail. m_showDetail then stays true until the menu's close callback
                            // clears it.
                            if (move.magnitude < (threshhold / ratio))
                            {
                                // なんか微妙に操作をした場合詳細を見る処理を走らせない
                                ShowDetail(listItemRecipe,
                                   (System.Action)(()=>
                                   {
                                       // none
                                   }));

                            }else
                            {
                                // A drag cancels the press so the next press is accepted.
                                m_showDetail = false;
                            }
                        })));
                }
            }
            // The completion callback already captured listItemRecipe, so the touched object can
            // be cleared at once.
            mTouchObject = null;
        }
    }
	#endregion
	#region Method
    /// <summary>
    /// Clears old items, starts the build coroutine, then sorts the items added so far, and all of
    /// them again once the coroutine has added the rest.
    /// </summary>
    public void LoadRecipe(RecipeModels items)
    {
        // Old items are cleared before the new list is cached and built.
        Helper.Clear(true /* clearPanel */, true /* temporaryPanel */);
        m_CacheRecipes = items;
        var l = m_CacheRecipes.recipes;
        // The coroutine is hosted on the GUIManager singleton, so its lifetime follows that object
        // rather than this component's active state.
        Singleton<GUIManager>.I.StartCoroutine(AddListItemsAndSort(items.recipes));

        // The coroutine runs synchronously up to its first yield, at index 7. This sort therefore
        // covers the first 8 items, or all of them when there are fewer than 8.
        if (ScrollViewSorter != null)
        {
            // The sorter is re-initialised against the helper's scroll view on every load.
            ScrollViewSorter.Init(Helper.ScrollView);
            ScrollViewSorter.SortByCurrentType();
        }

    }

    private IEnumerator AddListItemsAndSort(List<RecipeModel> itemsBase)
    {
        yield return Singleton<GUIManager>.I.StartCoroutine(AddListItems(itemsBase));

        if (ScrollViewSorter != null)
        {
            ScrollViewSorter.SortByCurrentType();
        }
    }

    public IEnumerator AddListItems(List<RecipeModel> itemsBase)
    {
        // Works on a copy, so changes to the caller's list during the yields do not affect the
        // loop.
        List<RecipeModel> items = new List<RecipeModel>(itemsBase);
        ResizeViews();
        Helper.UpdateClipper(true);

        int index = 0;
        for (; index < items.Count; )
        {
            RecipeModel recipe = items[index];
            // Each row is a fresh prefab. The base and piece models are loaded from
            // Prefabs/UI/Recipe/ by the recipe's model names and drawn on the GUIOverClip layer.
            GameObject listItem = Instantiate(Resources.Load("Prefabs/UI/ListItemRecipe")) as GameObject;
            listItem.name = "ListItemRecipe";
            listItem.transform.parent = gameObject.transform;

            ListItemRecipe listItemRecipe = listItem.GetComponent<ListItemRecipe>();
            listItemRecipe.Reset();
            listItemRecipe.transform.ClearLocal();

            //レシピ
            listItemRecipe.m_RecipeModel = Instantiate(Resources.Load("Prefabs/UI/Recipe/" + recipe.baseModel)) as GameObject;
            listItemRecipe.m_RecipeModel.transform.parent = listItemRecipe.RecipeLocator;
            listItemRecipe.m_RecipeModel.transform.ClearLocal();
            listItemRecipe.m_RecipeModel.SetLayer(LayerMaskDef.GUIOverClip);

            listItemRecipe.m_PieceModel = Instantiate(Resources.Load("Prefabs/UI/Recipe/" + recipe.pieceModel)) as GameObject;
            listItemRecipe.m_PieceModel.transform.parent = listItemRecipe.RecipeLocator;
            listItemRecipe.m_PieceModel.transform.ClearLocal();
            listItemRecipe.m_PieceModel.SetLayer(LayerMaskDef.GUIOverClip);

            // Must run after the piece model exists, because it reads and changes that model's
            // children.
            setPieceRenderer(recipe, listItemRecipe.m_PieceModel);

            Helper.AddItem(listItem, false);

            listItemRecipe.gameObject.SetActive(true);

            listItemRecipe.SetRecipeData(items[index]);

            // Items at index 0 to 6 are added in one frame. From index 7 on, the content size is
            // refreshed and one item is added per frame, so 20 recipes yield 13 times.
            if (index > 6)
            {
                Helper.UpdateScrollContentSize();
                Helper.ScrollView.ResetScrollPos();
                yield return null;
            }

            index++;
        }

        // Final size, start position and scroll reset, once every item exists.
        Helper.UpdateScrollContentSize();
        Helper.UpdateStartPosition();
        Helper.ScrollView.ResetScrollPos();

    }

    /// <summary>
    /// ピースのレンダラーを設定する
    /// </summary>
    /// <param name="recipeModel"></param>
    /// <param name="pieceModel"></param>
    private void setPieceRenderer(RecipeModel recipeModel, GameObject pieceModel)
    {
        // The texture arrives asynchronously, so it may be applied after the renderer settings
        // below.
        LoadImage(recipeModel.pieceTexture, pieceModel, "parts00_u");

        // グレースケール設定用のシェーダー取得
        Shader defaultShader = Shader.Find("Unlit/Texture");
        Shader grayShader = Resources.Load("Shaders/Mobile-UnlitGrayScaled") as Shader;

        // ピースのマテリアルのコピーを作成
        var withPileMaterial = new Material(pieceModel.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().sharedMaterial);

        // 完成していればデフォのシェーダー、完成していなければグレースケールシェーダー適用
        if (recipeModel.isCompleted)
        {
            withPileMaterial.shader = defaultShader;
        }
        else
        {
            withPileMaterial.shader = grayShader;
        }

        // ピースの表示切替設定
        for (var i = 0; i < pieceModel.transform.childCount; ++i)
        {
            // 所持時
            if (recipeModel.pieces[i].isHaving)
            {
                // Children match recipeModel.pieces by index, so pieces needs at least childCount
                // entries. Owned pieces are shown with the copied material, and others are hidden.
                pieceModel.transform.GetChild(i).gameObject.renderer.enabled = true;
                pieceModel.transform.GetChild(i).gameObject.renderer.sharedMaterial = withPileMaterial;
            }
            // 未所持時
            else
            {
                pieceModel.transform.GetChild(i).gameObject.renderer.enabled = false;

            }
        }
    }

    public void LoadImage(string textureName, GameObject pieceModel, string targetMaterial)
    {
        Singleton<HTTPRequest2>.I.LoadImage(textureName,
          (Texture2D image, string image_path) =>
          {
              // The callback can arrive after the list was cleared. A destroyed Unity object
              // compares equal to null, so the callback stops here.
              if(pieceModel == null)
              {
                  return;
              }
              for (int i = 0; i < pieceModel.transform.childCount; i++)
              {
                  // Only children whose names start with "p_" take the texture, and on each only
                  // the first material whose name starts with targetMaterial.
                  if (pieceModel.transform.GetChild(i).gameObject.name.StartsWith("p_"))
                  {
                      {
                          var max = pieceModel.transform.GetChild(i).gameObject.renderer.sharedMaterials.Length;
                          for (var j = 0; j < max; j++)
                          {
                              // Reading renderer.materials returns per-renderer instances, so the
                              // texture lands on this renderer only.
                              if (pieceModel.transform.GetChild(i).gameObject.renderer.materials[j].name.StartsWith(targetMaterial))
                              {
                                  pieceModel.transform.GetChild(i).gameObject.renderer.materials[j].mainTexture = image;
                                  break;
                              }
                          }
                      }
                  }
              }
          },
          (WWW www) =>
          {
              // A failed load is only logged, and the piece keeps whatever texture it had.
              Debug.Log("LoadImage() encountered error : " + www.error);
              // 画像が無かった/読み込めなかった場合の処理
          }
        );
    }

    public void Open(EX2D_GUIController controller, bool use_sort = false, bool use_condition = false, bool use_tab = false)
    {

        this.gameObject.SetActive(true);


        //最初に親にひも付ける
        if (scrollView != null)
        {
            // The scroll view is tied to the controller before the clipper update below.
            scrollView.Panel = controller;
        }

        if (Helper != null)
        {
            Helper.UpdateClipper(false);
        }
        //もし以前のデータが残っていて、もう一度ついてきてたらリロードをかける

        if (ScrollViewSorter != null)
        {
            // Items already present are re-sorted only when use_sort is true.
            if (use_sort)
            {
                ScrollViewSorter.SortByCurrentType();
            }
        }
    }

    public void Close(bool clear = true)
    {
        if (clear)
        {
            // Passing false keeps the items for the next Open.
            Helper.Clear(false /* clearPanel */, false /* temporaryPanel */);
        }
        this.gameObject.SetActive(false);
    }

    public bool IsScroll()
    {
        if (scrollView == null)
        {
            return false;
        }
        return scrollView.IsScrolling();
    }

    public void ShowDetail(ListItemRecipe listItemRecipe, System.Action oncomplete)
    {
        // ポップアップ画面の生成なので、
        Menu_RecipeDetail menu = GUIManager.GetMenu<Menu_RecipeDetail>(false);

        // レシピを渡す
        menu.init(listItemRecipe.recipe,
                  () =>
                  {
                      if (oncomplete != null)
                      {
                          oncomplete();
                      }

                      m_showDetail = false;
                  }, true);
    }

    public void SetOffset(Vector3 offset)
    {
        // Shifts every direct child by offset, then refreshes the clipper for the new positions.
        foreach (Transform child in transform)
        {
            child.localPosition += offset;
        }

        if (Helper != null)
        {
            Helper.UpdateClipper(false);
        }
    }

    /// <summary>
    /// スクロールビュー自体の領域を再計算する処理
    /// </summary>
    public void UpdateClipper()
    {
        Helper.UpdateClipper(true);
    }

    public void ResizeViews()
    {
        ResizeViews(scrollView);
    }

    /// <summary>リサイズ系の処理</summary>
    void ResizeViews(EX2D_ScrollView s)
    {
        Vector2 view = scrollView.ScrollViewSize;

        if (collisionMaskHeader != null)
        {
            var p = collisionMaskHeader.transform.localPosition;
            var size = collisionMaskHeader.size;
            // Places the mask just above the view's top edge. For a view 600 high at y 0 with a
            // mask 100 high, its center goes to 300 + 50 = 350; the footer mirrors this below.
            collisionMaskHeader.transform.localPosition = new Vector3(p.x, scrollView.transform.localPosition.y + view.y / 2 + size.y/2, p.z);
        }

        if (collisionMaskFooter != null)
        {
            var p = collisionMaskFooter.transform.localPosition;
            var size = collisionMaskFooter.size;
            collisionMaskFooter.transform.localPosition = new Vector3(p.x, scrollView.transform.localPosition.y - view.y / 2 - size.y / 2, p.z);
        }

        var w = scrollView.ScrollViewSize.x + BORDER_WIDTH * 2;
        var h = scrollView.ScrollViewSize.y + BORDER_WIDTH * 2;

        if (backgroundBorder != null)
        {
            backgroundBorder.width = w;
            backgroundBorder.height = h;
            backgroundBorder.Commit();

            var p = backgroundBorder.transform.localPosition;
            backgroundBorder.transform.localPosition = new Vector3(p.x, scrollView.transform.localPosition.y, p.z);
        }

        // backgroundSprites must be assigned, because unlike the other targets it is iterated
        // without a null check.
        foreach (exSprite s2 in backgroundSprites)
        {
            s2.width = w;
            s2.height = h;
            s2.Commit();
        }

        if (ScrollViewSorter != null)
        {
            ScrollViewSorter.UpdateSize(w);
        }

        if (buttonContainer != null)
        {
            // The buttons sit at the bottom edge of the bordered area, half its height below
            // center.
            buttonContainer.transform.localPosition = new Vector3(
                0,
                -h / 2,
                buttonContainer.transform.localPosition.z);
        }

        Helper.UpdateClipper(false);
    }

    public void AddAvailableFilterType(RECIPE_FILTER_TYPE filterType)
    {
        if (ScrollViewSorter != null)
        {
            ScrollViewSorter.AddAvailableFilterType(filterType);
        }
    }

    public void AddAvailableSortType(RECIPE_SORT_TYPE sortType)
    {
        if (ScrollViewSorter != null)
        {
            ScrollViewSorter.AddAvailableSortType(sortType);
        }
    }

    public void EnableButtonFilter(bool enable)
    {
        if (ScrollViewSorter != null)
        {
            ScrollViewSorter.showFilterButton = enable;
        }
    }

    public void EnableButtonSort(bool enable)
    {
        if (ScrollViewSorter != null)
        {
            ScrollViewSorter.showSortButton = enable;
        }
    }

    public void ResetSorter()
    {
        if (ScrollViewSorter != null)
        {
            ScrollViewSorter.ResetSorter();
        }
    }

    public void EnableSorter(bool filter, bool sort)
    {
        if (ScrollViewSorter != null)
        {
            ScrollViewSorter.EnableButton(filter, sort);
        }
    }
	#endregion
	#region Propety
    /// <summary>
    /// Reached through scrollView, so scrollView must be set before any Helper use.
    /// </summary>
    public EX2D_ScrollView_Helper Helper
    { get { return scrollView.Helper; } }

    /// <summary>
    /// Looked up through the locator on every access instead of being cached.
    /// </summary>
    RecipeScrollViewSorter ScrollViewSorter
    { get { return m_ScrollViewSorterLocator.GetInstance<RecipeScrollViewSorter>(); } }
    #endregion
}
