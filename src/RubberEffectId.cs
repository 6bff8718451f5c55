/// <summary>
/// Rubber effect ids: IdleEffect 0 and AttackWaitingDust 1.
/// </summary>
public enum RubberEffectID
{
	IdleEffect = 0,
	AttackWaitingDust = 1,
}
