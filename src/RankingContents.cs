/*
 * Fills one ranking row from a RankingElement: rank text, name, score with a "pt" suffix, and for
 * ranks 1 to 3 an icon prefab under RankIconLocator. The single rankIcon field tracks that icon,
 * so every path that changes the row releases or replaces it. ChangeFrameColor swaps the row's
 * background sprite when the row shows the player's own entry.
 */
using UnityEngine;

/////
//ランキング表示コンポーネント
public class RankingContents : MonoBehaviour {
    public exSpriteFont Rank;
    public exSpriteFont Name;
    public exSpriteFont Score;
    public Transform RankIconLocator;

    GameObject rankIcon = null;

    public void Set(RankingElement elem)
    {
        // A rank of 0 means there is nothing to show, so the row is cleared to empty text and
        // "0pt".
        if (elem.userRanking == 0)
        {
            Clean();
            return;
        }

        if(0< elem.userRanking &&
            elem.userRanking <= 3)
            CreateIcon(elem.userRanking);
        else
            ReleaseIcon();

        // The number is drawn only above rank 3, where no icon stands in for it; the text is still
        // set either way.
        Rank.enabled = elem.userRanking > 3;
        Rank.text = elem.userRanking.ToString();
        Name.text = elem.userName.ToString();
        Score.text = elem.userScore.ToString()+"pt";
    }

    void CreateIcon(int rank)
    {
        ReleaseIcon();

        // The prefab path is built from the rank, so rank 2 loads "Ranking/Rank2".
        var go = Instantiate(Resources.Load("Ranking/Rank"+ rank)) as GameObject;
        go.transform.parent = RankIconLocator.transform;
        go.transform.localPosition = Vector3.zero;
        rankIcon = go;
    }

    void ReleaseIcon()
    {
        if (rankIcon != null)
        {
            Destroy(rankIcon);
            rankIcon = null;
        }
    }

    public void Clean()
    {
        Rank.text = string.Empty;
        Name.text = string.Empty;
        Score.text = "0pt";
        ReleaseIcon();
    }
    public void SetOutOfRank(RankingElement elem)
    {
        Rank.text =GameString.GetString("RANKING_OUT_OF_RANK");
        Name.text = elem.userName.ToString();
        Score.text = elem.userScore + "pt";
        ReleaseIcon();
    }

    /// <summary>
    /// 表示しているデータが一般プレイヤーのものか、
    /// 自分自身のランクデータかによって、レンダリングで使用するテクスチャを変更する
    /// </summary>
    /// <param name="isMyRank"></param>
    public void ChangeFrameColor(bool isMyRank)
    {
        var spr = gameObject.GetComponent<exSprite>();
        if (spr != null)
        {
            var myRankIdx = spr.atlas.GetIndexByName("rankbg_your");
            var rankIdx = spr.atlas.GetIndexByName("rankbg");
            spr.SetSprite(spr.atlas, isMyRank ? myRankIdx : rankIdx, false);
            spr.Commit();
        }
    }
}
