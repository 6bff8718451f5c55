using UnityEngine;
using System.Collections;
using System.Linq;

public class RankNumber : MonoBehaviour 
{
	[SerializeField]
	Texture2D[] textures;

	public void Set(Material[] digits, int num)
	{
		// Digits come least significant first: 120 gives 0, 2, 1, so digits[0] receives the ones
		// digit.
		int[] keta = IntStringUtil.ToDigitArray(num);

		for(int cnt = 0; cnt < keta.Length; cnt++)
		{
			digits[cnt].mainTexture = textures[keta[cnt]];
		}
	}
}

public class IntStringUtil
{
	public static int StringLength(int num)
	{
		return Digit(num).Count();
	}

	public static int[] ToDigitArray(int num)
	{
		return Digit(num).ToArray();
	}

	static System.Collections.Generic.IEnumerable<int> Digit(int num)
	{
		int prev = -1;
		int current = num;
		do
		{
			prev = current % 10;
			yield return prev;
			current /= 10;

		}while(current != 0);

	}
}
