using UnityEngine;

/// <summary>
/// The armoured Ballista. Its four sides carry their own armour HP (see Logic_BallistaMetal_Status);
/// a broken side shows its weak-point marker.
/// </summary>
public class BallistaMetal : Monster
{
	public WeakPointUI FrontUI;

	public WeakPointUI RightUI;

	public WeakPointUI LeftUI;

	public WeakPointUI BackUI;

	/// <summary>Places the marker at the given distance from the parent, at the angle around its up axis, and shows it.</summary>
	public void SetWeakPointUI(Transform parent, WeakPointUI ui, float distance, float angle)
	{
		if (ui == null)
		{
			return;
		}
		ui.transform.parent = parent;
		ui.transform.localPosition = Quaternion.AngleAxis(angle, Vector3.up) * Vector3.forward * distance;
		ui.gameObject.SetActive(true);
		ui.IsInit = true;
	}
}
