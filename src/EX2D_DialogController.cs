using UnityEngine;

public enum EX2D_DialogButtonType
{
    NONE = 0,
    YES,                    // Yes/No는 취소 버튼이 없는 것.
    NO,                     // 참고로 취소는 없앴습니다.
    OK,
}

public delegate void EX2D_DialogCallback(EX2D_DialogButtonType buttonType);
/// <summary>
/// Like the plain callback, but it also passes the chosen entry's name and its index.
/// </summary>
public delegate void EX2D_DialogSelectionCallback(EX2D_DialogButtonType buttonType, string selectionName, int index);
