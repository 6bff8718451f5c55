using UnityEngine;

public enum EX2D_ScrollView_ScrollType
{
	Bounce = 0,
	Paging,
    Bounce_Paging
}

public enum EX2D_ScrollView_Direction
{
	Horizontal = 0,
	Vertical
}

/// <summary>
/// It receives the scroll view that raised it, so one handler can serve several views.
/// </summary>
public delegate void EX2D_ScrollView_PageScrolled(EX2D_ScrollView aScrollView, int aPageIndex);
