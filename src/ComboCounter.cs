/*
 * Keeps one combo count per component and raises ComboCountChanged whenever the count is added to,
 * cleared or set. InheritComboCount moves another counter's whole count onto this one: the donor
 * is cleared, then each side fires its own inherit event naming the other counter and the amount
 * moved. Adding and inheriting also write the new total to the battle manager's MaxComboNum.
 */
using UnityEngine;
using System;
using System.Linq;

public class ComboCounter : MonoBehaviour
{
	private int _comboCount = 0;
	
	public event EventHandler ComboCountChanged;
	public event EventHandler<ComboCountInheritEventArgs> ComboCountInheritTo;
	public event EventHandler<ComboCountInheritEventArgs> ComboCountInheritFrom;
	
	public int ComboCount {
		get { return _comboCount; }
	}
	
	public void AddComboCount(int count = 1)
	{
		_comboCount += count;
		OnComboCountChanged(EventArgs.Empty);
		BattleManager.I.achievementParams.MaxComboNum = _comboCount;
	}
	
	public void ClearComboCount()
	{
		_comboCount = 0;
		OnComboCountChanged(EventArgs.Empty);
	}

	public void SetComboCount(int comboCount)
	{
		this._comboCount = comboCount;
		OnComboCountChanged(EventArgs.Empty);
	}

	public void InheritComboCount(ComboCounter otherCounter)
	{
		
		if (this == otherCounter) {
			Debug.LogError("A combo counter cannot inherit combo count from itself.");
			return;
		}
		// Nothing moves and no event fires when the donor's count is zero.
		if (otherCounter.ComboCount == 0)
		{
			return;
		}
		// For example, this counter at 4 taking 3 from another ends at 7, and the other ends at 0.
		// The receiver gets no ComboCountChanged here; only the donor's clear raises one.
		_comboCount = (ComboCount + otherCounter.ComboCount);
		BattleManager.I.achievementParams.MaxComboNum = _comboCount;
		// Read before the clear below, because the clear sets it to zero.
		int inherit = otherCounter.ComboCount;
		otherCounter.ClearComboCount();
		otherCounter.OnComboCountInheritTo(new ComboCountInheritEventArgs(this, inherit));
		OnComboCountInheritFrom(new ComboCountInheritEventArgs(otherCounter, inherit));
	}
	
	protected virtual void OnComboCountChanged(EventArgs e)
	{
		if (ComboCountChanged != null) {
			ComboCountChanged(this, e);
		}
	}
	
	protected virtual void OnComboCountInheritTo(ComboCountInheritEventArgs e)
	{
		if (ComboCountInheritTo != null) {
			ComboCountInheritTo(this, e);
		}
	}
	
	protected virtual void OnComboCountInheritFrom(ComboCountInheritEventArgs e)
	{
		if (ComboCountInheritFrom != null) {
			ComboCountInheritFrom(this, e);
		}
	}
}

public class ComboCountInheritEventArgs : EventArgs
{
	public ComboCountInheritEventArgs(ComboCounter otherCounter, int inheritCount)
	{
		OtherCounter = otherCounter;
		InheritCount = inheritCount;
	}
	
	public ComboCounter OtherCounter { get; private set; }
	public int InheritCount { get; private set; }
}
