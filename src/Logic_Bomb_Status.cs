/*
 * Status class whose Owner is narrowed to Bomb by an explicit cast; Die forwards straight to the
 * monster status with the same die_by_savedata flag, which defaults to false.
 */
using UnityEngine;


/// <summary>
/// Monster状態管理クラス
/// </summary>
public class Logic_Bomb_Status : Logic_Monster_Status
{

    /*        
            プロパティ
    */
    #region property
    /// <summary>
    /// オーナー
    /// </summary>
    public new Bomb Owner
    {
        get { return (Bomb)base.Owner; }
    }
    #endregion


    #region method

    protected override void Die(bool die_by_savedata = false)
    {

        base.Die(die_by_savedata);
    }

    #endregion

}
