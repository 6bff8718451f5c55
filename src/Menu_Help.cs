//
//  ヘルプ画面
//
using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;
public class Menu_Help : EX2D_GUIController
{
    private const int MAX_PAGES = 4;
    public EX2D_ScrollView Scroll;          //ページ
    public GameObject[] PagingIndicators;   //ページングインジケータ
    public GameObject PrevPageButton;       //戻るボタン
    public GameObject NextPageButton;       //次へボタン
    private List<GameObject> mContentList = new List<GameObject>();

    /// <summary>
    /// Contents are loaded after the base open, on every open.
    /// </summary>
    public override void Open(string animationName)
    {
        base.Open(animationName);
        //ヘルプ画面の内容をロード
        LoadContents();
    }

    protected override void PlayOpenAnimation(string animationName)
    {
        base.PlayOpenAnimation(animationName);

        EX2D_GUITransition.ExecAnimation(this.gameObject, animationName);
    }

    protected override void PlayCloseAnimation(string animationName)
    {
        base.PlayCloseAnimation(animationName);

        EX2D_GUITransition.ExecAnimation(this.gameObject, animationName);
    }

    /**
     * 
     * ヘルプ画面の内容をロード
     * 　→それぞれの画像を1つ、スクロール上に配置する
     * 
     **/
    void LoadContents()
    {
        // Pages are loaded on the first open only; later opens reuse the pages already in the
        // page list.
        Scroll.ResetScrollPos();

        // Resource names run from Help/Help0 to Help/Help3, and each page sits 420 to the right of
        // the previous one: x = 0, 420, 840 and 1260.
        for (int i = mContentList.Count; i < MAX_PAGES; i++)
        {
            GameObject page = (GameObject)Instantiate(Resources.Load("Help/Help" + i.ToString()));
            page.transform.parent = Scroll.gameObject.transform;
            page.transform.localPosition = new Vector3(420 * i, 0, 0);   //座標を指定（420ピクセルごとに右にずらしている）
            mContentList.Add(page);

            Scroll.Add(page);  //ページを追加
        }

        // Assignment replaces the previous handler, so reopening does not stack callbacks.
        // PagingIndicators needs an entry for every page index the scroll reports.
        Scroll.CallBackPageScrolled = delegate (EX2D_ScrollView aScrollView, int aPageIndex)
        {
            //スクロール中
            foreach (var item in PagingIndicators)
            {
                item.GetComponent<ToggleImage>().SetIndex(0);
            }

            PagingIndicators[aPageIndex].GetComponent<ToggleImage>().SetIndex(1);
            UpdatePageButtonState(aPageIndex);
        };
        //0ページ目をページを表示
        Scroll.SetPageIndex(0);
    }

    /**
     * 
     * ボタンが押された時のイベント
     * 
     **/
    public override void OnButtonPressed(EX2D_Button iButton)
    {
        switch (iButton.name)
        {
            case "PageNext":
                //次へボタン
                Scroll.NextPage();
                break;

            case "PagePrev":
                //戻るボタン
                Scroll.PrevPage();
                break;

            // The close button goes through OnEscape, so it shares the same DownOut close.
            case "Close":
                //閉じるボタン
                OnEscape();
                break;
        }
    }

    /**
     * 
     * 戻る・次へボタン
     * 最初 or 最後のページで非表示
     * 
     **/
    void UpdatePageButtonState(int iPageIndex)
    {
        // Page 0 hides Prev, and the page at MaxPage - 1 hides Next; with a single page, both are
        // hidden.
        PrevPageButton.SetActiveRecursively(iPageIndex != 0);
        NextPageButton.SetActiveRecursively(iPageIndex != Scroll.MaxPage - 1);
    }

    public override void OnEscape()
    {
        base.OnEscape();

        Close("DownOut");
    }

    public override void OnClosed()
    {
        base.OnClosed();
    }
}
