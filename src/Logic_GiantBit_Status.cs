/// <summary>
/// ¼ 閃体のビットステータスクラス
/// </summary>
public class Logic_GiantBit_Status : Logic_Monster_Status
{
    /// <summary>
    /// 所有者
    /// </summary>
    public GiantBit Owner { get { return (GiantBit)base.Owner; } }

    protected override void Die(bool die_by_savedata = false)
    {
        // Death handling is left entirely to the base class.
        base.Die(die_by_savedata);
    }
}
