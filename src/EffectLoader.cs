/// <summary>
/// エフェクトを読み込む仕組みを提供します。
/// </summary>
public class EffectLoader 
{
	/// <summary>
	/// Being a set, this loads each path only once per pass even if it is added twice.
	/// </summary>
	private System.Collections.Generic.HashSet<string> _effectPaths = new System.Collections.Generic.HashSet<string>();
	
	/// <summary>
	/// Starts dirty, so the first EnsureEffectsLoaded loads everything.
	/// </summary>
	private bool _dirty = true;

    #region プロパティ

    /// <summary>
    /// ダーティフラグ。
    /// </summary>
    public bool IsDirty
    {
        get
        {
            return _dirty;
        }
    }

    /// <summary>
    /// 読み込んでおくべきエフェクト名を格納したコレクションを取得します。
    /// </summary>
    public System.Collections.Generic.HashSet<string> EffectPaths
    {
        get
        {
            return _effectPaths;
        }
    }

    #endregion

    /// <summary>
    /// ダーティフラグを立てます。
    /// </summary>
    public void MakeDirty()
    {
        _dirty = true;
    }

    /// <summary>
    /// 必要なエフェクトが読み込まれていることを保障します。
    /// </summary>
    public void EnsureEffectsLoaded()
    {
        // Paths added to EffectPaths do not set the flag by themselves, so callers must call
        // MakeDirty for them to be loaded.
        if (_dirty)
        {
            foreach (string comp in _effectPaths)
            {
                Singleton<EffectManager>.I.LoadEffect(comp, 1);
            }
            
            // Cleared only after every path has been requested, so later calls do nothing until
            // MakeDirty is called.
            _dirty = false;
        }
    }
}
