/// <summary>
/// Callback that receives a protect flag as a bool and returns nothing.
/// </summary>
public delegate void MailDetailWindowProtectionModifiedDelegate (bool protect);
