/// <summary>
/// Gives the fire wolf weaker ice resistance at each level: each level hook resets resistances to
/// their defaults, then adds that level's negative ice offset.
/// </summary>
public class FireWolfDestructor : WolfDestructor {
	[UnityEngine.SerializeField] private int levelOneResistOffset = -25;
	[UnityEngine.SerializeField] private int levelTwoResistOffset = -50;
	[UnityEngine.SerializeField] private int levelThreeResistOffset = -75;

	protected override void SetLevelOneResist() {
		AddIceResist(levelOneResistOffset);
	}

	protected override void SetLevelTwoResist() {
		AddIceResist(levelTwoResistOffset);
	}

	protected override void SetLevelThreeResist() {
		AddIceResist(levelThreeResistOffset);
	}

	/// <summary>
	/// Resetting first keeps the offsets from stacking, so level three yields -75, not -150.
	/// </summary>
	private void AddIceResist(int value) {			
		Owner.ResistChanger.RestoreToDefaultResist();
		Owner.ResistChanger.AddResist(AttackAttributes.Ice, value);
	}
}
