/// <summary>
/// Declares OnCloseCallBackDelegate, a callback with no arguments or result.
/// </summary>
public delegate void OnCloseCallBackDelegate();
