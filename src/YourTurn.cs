/*
 * Battle UI that shows the "your turn" banner and the limit-turn and added-turn counters. Init
 * instantiates an optional animation prefab under animLocator when no Animation is assigned. Show
 * plays the start clip and slides the banner from Right to Center; 1.65 s after it arrives, the
 * end clip plays, and Update hides the banner and the skill-OK label once that clip stops. Each
 * counter method sets the number and slides in; on reaching Center it slides out, emits the turn
 * effect, plays a sound and calls onCenter.
 */
using System;

using UnityEngine;

/// <summary>
/// Your Turn UI.
/// </summary>
public class YourTurn : MonoBehaviour
{
	[SerializeField]	private exSprite	skillOkLabel;	//?アニメ用 YourTurnAnimation が使えなくなるので別途追加2014.8.21
    [SerializeField]    private ToggleTransformTweener  yourTurnTween;
    [SerializeField]    private Animation               yourTurnAnimation;
    [SerializeField]    private Transform                 animLocator;

    [SerializeField]    private ToggleTransformTweener  limitTurnTween;
    [SerializeField]    private ToggleTransformTweener  addTurnTween;
    [SerializeField]    private PrefabLocator           yourLimitTurnLocator;
    [SerializeField]    private PrefabLocator           addLimitTurnLocator;

    /// <summary>
    /// Set when the end clip starts; Update clears it after hiding, so the hide happens once per
    /// Show.
    /// </summary>
    private bool            isYourTurnEnding = false;
    private UnityEngine.Object prefabInstance;

    private YourLimitTurn yourLimitTurn
    {
        get { return yourLimitTurnLocator.GetInstance<YourLimitTurn>(); }
    }
    private AddLimitTurn addLimitTurn
    {
        get { return addLimitTurnLocator.GetInstance<AddLimitTurn>(); }
    }

    private string TweenSuffix {
        get {
            // Co-op play and limit-turn quests both use the Coop-suffixed positions; for example,
            // Show then tweens "RightCoop" to "CenterCoop".
            if (Singleton<DataTransferManager>.I.CoopMode || Singleton<BattleManager>.I.BattleData.QuestType == QuestType.LimitTurn) {
                return "Coop";            
            }
            return string.Empty;
        }
    }

    #region Property
    public UnityEngine.Object PrefabInstance { get; set; }
    #endregion

    #region Coroutine
    void Update()
    {
        // Polling isPlaying detects when the end clip finishes; the null check covers the case
        // where Init found no Animation.
        if (isYourTurnEnding && yourTurnAnimation != null && yourTurnAnimation.isPlaying == false)
        {
            yourTurnAnimation.gameObject.SetActive(false);
			skillOkLabel.gameObject.SetActive(false);
            isYourTurnEnding = false;
        }
    }
    #endregion

    #region Function

    /// <summary>
    /// Init this instance.
    /// </summary>
    public void Init(UnityEngine.Object animPrefab)
    {
        yourTurnTween.Init();

        this.PrefabInstance = animPrefab;
        // Instantiates only when no Animation is assigned, so repeated Init calls do not create
        // duplicates.
        if (this.yourTurnAnimation == null && (animPrefab != null))
        {
            var obj = UnityEngine.Object.Instantiate( this.PrefabInstance ) as GameObject;

            obj.transform.parent = this.animLocator; obj.transform.ClearLocal();
            obj.SetLayer( this.animLocator.gameObject.layer );

            // If the prefab has no Animation, yourTurnAnimation stays null, and Show then only
            // toggles the skill-OK label.
            if( obj.animation != null)
            {
                this.yourTurnAnimation = obj.animation;
            }
        }
    }

    /// <summary>
    /// Show YourTurn.
    /// </summary>
    public void Show(bool skillOk)  //OKボタンありフラグ？
    {
        string tweenSuffix = TweenSuffix;	//Tween名 末尾にCoop or 空文字

		//?アニメ用 YourTurnAnimation が使えなくなるので別途追加2014.8.21
		skillOkLabel.gameObject.SetActive(skillOk);

        if( this.yourTurnAnimation != null)
        {
            this.yourTurnAnimation.gameObject.SetActive(true);
            this.yourTurnAnimation.Play("start");

            yourTurnTween.Set("Right" + tweenSuffix);
            yourTurnTween.PlayTween("Center" + tweenSuffix, delegate(GameObject obj)
            {
                // Invoke calls the method by its name as a string, so renaming
                // EndShowYourTurnAnimation breaks this call without a compile error.
                this.Invoke("EndShowYourTurnAnimation", 1.65f);
            });
        }
    }

    void EndShowYourTurnAnimation()
    {
        this.isYourTurnEnding = true;
        if( this.yourTurnAnimation != null)
        {
            this.yourTurnAnimation.Play("end");
        }
    }

    /// <summary>
    /// ターン数を表示する
    /// </summary>
    /// <param name="turnCnt"></param>
    /// <param name="onCenter"></param>
    public void ShowLimitTurn(int turnCnt, Action onCenter)
    {
        // もう制限ターンが終わっていたら何もしない
        if( Singleton<BattleManager>.I.LimitType == 1 &&
            Singleton<BattleManager>.I.LimitTurn <= Singleton<BattleManager>.I.CurrentTurnNo )
        {
            // With LimitType 1 and, for example, LimitTurn 10, turn 10 or later shows nothing and
            // onCenter is never called, so callers must not depend on it.
            return;
        }

        var s = turnCnt.ToString();
        if (turnCnt <= 1)
        {
            s = "<color=orange>" + turnCnt.ToString() + "</color>";
        }
        
        yourLimitTurn.SetText(turnCnt.ToString());

        var tweenSuffix = TweenSuffix;
        limitTurnTween.Set("Right" + tweenSuffix);
        // The outward Left tween starts inside the arrival callback, so the counter leaves Center
        // straight away, and onCenter fires at that same moment.
        limitTurnTween.PlayTween("Center" + tweenSuffix, delegate(GameObject obj)
        {
            limitTurnTween.PlayTween("Left" + tweenSuffix, null);
            StartCoroutine(yourLimitTurn.EmitTurn());
            Sounds.I.PlayBattleSE(Sounds.I.BattleSE.ShowTurn);
            if (onCenter != null) onCenter();
        });


    }


    /// <summary>
    /// 増加ターン数を表示する
    /// </summary>
    /// <param name="turnCnt"></param>
    /// <param name="onCenter"></param>
    public void ShowAddLimitTurn(int turnCnt, Action onCenter)
    {
        var s = turnCnt.ToString();
        if (turnCnt <= 1)
        {
            s = "<color=orange>" + turnCnt.ToString() + "</color>";
        }

        addLimitTurn.SetText(turnCnt.ToString());

        var tweenSuffix = TweenSuffix;
        // Enters from the left and leaves to the right, the reverse of the limit-turn counter,
        // using its own LeftAdd and RightAdd positions.
        addTurnTween.Set("LeftAdd" + tweenSuffix);
        addTurnTween.PlayTween("Center" + tweenSuffix, delegate(GameObject obj)
        {
            addTurnTween.PlayTween("RightAdd" + tweenSuffix, null);
            StartCoroutine(addLimitTurn.EmitTurn());
            Sounds.I.PlayBattleSE(Sounds.I.BattleSE.AddTurn);
            if (onCenter != null) onCenter();
        });
    }

    #endregion
}
