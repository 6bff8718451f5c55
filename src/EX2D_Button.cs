/*
 * Touch button behaviour that forwards press, long-press and touch events to the nearest ancestor
 * holding an EX2D_GUIController and plays a click or cancel sound. Start walks up the hierarchy to
 * bind that controller, and the CallBackClass setter adds its three handlers, first removing the
 * old controller's handlers. The event entry points check ButtonEnable, a tutorial gate and an
 * optional ButtonInputBlocker before invoking the stored delegates. Other members cache child
 * sprites and texts for grayscale and alpha changes, toggle the collider, and compute the touch
 * rectangle from the BoxCollider.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EX2D_Button : MonoBehaviour
{
	private GameObject m_CallBackClass;

	public bool EnableSound = true;

	public bool UseClickSound = true;

	public EX2D_Button.SOUND_TYPE m_SoundType;

	public int id;

	/// <summary>
	/// Local position captured in Start and restored on enable when resetTransfromOnEnable is set.
	/// </summary>
	private Vector3 mStartPosition = Vector3.zero;

	public Vector3 mMovedPosition = Vector3.zero;

	public UnityEngine.Object PayloadObject;

	public Vector3 PressedScale = new Vector3(1.05f, 1.05f, 1f);

	public Vector3 DefaultScale = Vector3.one;

	public bool ButtonEnable = true;

	public bool LongTapDetect;

	public bool resetTransfromOnEnable = true;

	public string AliasName;

	/// <summary>
	/// Set at the end of Start; the first OnEnable runs before Start, so it must not reset the
	/// transform to a position that has not been captured yet.
	/// </summary>
	private bool __init;

	/// <summary>
	/// Child components filled lazily by CacheUIParts and never refreshed, so children added later
	/// are not affected.
	/// </summary>
	private List<exSprite> buttons;

	private List<exSpriteFont> fonts;

	private List<TextMesh> textMeshes;

	private List<TextMeshHelper> textMesheHelpers;

	private OnButtonPressedDelegate OnPressedMethodDelegate;

	private OnButtonTouchedDelegate OnTouchedDelegate;

	private OnButtonLongPressedDelegate OnLongPressMethodDelegate;

	public GameObject CallBackClass
	{
		get
		{
			return this.m_CallBackClass;
		}
		set
		{
			// An object without a controller is still assigned after the error log; ResetCallBack
			// then binds nothing for it, because SetCallBacks ignores a null controller.
			if (value != null && value.GetComponent<EX2D_GUIController>() == null)
			{
				Debug.LogError("[" + value.name + "] does not contain EX2D_GUIController");
			}
			this.ResetCallBack(this.m_CallBackClass, value);
			this.m_CallBackClass = value;
		}
	}

	/// <summary>
	/// Grayscales the cached sprites and all current borders but leaves text alpha unchanged,
	/// unlike SetGrayScale.
	/// </summary>
	public void SetActiveGrayScale(bool active)
	{
		this.CacheUIParts();
		using (List<exSprite>.Enumerator enumerator = this.buttons.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				exSprite sprite = enumerator.Current;
				sprite.SetActiveGrayScale(active);
			}
		}
		using (List<exSpriteBorder>.Enumerator borderEnumerator = TransformExtension.GetAllComponents<exSpriteBorder>(base.transform).GetEnumerator())
		{
			while (borderEnumerator.MoveNext())
			{
				exSpriteBorder border = borderEnumerator.Current;
				border.SetActiveGrayScale(active);
			}
		}
	}

	private void OnDrawGizmos()
	{
	}

	/// <summary>
	/// Checks ancestors only, starting at the parent, and binds the nearest one that has a
	/// controller; if none has one, CallBackClass stays unset.
	/// </summary>
	private void findParentAndBind(Transform transform)
	{
		if (transform.parent == null)
		{
			return;
		}
		if (transform.parent.GetComponent<EX2D_GUIController>() != null)
		{
			this.CallBackClass = transform.parent.gameObject;
		}
		else
		{
			this.findParentAndBind(transform.parent);
		}
	}

	private void Awake()
	{
	}

	private void Start()
	{
		this.findParentAndBind(base.transform);
		this.mStartPosition = base.transform.localPosition;
		this.mMovedPosition = this.mStartPosition;
		this.__init = true;
	}

	private void OnEnable()
	{
		if (this.__init)
		{
			// Stops running iTween animations on this object before position and scale are reset,
			// so an unfinished tween cannot keep changing them.
			iTween.Stop(base.gameObject);
			if (this.resetTransfromOnEnable)
			{
				base.transform.localPosition = this.mStartPosition;
				base.transform.localScale = this.DefaultScale;
			}
		}
	}

	private void ResetCallBack(GameObject prevObj, GameObject newObj)
	{
		if (prevObj != null)
		{
			EX2D_GUIController prevController = prevObj.GetComponent<EX2D_GUIController>();
			this.RemoveCallBacks(prevController);
		}
		if (newObj != null)
		{
			EX2D_GUIController newController = newObj.GetComponent<EX2D_GUIController>();
			this.SetCallBacks(newController);
		}
	}

	private void SetCallBacks(EX2D_GUIController controller)
	{
		if (controller == null)
		{
			return;
		}
		this.SetOnPressedDelegate(new OnButtonPressedDelegate(controller.OnButtonPressed));
		this.SetOnTouchedDelegate(new OnButtonTouchedDelegate(controller.OnButtonTouched));
		this.SetOnLongPressDelegate(new OnButtonLongPressedDelegate(controller.OnButtonLongPressed));
	}

	private void RemoveCallBacks(EX2D_GUIController controller)
	{
		if (controller == null)
		{
			return;
		}
		this.RemoveOnPressedDelegate(new OnButtonPressedDelegate(controller.OnButtonPressed));
		this.RemoveOnTouchedDelegate(new OnButtonTouchedDelegate(controller.OnButtonTouched));
		this.RemoveOnLongPressDelegate(new OnButtonLongPressedDelegate(controller.OnButtonLongPressed));
	}

	/// <summary>
	/// Clears all three delegates, including those bound from the controller; rebinding requires
	/// setting CallBackClass again.
	/// </summary>
	public void RemovelAllDelegate()
	{
		this.OnPressedMethodDelegate = null;
		this.OnTouchedDelegate = null;
		this.OnLongPressMethodDelegate = null;
	}

	public void SetOnPressedDelegate(OnButtonPressedDelegate proc)
	{
		this.OnPressedMethodDelegate = (OnButtonPressedDelegate)this.SetDelegate(this.OnPressedMethodDelegate, proc);
	}

	public void RemoveOnPressedDelegate(OnButtonPressedDelegate proc)
	{
		this.OnPressedMethodDelegate = (OnButtonPressedDelegate)this.RemoveDelegate(this.OnPressedMethodDelegate, proc);
	}

	public void SetOnTouchedDelegate(OnButtonTouchedDelegate proc)
	{
		this.OnTouchedDelegate = (OnButtonTouchedDelegate)this.SetDelegate(this.OnTouchedDelegate, proc);
	}

	public void RemoveOnTouchedDelegate(OnButtonTouchedDelegate proc)
	{
		this.OnTouchedDelegate = (OnButtonTouchedDelegate)this.RemoveDelegate(this.OnTouchedDelegate, proc);
	}

	public void SetOnLongPressDelegate(OnButtonLongPressedDelegate proc)
	{
		this.OnLongPressMethodDelegate = (OnButtonLongPressedDelegate)this.SetDelegate(this.OnLongPressMethodDelegate, proc);
	}

	public void RemoveOnLongPressDelegate(OnButtonLongPressedDelegate proc)
	{
		this.OnLongPressMethodDelegate = (OnButtonLongPressedDelegate)this.RemoveDelegate(this.OnLongPressMethodDelegate, proc);
	}

	/// <summary>
	/// Each handler is kept at most once: matching copies are removed and the handler is
	/// re-appended at the end. Delegates built from the same target and method compare equal, so
	/// for example A+B with proc A becomes B+A.
	/// </summary>
	private Delegate SetDelegate(Delegate del, Delegate proc)
	{
		if (proc == null)
		{
			return del;
		}
		if (del != null && Array.Find<Delegate>(del.GetInvocationList(), (Delegate d) => proc == d) != null)
		{
			del = Delegate.RemoveAll(del, proc);
		}
		if (del == null)
		{
			return proc;
		}
		return Delegate.Combine(del, proc);
	}

	private Delegate RemoveDelegate(Delegate del, Delegate proc)
	{
		if (del == null || proc == null)
		{
			return del;
		}
		// RemoveAll drops every occurrence, not only the last one.
		return Delegate.RemoveAll(del, proc);
	}

	public bool IsInTouchArea(Vector3 inputPosition)
	{
		// The screen point goes through the GUI camera into world space to match the rectangle.
		return this.TouchAreaRect().Contains(Singleton<GUIManager>.I.GUICamera.ScreenToWorldPoint(inputPosition));
	}

	private Rect TouchAreaRect()
	{
		BoxCollider boxCollider = base.GetComponent<BoxCollider>();
		// World-space rectangle from the BoxCollider scaled by lossyScale, ignoring rotation:
		// position x 10, center 0, size 4 and scale 2 span x 6 to 14.
		return new Rect(base.transform.position.x + (boxCollider.center.x - boxCollider.size.x / 2f) * base.transform.lossyScale.x, base.transform.position.y + (boxCollider.center.y - boxCollider.size.y / 2f) * base.transform.lossyScale.y, boxCollider.size.x * base.transform.lossyScale.x, boxCollider.size.y * base.transform.lossyScale.y);
	}

	public Vector3 GetStartPosition()
	{
		return this.mStartPosition;
	}

	public Vector3 GetMovedPosition()
	{
		return this.mMovedPosition;
	}

	/// <summary>
	/// Applies the new default scale immediately.
	/// </summary>
	public void SetScaleSetting(Vector3 defaultScale, Vector3 pressedScale)
	{
		this.DefaultScale = defaultScale;
		this.PressedScale = pressedScale;
		base.transform.localScale = this.DefaultScale;
	}

	public void SetMovedPosition(Vector3 movedPosition)
	{
		this.mMovedPosition = movedPosition;
	}

	public void Disable()
	{
		this.CacheUIParts();
		// Only the collider is switched; ButtonEnable and the visuals are left untouched.
		base.collider.enabled = false;
	}

	public void Enable()
	{
		this.CacheUIParts();
		base.collider.enabled = true;
	}

	public void Enable(bool enable)
	{
		if (enable)
		{
			this.Enable();
		}
		else
		{
			this.Disable();
		}
	}

	public void SetGrayScale(bool gray)
	{
		this.CacheUIParts();
		this.buttons.ForEach(delegate(exSprite button)
		{
			if (button != null)
			{
				button.SetActiveGrayScale(gray);
			}
		});
		// Borders are queried fresh on every call rather than cached.
		using (List<exSpriteBorder>.Enumerator enumerator = TransformExtension.GetAllComponents<exSpriteBorder>(base.transform).GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				exSpriteBorder border = enumerator.Current;
				border.SetActiveGrayScale(gray);
			}
		}
		this.fonts.ForEach(delegate(exSpriteFont font)
		{
			Color topColor = font.topColor;
			Color botColor = font.botColor;
			// Texts are dimmed to half alpha instead of grayscaled; clearing gray restores full
			// alpha, not any earlier value.
			topColor.a = ((!gray) ? 1f : 0.5f);
			botColor.a = ((!gray) ? 1f : 0.5f);
			font.topColor = topColor;
			font.botColor = botColor;
			font.Commit();
		});
		this.textMeshes.ForEach(delegate(TextMesh textMesh)
		{
			Color color = textMesh.color;
			color.a = ((!gray) ? 1f : 0.5f);
			textMesh.color = color;
		});
		this.textMesheHelpers.ForEach(delegate(TextMeshHelper textMesheHelper)
		{
			Color color = textMesheHelper.Color;
			color.a = ((!gray) ? 1f : 0.5f);
			textMesheHelper.Color = color;
		});
	}

	/// <summary>
	/// Entry point for a completed tap; each check below can stop the event before the handlers or
	/// the sound run.
	/// </summary>
	public void OnButtonPressedCallBack()
	{
		if (!this.ButtonEnable)
		{
			return;
		}
		// In UIScene, when the tutorial marks this button's controller menu as active but not this
		// button, the press is dropped entirely, sound included; names are compared without the
		// "(Clone)" suffix.
		if (Application.loadedLevelName.Equals("UIScene") && this.CallBackClass != null && Singleton<UITutorialManager>.I != null && Singleton<UITutorialManager>.I.IsMatchMenu(null, this.CallBackClass.name.Replace("(Clone)", string.Empty)) && !Singleton<UITutorialManager>.I.IsMatchButton(base.name.Replace("(Clone)", string.Empty)))
		{
			return;
		}
		// The blocker is notified before the handlers run.
		if (base.GetComponent<ButtonInputBlocker>())
		{
			base.GetComponent<ButtonInputBlocker>().OnButtonPressed();
		}
		if (this.OnPressedMethodDelegate != null)
		{
			this.OnPressedMethodDelegate(this);
		}
		if (this.UseClickSound && this.EnableSound)
		{
			EX2D_Button.SOUND_TYPE soundType = this.m_SoundType;
			// OK plays the click sound and CANCEL plays the cancel sound.
			if (soundType != EX2D_Button.SOUND_TYPE.OK)
			{
				if (soundType == EX2D_Button.SOUND_TYPE.CANCEL)
				{
					Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Cancel, 1f, 1f);
				}
			}
			else
			{
				Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Click, 1f, 1f);
			}
		}
	}

	public void OnButtonLongPressedCallBack()
	{
		if (!this.ButtonEnable)
		{
			return;
		}
		// Unlike a normal press, the sound plays before the handlers, and there is no tutorial
		// gate.
		if (this.UseClickSound && this.EnableSound)
		{
			EX2D_Button.SOUND_TYPE soundType = this.m_SoundType;
			if (soundType != EX2D_Button.SOUND_TYPE.OK)
			{
				if (soundType == EX2D_Button.SOUND_TYPE.CANCEL)
				{
					Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Cancel, 1f, 1f);
				}
			}
			else
			{
				Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Click, 1f, 1f);
			}
		}
		if (base.GetComponent<ButtonInputBlocker>())
		{
			base.GetComponent<ButtonInputBlocker>().OnButtonPressed();
		}
		if (this.OnLongPressMethodDelegate != null)
		{
			this.OnLongPressMethodDelegate(this);
		}
	}

	public void OnTouchBeganCallBack()
	{
		if (!this.ButtonEnable)
		{
			return;
		}
		if (this.OnTouchedDelegate != null)
		{
			this.OnTouchedDelegate(this);
		}
	}

	public string GetAliasNameOrObjectName()
	{
		// An empty alias counts as absent and falls back to the GameObject name.
		return (!string.IsNullOrEmpty(this.AliasName)) ? this.AliasName : base.name;
	}

	/// <summary>
	/// Overwrites only the alpha of every cached sprite, font and text, keeping their colors.
	/// </summary>
	private void SetAlphaToUIParts(float alpha)
	{
		this.CacheUIParts();
		this.buttons.ForEach(delegate(exSprite button)
		{
			Color color = button.color;
			color.a = alpha;
			button.color = color;
			button.Commit();
		});
		this.fonts.ForEach(delegate(exSpriteFont font)
		{
			Color topColor = font.topColor;
			Color botColor = font.botColor;
			topColor.a = alpha;
			botColor.a = alpha;
			font.topColor = topColor;
			font.botColor = botColor;
			font.Commit();
		});
		this.textMeshes.ForEach(delegate(TextMesh textMesh)
		{
			Color color = textMesh.color;
			color.a = alpha;
			textMesh.color = color;
		});
		this.textMesheHelpers.ForEach(delegate(TextMeshHelper textMesheHelper)
		{
			Color color = textMesheHelper.Color;
			color.a = alpha;
			textMesheHelper.Color = color;
		});
	}

	/// <summary>
	/// Each list is fetched once and then reused.
	/// </summary>
	private void CacheUIParts()
	{
		if (this.buttons == null)
		{
			this.buttons = TransformExtension.GetAllComponents<exSprite>(base.transform);
		}
		if (this.fonts == null)
		{
			this.fonts = TransformExtension.GetAllComponents<exSpriteFont>(base.transform);
		}
		if (this.textMeshes == null)
		{
			this.textMeshes = TransformExtension.GetAllComponents<TextMesh>(base.transform);
		}
		if (this.textMesheHelpers == null)
		{
			this.textMesheHelpers = TransformExtension.GetAllComponents<TextMeshHelper>(base.transform);
		}
	}

	public enum SOUND_TYPE
	{
		OK,
		CANCEL
	}
}
