/// <summary>
/// The green mini dragon's turn: the same flow as the blue one (charge or breath at even odds).
/// </summary>
public class MiniDragonGreenAI : MiniDragonBlueAI
{
}
