/// <summary>
/// Empty subclass; all animation behaviour comes from CharacterAnimation.
/// </summary>
public class Logic_Dragon_Animation : CharacterAnimation
{
}
