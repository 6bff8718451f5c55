/*
 * Plays the ROAR effect once at the dragon's nose each time its animator enters a
 * FIRST_ROAR-tagged state. Update checks the tag every frame once the owning Dragon reports
 * HasInitialized. _effectPlayed works as a latch: it is set when the effect plays and cleared on
 * any frame with another tag, so the next FIRST_ROAR plays the effect again.
 */
using UnityEngine;


/// <summary>
/// ドラゴンの咆哮用エフェクトコントローラー
/// </summary>
public class DragonRoarEffectController : MonoBehaviour
{
	//=========================================================================
	//メンバ変数
	//=========================================================================
	//--------------------------------------------------------------------------
	//参照
	//--------------------------------------------------------------------------
	/// <summary>
	/// オーナー
	/// </summary>
	private Dragon _owner;


	//--------------------------------------------------------------------------
	//フラグ
	//--------------------------------------------------------------------------
	/// <summary>
	/// エフェクト発動済フラグ
	/// </summary>
	private bool _effectPlayed = false;


	//=========================================================================
	//メソッド
	//=========================================================================
	//--------------------------------------------------------------------------
	//アタッチ時
	//--------------------------------------------------------------------------
	/// <summary>
	/// Awake時
	/// </summary>
	private void Awake()
	{
		// Looked up once in Awake; Update reads it every frame.
		_owner = UnityUtils.GetComponent<Dragon>(this, true);
	}


	//--------------------------------------------------------------------------
	//セット後
	//--------------------------------------------------------------------------
	/// <summary>
	/// Update時
	/// </summary>
	private void Update()
	{
		// Nothing runs until the dragon is initialized, so its Animation and EffectPlayer are not
		// read before then.
		if (_owner.HasInitialized == true)
		{
			if (_owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("FIRST_ROAR"))
			{
				if (_effectPlayed == false)
				{
					_owner.EffectPlayer.PlayEffectOneShot("ROAR", _owner.Nose.position);
					_effectPlayed = true;
				}
			}
			else
			{
				// Resetting outside FIRST_ROAR re-arms the effect.
				_effectPlayed = false;
			}
		}
	}
}
