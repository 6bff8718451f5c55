/// <summary>
/// Chat callback with no arguments and no return value.
/// </summary>
public delegate void SCENE_CHAT_CALLBACK ();
