public enum JUDGE
{
    /// <summary>
    /// NONE is 0, so an unset JUDGE means neither phase end nor continue.
    /// </summary>
    NONE,
    //フェイズ終了
    PHASE_END,
    //フェイズ続行
    CONTINUE,
};
