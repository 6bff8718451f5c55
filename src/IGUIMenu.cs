/// <summary>
/// Menu contract whose open and close calls both take an animation name defaulting to "None".
/// </summary>
public interface IGUIMenu
{
    //メニューを開く時の処理
    void OpenPanel(string animation = "None", bool request_my = true);
    //メニューを閉じる時の処理
    void ClosePanel(string animation = "None");
}
