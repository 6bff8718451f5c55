/*
 * Shows a number by enabling the renderer set whose index equals the number's digit count and
 * disabling every other set.
 */
using UnityEngine;
using System.Linq;

public class RankNumberGroup : MonoBehaviour 
{
	[System.Serializable]
	class RendererSet
	{
		[SerializeField]
		public Renderer[] rendereres;

		public void Activate(bool active)
		{
			foreach(var r in rendereres)
			{
				r.gameObject.SetActive(active);
				r.enabled = active;
			}
		}
	}
	[SerializeField]
	RendererSet[] keta;

	[SerializeField]
	RankNumber rankNumber;

	public void SetNumber(int number)
	{
		int ketaNum = IntStringUtil.StringLength(number);
		
		for(int cnt = 0; cnt < keta.Length; cnt++)
		{
			// For example, 42 has two digits, so keta[2] is shown and its first two materials get
			// 2 and then 4; keta[0] is never chosen.
			if(cnt == ketaNum)
			{
				keta[cnt].Activate(true);
				rankNumber.Set(keta[cnt].rendereres.Select(x=>x.material).ToArray(), number);
			}
			else
			{
				keta[cnt].Activate(false);
			}
		}
	}

	public void Hide(bool hide)
	{
		// Deactivates every renderer set.
		foreach(var r in keta)
		{
			r.Activate(false);
		}
	}
}
