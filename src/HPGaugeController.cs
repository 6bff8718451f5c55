/*
 * Shows HP as a ring by tweening the X texture offset of ringMaterial, where 0.5 is full and 0 is
 * empty. Initialize stores max HP, colors the ring by player type, and animates only when current
 * HP differs from the stored value. SetHPRingTo cancels any running tween, then tweens from
 * currentRingSize to the target. OnComplete saves the reached size as the start point for the next
 * tween.
 */
using UnityEngine;

public class HPGaugeController : MonoBehaviour
{
  [SerializeField]
  private Material ringMaterial;

  [SerializeField]
  private exSprite ringSprite;

  [SerializeField]
  private exSprite ringBg;

  private float currentRingSize;
  private int currentHP;
  private int maxHP;

  void Awake()
  {
    // The offset starts at the full-ring value while currentRingSize starts at 0, so the first
    // tween begins from an empty ring.
    this.ringMaterial.mainTextureOffset = new Vector2(0.5f, 0.0f);
  }

  /// <summary>
  /// プレイヤーの種類によって表示を変える
  /// </summary>
  /// <param name="current">現在のHP</param>
  /// <param name="max">最大HP</param>
  /// <param name="type">プレイヤーの種類</param>
  public void Initialize(int current, int max, PLAYER_TYPE type)
  {
    this.maxHP = max;
    OnChangeRingColor(type);

    if (this.currentHP != current)
    {
      this.currentHP = current;
      SetHPRingTo(current);
    }
	}

    /// <summary>
    /// プレイヤーのHPをリングにセットする
    /// </summary>
    /// <param name="to">目標のHP</param>
    /// <param name="duration">増加時間を秒で指定する。</param>
	public void SetHPRingTo(int to, float duration = 0.3f)
	{
        // Cancelling snaps currentRingSize to the HP stored by the previous call before currentHP
        // is overwritten, so the new tween starts where the old one was heading.
        if ((bool)gameObject.GetComponent<iTween>())
        {
            OnCancel();
        }

        this.currentHP = to;

    iTween.ValueTo(gameObject, iTween.Hash(
            "from", currentRingSize, 
            "to", HpToRingSize(to, maxHP), 
            "time", duration,
            "onupdate", (System.Action<float>)((value) =>
            {
                ringMaterial.mainTextureOffset = new Vector2(value, 0);
            }),
            "oncomplete", "OnComplete",
            "easetype", iTween.EaseType.easeInOutQuart));
	}

  /// <summary>
  /// ゲージの色を更新する
  /// プレイヤーなら青、それ以外は赤
  /// </summary>
  public void OnChangeRingColor(PLAYER_TYPE type)
  {
    if (type == PLAYER_TYPE.PLAYER)
    {
      var blue = new Color(0f, 0.7f, 1f, 1);
      ringSprite.color = blue;
      ringBg.color = blue;
    }
    else
    {
      ringSprite.color = Color.red;
      ringBg.color = Color.red;
    }

    ringSprite.Commit();
    ringBg.Commit();
  }

    //アニメーション完了時にリングの大きさをセットする
  void OnComplete()
  {
      // This uses currentHP, which SetHPRingTo sets to the HP it was passed.
      currentRingSize = HpToRingSize(currentHP, maxHP);
  }


    //アニメーションがキャンセルされた時に呼ばれる
    //OnComplete()を呼び出すことで、キャンセル時でもリングの大きさが正しい値をとるようにする。
  void OnCancel()
  {
      //iTweenアニメーションを停止する
      iTween.Stop(this.gameObject);
      OnComplete();
  }
    
    /// <summary>
    /// Example: hp 30 with maxHP 60 gives 30 / 60 / 2 = 0.25. HP above max clamps to 0.5 and
    /// negative HP clamps to 0.
    /// </summary>
    private float HpToRingSize(int hp, int maxHp)
    {
        var hp1 = (float)hp;
        var max1 = (float)maxHP;
        var size = hp1 / max1 / 2;
        return Mathf.Clamp(size, 0.0f, 0.5f);
    }
}
