/*
 * Base for status effects: by default a dual skill can't cancel it, and clearing does nothing.
 */
using UnityEngine;

public class BadStatusBase : MonoBehaviour, IBadStatusHandler
{
    /// <summary>
    /// 解除可能なフラグ
    /// </summary>
    public virtual bool IsCancelableOnDualSkill {
        get {
            return false;
        }
    }
    /// <summary>
    /// 状態を初期化する
    /// </summary>
    public virtual void ClearStatus() {
    }
}
