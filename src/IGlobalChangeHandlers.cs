//プレイヤー変更時コール
public interface IGlobalPlayerChangeHandler
{
    /// <summary>
    /// Each interface here has one parameterless void callback, so no data comes from the caller.
    /// </summary>
    void OnGlobalPlayerChange();
}
//スリングスキルゲージ開始時コール
public interface IGlobalSlingSkillHandler
{
    void OnGlobalSlingSkillStart();
}
//ターン終了時コール
public interface IGlobalTurnEndHandler
{
    void OnGlobalTurnEnd();
}
//ターン開始時コール
public interface IGlobalTurnStartHandler
{
    void OnGlobalTurnStart();
}
