/*
 * Plays effects by id, using a loader that the subclass supplies. Each request first makes sure
 * the loader's paths are loaded, then maps the id to a path and hands it to the EffectPlayer
 * component on the same GameObject.
 */
using UnityEngine;

/// <summary>
/// エフェクトIDとエフェクトパスとの紐づけに基づくエフェクト再生の仕組みを提供します。
/// </summary>
/// <typeparam name="TEffectID">エフェクトIDの型。</typeparam>
public abstract class ID2PathEffectPlayerBase<TEffectID> : MonoBehaviour
{
    /// <summary>
    /// エフェクト読み込みの仕組み。
    /// </summary>
    protected abstract ID2PathEffectLoader<TEffectID> EffectLoader { get; }

    #region コンポーネント

    private EffectPlayer _basePlayer;

    public EffectPlayer BasePlayer
    {
        get
        {
            // The Unity bool check also catches a destroyed component, so the lookup is repeated
            // then. Otherwise it is cached.
            if (!_basePlayer)
            {
                this._basePlayer = this.GetComponent<EffectPlayer>();
            }

            return _basePlayer;
        }
    }

    #endregion

    /// <summary>
    /// 単発エフェクトを再生します。
    /// </summary>
    /// <param name="effectID">エフェクトID。</param>
    /// <param name="position">位置。</param>
    public virtual void PlayEffectOneShot(TEffectID effectID, Vector3 position)
    {
        // This does little work once loaded, because the loader only reloads while dirty.
        this.EffectLoader.EnsureEffectsLoaded();

        string effectPath = this.EffectLoader.GetEffectPath(effectID);
        this.BasePlayer.PlayEffectOneShot(effectPath, position);
    }

    /// <summary>
    /// ループするエフェクトを取得します。
    /// </summary>
    /// <param name="effectID">エフェクトID。</param>
    public virtual LoopedEffect GetLoopedEffect(TEffectID effectID)
    {
        this.EffectLoader.EnsureEffectsLoaded();

        // The lambda puts off the target lookup until the EffectPlayer calls it. The base version
        // returns null, and subclasses override GetChasingTarget to supply a Transform.
        System.Func<Transform> chasingTargetSource = () => GetChasingTarget(effectID);
        string effectPath = this.EffectLoader.GetEffectPath(effectID);

        return this.BasePlayer.GetLoopedEffect(effectPath, chasingTargetSource);
    }

	protected virtual Transform GetChasingTarget(TEffectID effectID)
	{
		return null;
	}
}
