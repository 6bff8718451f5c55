/*
 * Shows a dialog offered when stamina runs short: a scroll view lists one use-gem row followed by
 * rows for the given consumables, plus a cancel button. Row presses from the scroll view and the
 * cancel button go to private relay methods, which forward them to callbacks the caller supplies
 * through SetDelegates. Escape behaves like cancel. The caller should call SetConsumables before
 * LoadAPIData runs, because that method passes the stored list to the scroll view; Reset drops
 * every callback and scrolls the list back to its start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Menu_LackStaminaDialog : EX2D_GUIController
{
    [SerializeField]
    private PrefabLocator scrollViewLocator;
    [SerializeField]
    private EX2D_Button buttonCancel;
	
	/// <summary>
	/// Resolved through the locator on every access rather than cached in a field.
	/// </summary>
	private LackStaminaScrollView scrollView
	{
		get
		{
			return scrollViewLocator.GetInstance<LackStaminaScrollView>();
		}
	}
	
	void Awake()
	{
		// Wired once in Awake to the relay methods, not to the callbacks themselves, so callbacks
		// set or cleared later still take effect when a row is pressed.
		this.scrollView.SetDelegates(this.OnButtonUseGemPressed, this.OnButtonUseConsumablePressed);
		
		this.buttonCancel.SetOnPressedDelegate(this.OnButtonCancelPressed);
	}

    private Action onButtonUseGemPressed;
    private Action<ConsumableModel> onButtonUseConsumablePressed;
    private Action onButtonCancelPressed;

    private List<ConsumableModel> consumables;

    /// <summary>
    /// The parameter order (gem, cancel, consumable) differs from the field order, so callers must
    /// pass the cancel action second.
    /// </summary>
    public void SetDelegates(Action onButtonUseGemPressed, Action onButtonCancelPressed, Action<ConsumableModel> onButtonUseConsumablePressed)
    {
        this.onButtonUseGemPressed = onButtonUseGemPressed;
        this.onButtonUseConsumablePressed = onButtonUseConsumablePressed;
        this.onButtonCancelPressed = onButtonCancelPressed;
    }

    public void SetConsumables(List<ConsumableModel> consumables)
    {
        this.consumables = consumables;
    }

    public override void OnEscape()
    {
        if (onButtonCancelPressed != null)
        {
            onButtonCancelPressed();
        }
    }

    protected override void PlayOpenAnimation(string animationName)
    {
        base.PlayOpenAnimation(animationName);

        EX2D_GUITransition.ExecAnimation(gameObject, animationName);
    }

    protected override void PlayCloseAnimation(string animationName)
    {
        base.PlayCloseAnimation(animationName);

		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
    }
    
    /// <summary>
    /// After this, presses do nothing until SetDelegates is called again.
    /// </summary>
    public void Reset()
    {
		this.onButtonUseGemPressed = null;
        this.onButtonUseConsumablePressed = null;
        this.onButtonCancelPressed = null;
        
        this.scrollView.ResetPosition();
    }
	
	protected override void LoadAPIData()
	{
		this.scrollView.SetParentController(this);
		// Clearing first keeps a repeated load from duplicating rows.
		this.scrollView.ClearListItem();
		
		// Add item to list
		this.scrollView.AddListItemUseGem(false);
		this.scrollView.AddListItemUseConsumable(consumables, false);
	}
	
	public override void OnOpened()
	{
		base.OnOpened();
		
		this.scrollView.UpdateClipper();
	}
	
	protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
	{
		// The drag is handed to the scroll view before the base handler, so the list scrolls
		// whatever the base returns.
		this.scrollView.OnTouchMoved(inputPosition, deltaPosition);
		
		return base.OnTouchMoved(inputPosition, deltaPosition);
	}
	
	private void OnButtonUseGemPressed()
	{
        if (onButtonUseGemPressed != null)
        {
            onButtonUseGemPressed();
        }
	}
	
	private void OnButtonUseConsumablePressed(ConsumableModel consumable)
	{
        if (onButtonUseConsumablePressed != null)
        {
            onButtonUseConsumablePressed(consumable);
        }
	}

    private void OnButtonCancelPressed(EX2D_Button btn)
    {
        if (onButtonCancelPressed != null)
        {
            onButtonCancelPressed();
        }
    }
}
