/// <summary>
/// Which panel the UI scene shows on return from a battle, as the quest result's dispPanel says.
/// </summary>
public enum DISP_PANEL_TYPE
{
	NONE,
	QUEST_MENU,
	TALK_EVENT,
}
