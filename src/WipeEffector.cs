/*
 * Plays a wipe over a model by swapping its materials to a wipe shader and moving a border between
 * two points along the model's up axis. WipeStart stops any running wipe, measures the model's
 * height, spawns the wipe effect and swaps shaders. A coroutine then steps the threshold each
 * frame, pushes start, end and threshold through a MaterialPropertyBlock, and moves the effect to
 * the border. When the threshold passes its limit, or OnStop is called, OnCompleteWipe removes the
 * effect, restores the recorded shaders and calls the stored callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class WipeEffector : MonoBehaviour
{
	bool initialized = false;

	// シェーダー.
	[SerializeField] Shader	wipeShader;

	// エフェクト.
	[SerializeField] GameObject wipeEffect;
	/// <summary>
	/// The same path is used to preload the effect here and to create it in SetActiveWipeEffect.
	/// </summary>
	string effect_path = "Effects/wipe_eff";

	[SerializeField] bool reverse = true;
	[SerializeField] float wipeSpeed = 0.64f;

	// 変更前のシェーダーを記憶しておく.
	Dictionary<Material, Shader> prevShader = new Dictionary<Material, Shader>();

	// アニメーション系.
	private Animator[] modelAnimators;
	private ParticleSystem[] modelParticles;

	// レンダラー
	private SkinnedMeshRenderer[]	modelMeshRenderers;
	private Renderer[]	modelRenderers;

	// バウンド情報.
	float startOffset;
	float endOffset;

	// 境界情報.
	float threadshold = 0.0f;

	// 終了コールバック.
	Action onComplete;

	public void Initialize()
	{
		// Children are gathered only once, so renderers or animators added later are not part of
		// any wipe.
		if(!initialized)
		{
			// シェーダーの探索.
			wipeShader = Shader.Find("WipeShader");

			// ボーン制御されているモデルのレンダラーを取得しておく.
			modelMeshRenderers = this.GetComponentsInChildren<SkinnedMeshRenderer>();

			// パーティクルなどのレンダラーを取得しておく.
			modelRenderers = this.GetComponentsInChildren<Renderer>();

			// アニメ関係を記憶しておいて.
			modelAnimators = this.GetComponentsInChildren<Animator>();
			modelParticles = this.GetComponentsInChildren<ParticleSystem>();

			// エフェクトの読み込みを行っておく.
			LoadWipeEffect();

			initialized = true;
		}
	}

	// ワイプ用エフェクトのロード.
	void LoadWipeEffect()
	{
		// ロードを始めておく.
		EffectManager.I.LoadEffect (effect_path);

		// まだ使わないので非アクティブ化しておく.
		SetActiveWipeEffect (false);
	}


	// シェーダーを上書きをする.
	void ReplaceShader( bool isWipe )
	{
		// スキンメッシュの変更.
		foreach (SkinnedMeshRenderer renderer in modelMeshRenderers) {

			// Only the first shader seen for a material is recorded, so a material met again after
			// it already holds wipeShader does not record wipeShader as its original.
			foreach (Material material in renderer.materials) {

				// ワイプを始まる場合は置き換えする.
				if (isWipe) {

					// キーに含まれていない場合だけ格納する.
					if (!prevShader.ContainsKey (material)) {
						prevShader.Add (material, material.shader);
					}

					// シェーダーを変更してやる.
					material.shader = wipeShader;

				} else { // ワイプを終わらせる場合は置き換えを戻す.
	
					// 変更前を
					Shader defaultShader = new Shader();
					// Materials that were never recorded are left as they are.
					if (prevShader.TryGetValue (material, out defaultShader))
					{
						// 元に戻す.
						material.shader = defaultShader;
					}
				}
			}
		}

		// パーティクルなどの変更.
		foreach (Renderer renderer in modelRenderers) {

			// パーティクル系なら.
			if( renderer.gameObject.GetComponent<ParticleSystem>() != null ) continue;


			// modelRenderers also contains the skinned renderers handled above; only renderers on
			// ParticleSystem objects are skipped.
			foreach (Material material in renderer.materials) {

				// ワイプを始まる場合は置き換えする.
				if (isWipe) {

					// キーに含まれていない場合だけ格納する.
					if (!prevShader.ContainsKey (material)) {
						prevShader.Add (material, material.shader);
					}

					// シェーダーを変更してやる.
					material.shader = wipeShader;

				} else { // ワイプを終わらせる場合は置き換えを戻す.
	
					// 変更前を
					Shader defaultShader = new Shader();
					if (prevShader.TryGetValue (material, out defaultShader))
					{
						// 元に戻す.
						material.shader = defaultShader;
					}
				}
			}
		}		
	}

	// ワイプを開始する.
	public void WipeStart(bool isShow, Action onComplete = null)
	{
		if (!initialized) {
			Initialize ();
		}

		// The earlier callback is cleared first, so the stop below does not run it again.
		this.onComplete = null;

		// 念のために止めてから.
		OnStop ();

		// Stored after the stop above, so the new callback runs only when this wipe completes.
		this.onComplete = onComplete;

		// 境界情報を作る.
		SetMeshBounds ();

		// エフェクトの有効化.
		SetActiveWipeEffect (true);

		// シェーダー置き換え.
		ReplaceShader(true);

		// チェック用の関数と.
		Func<float, bool> checkFunc;
		Func<float> updateFunc;

		// Showing runs the threshold from 1 down past 0, and hiding runs it from 0 up past 1. Each
		// frame moves it by wipeSpeed times fixedDeltaTime, e.g. 0.64 × 0.02 = 0.0128, so a full
		// wipe takes 79 frames.
		if (isShow) {
			threadshold = 1.0f;
			checkFunc = ((val)=>{return val > 0.0f;});
			updateFunc = (()=>{return - wipeSpeed * Time.fixedDeltaTime;});
		} else {
			threadshold = 0.0f;
			checkFunc = ((val)=>{return val < 1.0f;});
			updateFunc = (()=>{return wipeSpeed * Time.fixedDeltaTime;});
		}

		// コルーチンで回す.
		StartCoroutine (WipeRoutine (checkFunc, updateFunc));
	}

	// シェーダーのパラメータを設定する.
	void SetShaderParam()
	{
		// シェーダーパラメーターの設定.
		MaterialPropertyBlock pb = new MaterialPropertyBlock ();
		// A new block is set on each call, replacing any earlier block on every gathered renderer.
		pb.AddVector ("_StartPos", StartPoint);
		pb.AddVector ("_EndPos", EndPoint);
		pb.AddFloat ("_Threadshold", threadshold);

		// パラメータを更新してやる
		UpdatePropertyBlocks (pb);
	}

	// プロパティブロック関係を更新してやる.
	void UpdatePropertyBlocks(MaterialPropertyBlock pb)
	{
		if (modelMeshRenderers != null) {
			foreach (Renderer renderer in modelMeshRenderers) {
				renderer.SetPropertyBlock (pb);
			}
		}

		if (modelRenderers != null) {
			foreach (Renderer renderer in modelRenderers) {
				renderer.SetPropertyBlock (pb);
			}
		}
	}

	// アニメーションとパーティクルの状況を設定する.
	void SetActiveModelDynamics(bool active)
	{
		if (modelAnimators != null) {
			foreach (Animator animator in modelAnimators) {
				if (active) {
					animator.StopPlayback ();
				} else {
					animator.StartPlayback ();
				}
			}
		}

		if (modelParticles != null) {
			foreach (ParticleSystem particle in modelParticles) {
				if (active) {
					particle.Play ();
				} else {
					particle.Stop ();
					particle.Clear ();
				}
			}
		}
	}

	/// ワイプ用のエフェクトの切り替え.
	void SetActiveWipeEffect(bool active)
	{
		if (active && wipeEffect == null) {

			// エフェクトの発生.
			wipeEffect = EffectManager.I.CreateEffect(effect_path).gameObject;

		} else if (!active && wipeEffect != null) {

			// エフェクトの消滅.
			EffectManager.I.DestroyEffect(wipeEffect.GetComponent<EffectBase>());

			// エフェクトの参照を消しておく.
			wipeEffect = null;
		}
	}

	/// モデル情報からバウンド内の要素を探してやる.
	void SetMeshBounds()
	{
		// Offsets are distances along transform.up from the pivot. E.g. a top of 2.5 with pivot y
		// 0.5 gives 2.0, placed at the end when reverse is set and at the start otherwise.
		if (reverse) {
			// バウンド内の最高値を探し.
			endOffset = GetHighestHeight () - this.transform.position.y;
			startOffset = 0.0f;
		} else {
			startOffset = GetHighestHeight () - this.transform.position.y;
			endOffset = 0.0f;
		}
	}

	// 一番高い位置を取得.
	float GetHighestHeight()
	{
		// Starts at 0, so when every bound lies below world y 0 the result is 0.
		float heightMax = 0.0f;

		// スキンメッシュからチェック.
		if (modelMeshRenderers != null) {
			foreach (SkinnedMeshRenderer renderer in modelMeshRenderers) {
				if (heightMax < renderer.bounds.max.y) {
					heightMax = renderer.bounds.max.y;
				}
			}
		}

		// パーティクルなどと合わせて判定する必要がある.
		if (modelRenderers != null) {
			foreach (Renderer renderer in modelRenderers) {
				if (heightMax < renderer.bounds.max.y) {
					heightMax = renderer.bounds.max.y;
				}
			}
		}

		return heightMax;
	}

	// 開始位置.
	Vector3 StartPoint { get{ return this.transform.position + this.transform.up * startOffset; } }

	// 終了位置.
	Vector3 EndPoint { get{ return this.transform.position + this.transform.up * endOffset; } }

	// 境界位置.
	Vector3 BorderPoint { get{ return (EndPoint - StartPoint) * threadshold + StartPoint; } }

	// ワイプ更新用のコルーチン
	IEnumerator WipeRoutine(Func<float, bool> checkFunc, Func<float> updateFunc)
	{
		// 終了判定を行う.
		while(checkFunc(threadshold)) {

			// 更新.
			threadshold += updateFunc();

			// エフェクトが生きていたら更新する.
			if (wipeEffect != null)
			{
				// Threshold 0 puts the border at StartPoint and 1 puts it at EndPoint. The last
				// step can overshoot, e.g. 0.0016 - 0.0128 = -0.0112, and that value is still
				// applied before the loop ends.
				wipeEffect.transform.position = BorderPoint;
			}

			// シェーダーのパラメータを更新しておく.
			SetShaderParam();				

			yield return null;
		}

		// 終了
		OnCompleteWipe();

		yield break;
	}

	// ワイプ終了.
	void OnCompleteWipe()
	{
		// ワイプが終わった後に更新やてやる.
		SetActiveWipeEffect(false);

		// 置き換えていたシェーダーを戻す.
		ReplaceShader (false);

		// 落ちている分を戻してやる.
		if (reverse) {
			// The moved offset goes into the final property block written just below.
			endOffset = 100.0f;
		} else {
			startOffset = 100.0f;
		}

		// シェーダーのパラメータを更新しておく.
		SetShaderParam();

		// Runs when a wipe finishes and also whenever OnStop is called, even when no wipe is
		// running.
		if(onComplete != null) {
			onComplete();
		}
	}

	/// <summary>
	/// Stopping all coroutines on this component ends the wipe at once, but still restores shaders
	/// and fires the current callback.
	/// </summary>
	public void OnStop()
	{
		// 止めておく.
		StopAllCoroutines ();

		// 最後の処理を実行する.
		OnCompleteWipe ();
	}
}
