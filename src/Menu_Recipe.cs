/*
 * Shows the recipe list. Awake builds a scroll view from a prefab under this menu with a shared
 * layout parameter. LoadAPIData requests the recipe list, stores it in the local cache, prefetches
 * two textures per recipe and counts the connection and its success. Once loading ends,
 * OnLoadedData moves the title, hides the face panel, sets up the footer, then fills and opens the
 * scroll view. A failed load or escape moves to the equipment menu, reversing those title and face
 * changes, while touches, opening and orientation changes are passed on to the scroll view.
 */
using UnityEngine;

public class Menu_Recipe : EX2D_GUIController
{
    #region member
    
    public EX2D_ScrollView ScrollView;

    /// <summary>
    /// Set only by a successful API response and handed to the scroll view in OnLoadedData.
    /// </summary>
    private RecipeModels m_Recipes;

    private Recipe_ScrollView m_ScrollViewInstance;

    [SerializeField]
    private GameObject m_ScrollViewPrefab;
    [SerializeField]
    private GameObject m_RecipeScrollView_Prefab;

    /// <summary>
    /// Static, so every instance shares this one parameter object, which is passed to the scroll
    /// helper in Awake.
    /// </summary>
    public static EX2D_ScrollView_Parameter RecipeItem_DefaultParam = new EX2D_ScrollView_Parameter(145, 180, 60, 66, 20, 80, 80, -1, -40, 0);

    #endregion

    private void Awake()
    {
        // Built in Awake because OnOpened, OnOrientationChanged and OnTouchMoved use it without a
        // null check.
        m_ScrollViewInstance = CreateRecipeScrollView(transform, RecipeItem_DefaultParam);
    }

    private void ReqTexture(string textureName)
    {
        // Skips images already cached. There is no success callback, and the error callback only
        // logs.
        if (Singleton<HTTPRequest2>.I.isImageCache(textureName)) return;
        Singleton<HTTPRequest2>.I.LoadImage(textureName, null, delegate (WWW www) {
            Debug.Log("LoadImage() encountered error : " + www.error);
        });
    }

    protected override void LoadAPIData()
    {
        // Counted before the request is sent. Success adds to m_LoadSuccessCount, and an error
        // response goes to LoadingErrorOccured instead.
        m_ConnectCount++;
        Singleton<HTTPRequest2>.I.RequestAPI<RecipeModels>("/recipe/list",delegate(RecipeModels items) {
            if (!items.IsError())
            {
                m_Recipes = items;
                Singleton<LocalCacheManager>.I.Recipes.Update(m_Recipes);
                // Example: 3 recipes give up to 6 image requests, fewer where images are already
                // cached.
                for (int i = 0; i < m_Recipes.recipes.Count; i++)
                {
                    ReqTexture(m_Recipes.recipes[i].pieceTexture);
                    ReqTexture(m_Recipes.recipes[i].pieceSideTexture);
                }
                m_LoadSuccessCount++;
            }else
            {
                LoadingErrorOccured(items);
            }
        });
    }

    protected override bool OnLoadDataFailed()
    {
        // Passing true starts the background transition from 1.0f instead of 0.0f.
        GoEquipment(true);
        return true;
    }

    protected override void OnLoadedData()
    {
        GUIManager.GetMenu<Menu_Face>().Close("None");
        GUIManager.GetMenu<Menu_Title>().SetPositionUpper();
        // The footer's back action calls OnEscape, and its home action calls ShowHome(null).
        GUIManager.OpenFooter(this, OnEscape, () => ShowHome(null));
        GUIManager.SetFooterKey("Recipe");

        if (m_ScrollViewInstance != null)
        {

            m_ScrollViewInstance.LoadRecipe(m_Recipes);
            m_ScrollViewInstance.Open(this, true,true,true);
        }
    }
  
    private Recipe_ScrollView CreateRecipeScrollView(Transform parent, EX2D_ScrollView_Parameter param)
    {

        GameObject ScrollViewObject = Instantiate(m_RecipeScrollView_Prefab) as GameObject;

        if (ScrollViewObject != null)
        {
            Recipe_ScrollView scrollview = ScrollViewObject.GetComponent<Recipe_ScrollView>();

            Transform t = ScrollViewObject.transform;
            // Reparented first so that ClearLocal and SetZ work in this menu's local space.
            t.parent = parent;
            t.ClearLocal();
            t.SetZ(-1);


            scrollview.SetOffset(Vector3.zero);
            scrollview.Helper.SetParam(param);
            return scrollview;
        }
        return null;
    }

    public override void Close(string animationName)
    {
        if (m_ScrollViewInstance != null)
        {
            m_ScrollViewInstance.Close(true);
        }
        _ClosePanel();
    }

    public override void OnEscape()
    {
        GoEquipment();
    }
    

   
    public override void OnOpened()
    {
        base.OnOpened();
        // Resized before UpdateClipper so the clipper uses the new view sizes.
        m_ScrollViewInstance.ResizeViews();
        m_ScrollViewInstance.UpdateClipper();
    }
    public override void OnOrientationChanged(OrientationManager.Orientation orientation)
    {
        m_ScrollViewInstance.ResizeViews();
        base.OnOrientationChanged(orientation);
    }


    protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
    {
        m_ScrollViewInstance.Helper.ScrollView.Scroll(inputPosition, deltaPosition);
        // Returning true marks the move as handled after it is passed to the scroll view.
        return true;
    }
    
    private void GoEquipment(bool startFromBlack = false)
    {
        // The completion callback puts the title back lower and reopens the face panel, undoing
        // what OnLoadedData changed.
        Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Equipment>(), startFromBlack?1.0f:0.0f, () =>
        {
            GUIManager.GetMenu<Menu_Title>().SetPositionLower();
            GUIManager.GetMenu<Menu_Face>().OpenPanel("None");
        }, null, "bg_party", false, true);
    }
}
