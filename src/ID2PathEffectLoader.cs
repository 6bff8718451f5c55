using System.Collections.Generic;

/// <summary>
/// エフェクトIDとエフェクトパスとの紐づけに基づくエフェクト読み込みの仕組みを提供します。
/// </summary>
/// <typeparam name="TEffectID">エフェクトIDの型。</typeparam>
public class ID2PathEffectLoader<TEffectID> : EffectLoader
{
    /// <summary>
    /// エフェクトIDとエフェクトパスの辞書。
    /// </summary>
    private Dictionary<TEffectID, string> _effectPaths;

    /// <summary>
    /// エフェクトパス辞書を指定して初期化します。
    /// </summary>
    /// <param name="effectPaths">エフェクトパス辞書。</param>
    public ID2PathEffectLoader(Dictionary<TEffectID, string> effectPaths)
    {
        // The dictionary is kept by reference; its values are copied into the base path set only
        // here, so later additions to it are not loaded.
        _effectPaths = effectPaths;

		foreach (string component in _effectPaths.Values)
		{
			EffectPaths.Add(component);
		}

		// 辞書を指定した時点でエフェクトデータを読み込む必要があることに注意。
		this.MakeDirty();
    }

    /// <summary>
    /// エフェクトIDに対応するエフェクトパスを取得します。
    /// </summary>
    /// <param name="effectId">エフェクトID。</param>
    /// <returns>エフェクトパス。</returns>
    public string GetEffectPath(TEffectID effectId)
    {
        // Unknown ids yield the dictionary default, which is null for strings, and that path is
        // passed on to the player.
        return DictionaryUtils.GetValueOrDefault(_effectPaths, effectId);
    }
}
