/*
 * Describes one item as a serializable record and answers rule checks by comparing its id with
 * fixed item ids. Rarity and material are stored as ints and cast to their enums on request. The
 * asset bundle name is derived from the model path by stripping a trailing underscore-number
 * suffix. isAwakeItem and isUpperItem test the item's own id, while canAwake and canUpper test an
 * equipment rarity passed in.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

[Serializable]
public class ItemModel 
{
    public static readonly int AWAKE_ITEM_ID_AS = 401;
    public static readonly int AWAKE_ITEM_ID_SS = 402;
    public static readonly int TICKET_ITEM_ID = 900;
    public static readonly int UPPERLIMIT_ITEM_ID_MIN = 405;
    /// <summary>
    /// Upper-limit ids form an inclusive range, so 405 through 409 make five ids.
    /// </summary>
    public static readonly int UPPERLIMIT_ITEM_ID_MAX = 409;

    public int id;
    public string name;
    public int material;
    public int rarity;
    public int price;
    public int compoPrice;
    public int experience;
    public int skillExperience;
    public string model;
    public int modelVersion;
    public bool first;
    public string desc;
    public int egcn;
    public int upc;
    /// <summary>
    /// Read-only alias that returns egcn unchanged.
    /// </summary>
    public int equipmentGenderChangeNum { get { return egcn; } }
    /// <summary>
    /// Starts at 1 when nothing assigns it, which is what happens in
    /// RewardModel.ItemReward.ToItemModel.
    /// </summary>
    public int count = 1;

    public bool compoFlag = true;
    public bool sellFlag = true;
    public bool evolveFlag = true;

    public RARITY_TYPE GetRarity()
    {
        return (RARITY_TYPE)rarity;
    }

    public MATERIAL_TYPE GetMaterialType()
    {
        return (MATERIAL_TYPE)material;
    }

    public static int GetRarityIndex(RARITY_TYPE rarity)
    {
        // Integer division by 10 truncates, so an enum value of 25 gives index 2.
        return (int)rarity / 10;
    }

    public string GetMaterialAssetBundleName()
    {
        string fileName = System.IO.Path.GetFileNameWithoutExtension(model);
        // The greedy group backtracks to the last underscore followed by digits, so a file name
        // sword_a_03 yields sword_a.
        Match match = Regex.Match(fileName, @"(.*)_[0-9]+");
        // A failed match has length 0, while any success spans at least an underscore and one
        // digit.
        if (match.Length > 1)
        {
            return match.Groups[1].Value;
        }
        else
        {
            // With no numeric suffix the whole file name is returned after logging.
            Debug.LogError("not match: " + fileName);
            return fileName;
        }
    }

    /// <summary>
    /// 覚醒アイテム判定
    /// </summary>
    public bool isAwakeItem() { return ((id == AWAKE_ITEM_ID_AS) || (id == AWAKE_ITEM_ID_SS)); }

    /// <summary>
    /// 覚醒アイテム使用可能判定
    /// </summary>
    /// <param name="rarity">使用する装備のレア度</param>
    public bool canAwake(int rarity)
    {
        // AS and S equipment accept only the AS awake item, SS equipment only the SS one, and
        // every other rarity none.
        if ((rarity == (int)RARITY_TYPE.AS) || (rarity == (int)RARITY_TYPE.S))
        {
            return (id == AWAKE_ITEM_ID_AS);
        }
        else if (rarity == (int)RARITY_TYPE.SS)
        {
            return (id == AWAKE_ITEM_ID_SS);
        }
        return false;
    }

    /// <summary>
    /// チケットアイテム判定
    /// </summary>
    public bool isTicket()
    {
        return (id == TICKET_ITEM_ID);
    }

    /// <summary>
    /// レアリティ解放用アイテム
    /// </summary>
    public bool isUpperItem()
    {
        return (UPPERLIMIT_ITEM_ID_MIN <= id && id <= UPPERLIMIT_ITEM_ID_MAX);
    }

    /// <summary>
    /// レアリティ解放用アイテム使用可能判定
    /// </summary>
    public bool canUpper(int rarity)
    {
        // Only the rarity's number is compared with RARITY_TYPE.SS; the item's own id is not
        // checked.
        return (rarity >= (int)RARITY_TYPE.SS);
    }
}
