using UnityEngine;

public class AllSlingUI : MonoBehaviour
{
	public AllSlingUpperUI UpperUI;
	public AllSlingLowerUI LowerUI;
	public AllSlingLogo Logo;
	public OrientationSwitch BackgroundSwitch;
	
	private static AllSlingUI _instance;
	
	public static AllSlingUI I {
		get {
			// Unity's bool test also treats a destroyed instance as missing, so it is looked up
			// again.
			if (!_instance) {
				_instance = UnityUtils.GetComponent<AllSlingUI>(UnityUtils.FindGameObject("GUI/AllSlingUI", true), true);
			}
			return _instance;
		}
	}
}
