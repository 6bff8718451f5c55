/// <summary>
/// Scene panel names from NON 0 to OPENING_WITH_FADEIN 5.
/// </summary>
public enum SCENE_PANEL_NAME
{
    NON,
    QUEST,
    TALK,
    HOME,
    COOP,
    OPENING_WITH_FADEIN,
};
