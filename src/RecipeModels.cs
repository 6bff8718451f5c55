/*
 * Defines a recipe collection, the recipe itself and its pieces. A recipe counts the pieces the
 * user holds once and caches the total, maps its category number to RECIEPE_CATEGORY, and reports
 * whether it rewards equipment by checking for a non-null equipment record.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// レシピのコレクション
/// Webアクセス時に JSON から直接取得する場所以外では、基底クラスコンストラクタの呼び出しのためにコンストラクタを追加する必要あり
/// </summary>
[Serializable]
public class RecipeModels : BaseModel<RecipeModels>
{
    public List<RecipeModel> recipes;

	public RecipeModels() {}
    /// <summary>
    /// Stores the given list as is; null is accepted.
    /// </summary>
    public RecipeModels(List<RecipeModel> recipes)
    {
        this.recipes = recipes;
    }
}

/// <summary>
/// レシピ
/// </summary>
[Serializable]
public class RecipeModel
{
    public int id;
    public string name;
    public bool isCompleted;
    public int category;
    public List<RecipePieceModel> pieces;
    public EquipmentModel equipment;	// 報酬の装備。なければ null
    public string baseModel;
    public string pieceModel;
    public string pieceTexture;
    public string pieceSideTexture = "re_stone00";
    public string hint;
    public string compDialogMsg;
    public string recipeInfo;

    /// <summary>
    /// -1 marks the count as not yet computed.
    /// </summary>
    private int m_PieceCompCount = -1;

    public int PieceCompCount
    {
        get
        {
            // Example: three pieces with two held give 2 on the first read, and later reads return
            // that cached 2 even if pieces or isHaving change; a null pieces list throws.
            if (-1 == m_PieceCompCount)
            {
                m_PieceCompCount = 0;
                for (int i = 0; i < pieces.Count; i++)
                {
                    if (pieces[i].isHaving)
                    {
                        m_PieceCompCount++;
                    }
                }
            }
            return m_PieceCompCount;
        }
    }

    public RECIEPE_CATEGORY Category
    {
        get { return (RECIEPE_CATEGORY)category; }
    }

    /// <summary>
    /// レシピの報酬が紋章かどうか
    /// </summary>
    public bool isEquipmentReward
    {
        get
        {
            if (null != equipment)
            {
                return true;
            }
            return false;
        }
    }
}

/// <summary>
/// レシピのひとかけら
/// </summary>
[Serializable]
public class RecipePieceModel
{
    public int id;
    public int no;
    public string hint;
    public bool isHaving;
    public string thumbnail = "re_thumbnail";
}
