/*
 * Switches between a skill button and a countdown while a player's skill is active.
 * SetActiveCounter stores the owner and cross-fades the two displays over 0.25 seconds. Update
 * then shows the remaining whole seconds each frame, turns the text red at three or less, and
 * fades back to the button once the owner's SkillTime reaches zero. Updates pause while an iTween
 * is running on the button.
 */
using UnityEngine;

public class SkillCounter : MonoBehaviour
{
	[SerializeField]
	TextMesh countText = null;
	[SerializeField]
	exSprite button = null;
	[SerializeField]
	exSprite counterBg = null;
	Player skillOwner = null;


	void Start()
	{
		// Starts with the button opaque and the counter fully transparent.
		button.color = Color.white;
		button.Commit();
		counterBg.color = Color.clear;
		counterBg.Commit();
		countText.color = Color.clear;
		countText.text = string.Empty;
	}

	void Update()
	{
		//アニメーション中は更新しない
		if ( button.gameObject.GetComponent<iTween>() )
		{
			return;
		}

		if ( skillOwner != null && skillOwner.Status.SkillTime > 0 )
		{
			UpdateCount();
		}
		else if ( skillOwner != null )
		{
			//SkillTimeが0になったら初期表示(Start時)のステートに戻す
			skillOwner = null;
			// Called without an owner, which clears it; Update then returns early until the fade
			// tween finishes.
			SetActiveCounter( false );
		}
	}
	/// <summary>
	/// スキルカウンターボタンの表示切替
	/// </summary>
	/// <param name="active">Active.</param>
	/// <param name="skillOwner">Player.</param>
	public void SetActiveCounter( bool active, Player skillOwner = null )
	{
		this.skillOwner = skillOwner;

		// Active fades the button from 1 to 0 and the counter from 0 to 1, and inactive reverses
		// both; the button's renderer is turned off once it has faded out.
		float from = ( active ) ? 1 : 0;
		float to = ( active ) ? 0 : 1; //表示か非表示
		//count用のGroupの処理
		iTween.ValueTo( button.gameObject, iTween.Hash(
            "from", from, "to", to, "time", 0.25f,
            "onupdate", (System.Action<float>)( ( value ) =>
			{
                button.color = new Color( 1, 1, 1, value );
                button.Commit();
            } ),
            "oncomplete", (System.Action)( () =>
			{
                // アニメ終了後、有効、無効を切り替え
                button.gameObject.renderer.enabled = !active;
            } )
              ) );
		//skill時間表示用のGroupの処理
		iTween.ValueTo( counterBg.gameObject, iTween.Hash(
            "from", to, "to", from, "time", 0.25f,
            "onupdate", (System.Action<float>)( ( value ) =>
			{
                countText.color = new Color( 1, 1, 1, value );
                counterBg.color = new Color( 1, 1, 1, value );
                counterBg.Commit();
            } ) ) );
	}

	/// <summary>
	/// Skillカウント更新
	/// </summary>
	void UpdateCount()
	{
		if ( skillOwner == null )
		{
			return;
		}

		// SkillTime is floored, so 3.7 shows 3" in red and 4.2 shows 4" in white.
		float skillTime = Mathf.Floor( skillOwner.Status.SkillTime + 0.0f );
		countText.text = Mathf.Max( skillTime, 0 ) + "\"";
		//SkillTime残り3秒以下なら文字色を[255 255 255]から[255 0 0]に変更
		if ( skillTime <= 3 )
		{
			countText.color = Color.red;
			return;
		}
		countText.color = Color.white;
	}
}
