/// <summary>
/// Exposes first and second JumpAttackThrowable values, both read-only.
/// </summary>
public interface IJumpAttacker
{
    JumpAttackThrowable FirstJumpAttack { get; }
    JumpAttackThrowable SecondJumpAttack { get; }
}
