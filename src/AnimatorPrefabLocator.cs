/*
 * After the located prefab is instantiated, assigns the serialized RuntimeAnimatorController to
 * the instance's Animator, and does nothing when the instance has no Animator.
 */
using UnityEngine;


/// <summary>
/// アニメーターのプレファブを取得するクラス
/// </summary>
public class AnimatorPrefabLocator : PrefabLocator {

	[SerializeField]
	private RuntimeAnimatorController runtimeAnimationController;


	/// <summary>
	/// インスタンスが作成されたら対象のランタイムアニメータを設定する
	/// </summary>
	protected override void OnInstanceCreated () {
		Animator animator = GetInstance<Animator >();
		if (animator == null) {
			return;
		}

		animator.runtimeAnimatorController = runtimeAnimationController;
	}


}
