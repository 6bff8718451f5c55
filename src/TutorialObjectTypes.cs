/// <summary>
/// Tutorial target ids in order: None 0, twelve buttons from 1 to 12, then Sprite_SkillCounter at
/// 13.
/// </summary>
public enum TutorialObjectTypes
{
	None,

	// ボタン類の指示に使用するグループ
	Button_SkillButton1,
	Button_SkillButton2,
    Button_ReserveButton1,
    Button_ReserveButton2,
	Button_AllSkillButton,
    Button_SlingSkillButton,
	Button_RetireButton,
	Button_CharaChangeOK,
	Button_DialogOK,
	Button_LibraClose,
	Button_ResultOK,
	Button_ShopClose,

	// フォント・スプライト・文字列のグループ
	Sprite_SkillCounter,
}
