using UnityEngine;

public enum RUBBER_STATE
{
    /// <summary>
    /// NONE is 0, so an unset rubber state means no input.
    /// </summary>
    NONE,
    PULL,    // プッシュした瞬間
    UPDATE,  // プッシュ中
    RELEASE, // リリースした瞬間
    CANCEL,  // キャンセルした瞬間
}
