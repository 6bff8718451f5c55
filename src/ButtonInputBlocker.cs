/*
 * Blocks input around a pressed button until the button is used. Start places collider objects on
 * the GUI layer. OnButtonPressed runs OnForward once and removes the component, and OnDestroy then
 * destroys the colliders it made.
 */
using System;
using UnityEngine;

// ボタン押下時一時的にボタンの入力を封じ、ゲームを再開するタイミングで破棄するスクリプト
public class ButtonInputBlocker : MonoBehaviour
{
	private GameObject simpleBlocker;
	private GameObject[] blockers = new GameObject[4];
	private float colliderSize = 2000f;
	public Action OnForward;

	void Start()
	{
		SetBlocker();
	}

	private void SetBlocker()
	{
		// Objects with an exSprite get four colliders framing their own BoxCollider, which must
		// exist, so the button itself stays reachable; other objects get one large collider.
		if ((bool)GetComponent<exSprite>())
		{
			SetSplitBlockers();
		}
		else
		{
			SetSimpleBlocker();	
		}
	}

	private void SetSimpleBlocker()
	{
		if (simpleBlocker == null)
		{
			simpleBlocker = new GameObject("InputBlocker");
			simpleBlocker.transform.parent = transform;
			simpleBlocker.transform.localPosition = new Vector3(0f, 0f, 2f);
			simpleBlocker.AddComponent<BoxCollider>();
			simpleBlocker.layer = (int)LayerMaskDef.GUI;
			simpleBlocker.GetComponent<BoxCollider>().size = new Vector3(colliderSize, colliderSize, 1f);
		}
	}
	
	private void SetSplitBlockers()
	{
		Vector3 boxSize = GetComponent<BoxCollider>().bounds.size;
		// Checks only the first slot, since all four slots are filled together.
		if (blockers[0] == null)
		{
			for (int i = 0; i < 4; i++)
			{
				var blocker = new GameObject("SplitInputBlocker" + i.ToString());
				blocker.transform.parent = transform;
				blocker.transform.localPosition = Vector3.zero;
				blocker.AddComponent<BoxCollider>();
				blocker.layer = (int)LayerMaskDef.GUI;
				blocker.GetComponent<BoxCollider>().size = new Vector3(colliderSize, colliderSize, 1f);
				BoxCollider boxCollider = blocker.GetComponent<BoxCollider>();
				switch (i)
				{
					case 0:
						// Offsetting by half the button plus half the blocker makes the edges
						// meet: with a 100-unit-tall button, the top blocker's center sits at y
						// 1050 and covers y 50 to 2050.
						boxCollider.center = boxCollider.center.AddY(boxSize.y/2 + colliderSize/2);
						break;
					case 1:
						boxCollider.center = boxCollider.center.AddY(-(boxSize.y/2 + colliderSize/2));
						break;
					case 2:
						boxCollider.center = boxCollider.center.AddX(boxSize.x/2 + colliderSize/2);
						break;
					case 3:
						boxCollider.center = boxCollider.center.AddX(-(boxSize.x/2 + colliderSize/2));
						break;
				}
				// ボタンとの距離
				boxCollider.center = boxCollider.center.AddZ(-500f);

				blockers[i] = blocker;
			}	
		}

	}

	public void OnButtonPressed()
	{
		if (OnForward != null)
		{
			OnForward();
			OnForward = null;
		}
		// Destroys only this component, which triggers OnDestroy to remove the blockers.
		Destroy(this);
	}

	void OnDestroy()
	{
		// 各ボタンのcolliderが重なっている可能性があるので
		// 全用意したblockerを破壊する
		foreach (var blocker in blockers)
		{
			Destroy(blocker);
		}
		if (simpleBlocker != null)
		{
			Destroy(simpleBlocker);	
		}
	}
}
