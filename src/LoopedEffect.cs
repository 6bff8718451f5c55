using System;

/// <summary>
/// ループエフェクトを表すクラスです。
/// </summary>
public class LoopedEffect
{
    /// <summary>
    /// このエフェクトを持っているエフェクトプレイヤー。
    /// </summary>
    private EffectPlayer _effectPlayer;

    /// <summary>
    /// このエフェクトのパス。
    /// </summary>
    private string _effectPath;

    /// <summary>
    /// 生成されたエフェクトプレハブのインスタンス。
    /// </summary>
    private EffectBase _effectInstance;

    #region イベント

    /// <summary>
    /// エフェクトの実行状態が変化した際に発生するイベント。
    /// </summary>
    public event EventHandler RunningChanged;

    #endregion

    #region プロパティ

    /// <summary>
    /// このエフェクトを持っているエフェクトプレイヤーを取得します。
    /// </summary>
    public EffectPlayer EffectPlayer
    {
        get
        {
            return _effectPlayer;
        }
    }

    /// <summary>
    /// このエフェクトのパスを取得します。
    /// </summary>
    public string EffectPath
    {
        get
        {
            return _effectPath;
        }
    }

    /// <summary>
    /// 生成されたエフェクトプレハブのインスタンスを取得します。
    /// </summary>
    public EffectBase EffectInstance
    {
        get
        {
            return _effectInstance;
        }
    }

    /// <summary>
    /// エフェクトが実行中かどうかを取得します。
    /// </summary>
    public bool IsRunning
    {
        // Running state is tied only to holding an instance; there is no separate flag to keep in
        // sync.
        get
        {
            return _effectInstance != null;
        }
    }

    #endregion

    /// <summary>
    /// ループエフェクトを初期化します。
    /// </summary>
    /// <param name="effectPlayer">エフェクトプレイヤー。</param>
    /// <param name="effectPath">エフェクトのパス。</param>
    public LoopedEffect(EffectPlayer effectPlayer, string effectPath)
    {
        this._effectPlayer = effectPlayer;
        this._effectPath = effectPath;
        this._effectInstance = null;
    }

    /// <summary>
    /// エフェクトを開始します。
    /// </summary>
    public bool Begin()
    {
        // Begin and End are idempotent: a second Begin while running, or End while stopped,
        // returns false and raises no event.
        if (IsRunning)
        {
            return false;
        }

        // Plays with false as the second argument, so the instance stays until End stops it.
        _effectInstance = _effectPlayer.PlayEffect(_effectPath, false);
        OnRunningChanged(EventArgs.Empty);

        return true;
    }

    /// <summary>
    /// エフェクトを終了します。
    /// </summary>
    public bool End()
    {
        if (!IsRunning)
        {
            return false;
        }

        _effectPlayer.StopEffect(_effectInstance);
        // Cleared before the event is raised so handlers see IsRunning as false.
        _effectInstance = null;
        OnRunningChanged(EventArgs.Empty);

        return true;
    }

    /// <summary>
    /// RunningChanged イベントを発生させます。
    /// </summary>
    /// <param name="e">イベント データを格納している EventArgs。</param>
    protected virtual void OnRunningChanged(EventArgs e)
    {
        // Copy-free null check; handlers are invoked synchronously on the caller's thread.
        if (RunningChanged != null)
        {
            RunningChanged(this, e);
        }
    }
}
