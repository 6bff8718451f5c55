/// <summary>
/// Callback that receives a ring item index as an int.
/// </summary>
public delegate void RingItemChanged(int index);
