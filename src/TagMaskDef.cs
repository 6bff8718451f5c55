/// <summary>
/// Tag names numbered in order from Untagged 0 to TreasureBox 19.
/// </summary>
public enum TagMaskDef
{
	Untagged,
	Respawn,
	Finish,
	EditorOnly,
	MainCamera,
	Player,
	GameController,
	Enemy,
	Shell,
	SwitchView,
	explosion,
	missile,
	shield,
	ground,
	breath,
	Particle,
	Wall,
	Map,
	FieldCorner,
	TreasureBox
}
