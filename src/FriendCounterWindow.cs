/*
 * Shows a current/max friend count. The follow mode picks which icon is visible and one colour
 * shared by the number, the max and the slash; DONT_SHOW hides the whole window.
 */
using UnityEngine;

public class FriendCounterWindow : MonoBehaviour
{
	public enum MODE
	{
		DONT_SHOW,	// 非表示 0
		FOLLOWING,	// フォロー中 1
		FOLLOWER,	// フォロワー 2
		MUTUAL,		// 相互フォロー 3
	}

	[SerializeField]
	private exSprite iconFollower;

	[SerializeField]
	private exSprite iconFollowing;

	[SerializeField]
	private TextMesh textFriendCount;

	[SerializeField]
	private TextMesh textFriendCountMax;

	[SerializeField]
	private TextMesh textFriendSlash;

	[SerializeField]
	private Color colorFollowerCount = Color.blue;

	[SerializeField]
	private Color colorFollowingCount = Color.red;

	[SerializeField]
	private Color colorMutualCount = Color.white;

	public void SetFriendCount (int current, int max, MODE mode)
	{
		// The texts are written before the mode is checked, so even a hidden window holds the
		// latest numbers.
		textFriendCount.text = current.ToString ();
		textFriendCountMax.text = max.ToString ();

		Color mainColor;

		// FOLLOWING shows only the following icon in red by default, FOLLOWER shows only the
		// follower icon in blue, and MUTUAL shows neither icon in white. Any other value,
		// including DONT_SHOW, deactivates the object and returns before any colour is set.
		switch (mode)
		{
			case MODE.FOLLOWING:
				iconFollower.gameObject.SetActive (false);
				iconFollowing.gameObject.SetActive (true);
				mainColor = colorFollowingCount;
				break;

			case MODE.FOLLOWER:
				iconFollower.gameObject.SetActive (true);
				iconFollowing.gameObject.SetActive (false);
				mainColor = colorFollowerCount;
				break;

			case MODE.MUTUAL:
				iconFollower.gameObject.SetActive (false);
				iconFollowing.gameObject.SetActive (false);
				mainColor = colorMutualCount;
				break;

			default:
				gameObject.SetActive (false);
				return;
		}

		// Reactivates the object, because an earlier DONT_SHOW call may have hidden it.
		gameObject.SetActive (true);

		textFriendCount.color = mainColor;
		textFriendCountMax.color = mainColor;
		textFriendSlash.color = mainColor;
	}
}
