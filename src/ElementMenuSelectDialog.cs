/*
 * Drives a slide-in menu of list, evolve and equip buttons over a tinted background. Awake
 * initializes every tweener, wires the close button to Close and resets everything to the hidden
 * state. Open and Close play the button tweens and the background color tween, and switch the
 * background collider, the close button and the mask on or off together. IsActive reads the open
 * state back from that collider. SetPressedDelegate installs the caller's handlers for the three
 * menu buttons, and for the close button only when one is given.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElementMenuSelectDialog : MonoBehaviour
{
    [SerializeField]
    private EX2D_Button m_ButtonList;
    [SerializeField]
    private EX2D_Button m_ButtonEvolve;
    [SerializeField]
    private EX2D_Button m_ButtonEquip;
    [SerializeField]
    private EX2D_Button m_ButtonClose;
    [SerializeField]
    private List<ToggleTransformTweener> m_ButtonTweenerList = new List<ToggleTransformTweener>();
    [SerializeField]
    private ToggleColorTweener m_BgColorTweener;
    [SerializeField]
    private GameObject m_BgMask;

    /// <summary> 初期化 </summary>
    void Awake()
    {
        m_ButtonTweenerList.ForEach( (ToggleTransformTweener t ) =>
        {
            t.Init();
        } );
        m_BgColorTweener.Init();
        m_ButtonClose.SetOnPressedDelegate( ( EX2D_Button btn ) =>
        {
            Close();
        } );
        // This runs after every Init call, so the tweeners are set, not animated, into their
        // hidden states before first use.
        ResetObjects();
    }

    /// <summary> リセットする </summary>
    public void ResetObjects()
    {
        m_ButtonTweenerList.ForEach( (ToggleTransformTweener t ) =>
        {
            t.Set( "Right" );
        } );
        m_BgColorTweener.Set( "Initial" );
        // The background collider doubles as the open flag that IsActive reads, so it must stay in
        // step with Open, Close and this reset.
        m_BgColorTweener.collider.enabled = false;
        m_ButtonClose.gameObject.SetActive( false ); // レイキャストするボタンが重なっていると
        m_BgMask.SetActive( false );                 // 何故かレイキャストの検知範囲がめちゃくちゃになる
    }

    /// <summary> 開く </summary>
    public void Open()
    {
        m_ButtonTweenerList.ForEach( (ToggleTransformTweener t ) =>
        {
            t.PlayTween( "Show", null );
        } );
        m_BgColorTweener.PlayTween( "Show", null );
        m_BgColorTweener.collider.enabled = true;
        m_ButtonClose.gameObject.SetActive( true );
        m_BgMask.SetActive( true );
    }

    /// <summary> 閉じる </summary>
    public void Close()
    {
        m_ButtonTweenerList.ForEach( (ToggleTransformTweener t ) =>
        {
            t.PlayTween( "Right", null );
        } );
        m_BgColorTweener.PlayTween( "Initial", null );
        m_BgColorTweener.collider.enabled = false;
        m_ButtonClose.gameObject.SetActive( false );
        m_BgMask.SetActive( false );
    }

    /// <summary> 押下時のデリゲート設定 </summary>
    public void SetPressedDelegate( OnButtonPressedDelegate onPressList, OnButtonPressedDelegate onPressEvolve, OnButtonPressedDelegate onPressEquip, OnButtonPressedDelegate onPressClose = null )
    {
        // The three menu handlers are passed through as given, with no null check.
        m_ButtonList.SetOnPressedDelegate( onPressList );
        m_ButtonEvolve.SetOnPressedDelegate( onPressEvolve );
        m_ButtonEquip.SetOnPressedDelegate( onPressEquip );
        // onPressClose が指定されていたらその通りのデリゲートを指定。
        // null ならば基底の追加デリゲートなのでアニメーション再生させるデリゲートが呼ばれることになる
        if ( onPressClose != null )
        {
            m_ButtonClose.SetOnPressedDelegate( onPressClose );
        }
    }

    public bool IsActive
    {
        get
        {
            // True from Open until the next Close or ResetObjects.
            return ( m_BgColorTweener.collider.enabled );
        }
    }
}
