/*
 * Shows an integer as digit textures on a set of materials, with IntStringUtil splitting the
 * number into decimal digits.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class RankNumber : MonoBehaviour 
{
	[SerializeField]
	Texture2D[] textures;

	public void Set(Material[] digits, int number)
	{
		int[] keta = IntStringUtil.ToDigitArray(number);

		for(int cnt = 0; cnt < keta.Length; cnt++)
		{
			// digits[0] gets the ones digit, and textures is indexed by digit value, so it needs
			// an entry for each of 0 to 9.
			digits[cnt].mainTexture = textures[keta[cnt]];
		}
	}
}

public class IntStringUtil
{
	public static int StringLength(int number)
	{
		return Digit(number).Count();
	}

	public static int[] ToDigitArray(int number)
	{
		return Digit(number).ToArray();
	}

	static System.Collections.Generic.IEnumerable<int> Digit(int number)
	{
		// Yields digits from least significant first, so 305 gives 5, 0, 3, and the do-while makes
		// 0 yield a single 0.
		int prev = -1;
		int current = number;
		do
		{
			prev = current % 10;
			yield return prev;
			current /= 10;

		}while(current != 0);

	}
}
