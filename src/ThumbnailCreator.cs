/*
 * Renders a thumbnail of each target through this object's camera and packs the results into a
 * dynamic atlas. Capture copies the target list and starts CaptureImpl, which takes the targets
 * one at a time. ChangeTransform poses each target: it parents the camera under the Head bone,
 * swaps in captureController, pauses blinking and hides the right-hand weapon. ShootModel then
 * renders it to a texture, and RestoreAnimator undoes the controller and weapon changes. After the
 * last target the textures go to DynamicAtlas.Create, this object is destroyed and the completion
 * callback runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ThumbnailCreator : MonoBehaviour
{
	public Vector2 Size = new Vector2(256, 256);

	public Vector3 Distance;
	public Vector3 Rotation;

	List<GameObject> targets;
	Action onCaptureCompleted;
	#region Property
	/// <summary>
	/// Cleared at each Capture. Dictionary.Add throws if the same target appears twice in one list.
	/// </summary>
	Dictionary<GameObject, RuntimeAnimatorController> prevAnimatorControllers = new Dictionary<GameObject, RuntimeAnimatorController>();
	
	/// <summary>
	/// Weapon transforms hidden during the shot, keyed by target, and shown again by
	/// RestoreAnimator.
	/// </summary>
	Dictionary<GameObject, Transform> prevWeaponTrans = new Dictionary<GameObject, Transform>();
	
	#endregion
	
	List<Texture2D> textures;
	
	int currentIndex;
	[SerializeField]
	RuntimeAnimatorController captureController;
	public void Capture(List<GameObject> targets, Action onCaptureCompleted)
	{
		prevAnimatorControllers.Clear();
		prevWeaponTrans.Clear();
		this.textures = new List<Texture2D>();
		// Copied, because CaptureImpl removes each target as it finishes while the caller's list
		// stays as given.
		this.targets = new List<GameObject>(targets);
		this.onCaptureCompleted = onCaptureCompleted;
		StartCoroutine(CaptureImpl());
	}
	
	IEnumerator CaptureImpl()
	{
		currentIndex = 0;
		while (targets != null && targets.Count > 0)
		{
			// The two end-of-frame waits put a full frame between posing the target and rendering
			// it.
			yield return new WaitForEndOfFrame();
			ChangeTransform(targets[0]);
			yield return new WaitForEndOfFrame();
			// The index becomes the texture name, so the textures are named 0, 1, 2 in list order.
			var retTexture = ShootModel(targets[0], currentIndex);
			RestoreAnimator(targets[0]);
			retTexture.filterMode = FilterMode.Trilinear;
			textures.Add(retTexture);
			targets.RemoveAt(0);
			currentIndex++;
			
			// An empty list on entry skips the loop entirely: no atlas is built, the object is not
			// destroyed and the callback never fires.
			if (targets.Count <= 0)
			{
				DynamicAtlas.Create(textures.ToArray(), ConstantAtlasName.PLAYR_THUMB, 512);
				yield return null;
				Destroy(gameObject);
				
				if (onCaptureCompleted != null)
				{
					onCaptureCompleted();
				}
			}
		}
	}
	
	void ChangeTransform(GameObject target)
	{
		// Activates the whole hierarchy and puts it on the Player layer before the camera is
		// attached.
		target.SetActiveRecursively(true);
		target.SetLayer(LayerMaskDef.Player);
		
		// カメラ位置調整
		camera.transform.parent = target.transform.FindChildByName("Head").transform;
		
		// Dividing local scale by world scale brings the target to unit size so every thumbnail
		// is framed alike.
		target.transform.localScale = new Vector3(
			target.transform.localScale.x / target.transform.lossyScale.x,
			target.transform.localScale.y / target.transform.lossyScale.y,
			target.transform.localScale.z / target.transform.lossyScale.z
		);
		
		var animator = target.GetComponentInChildren<Animator>();
		if (animator)
		{
			prevAnimatorControllers.Add(target, animator.runtimeAnimatorController);
			animator.runtimeAnimatorController = captureController;
		}
		
		var generator = target.GetComponent<CharacterGenerator>();
		if (generator)
		{
			generator.PauseBlink();
		}
		
		// Only the first transform whose name contains Wep_null_R is hidden.
		var weapon = target.GetComponentsInChildren<Transform>().Where(t => t.name.Contains("Wep_null_R")).FirstOrDefault();
		if (weapon)
		{
			prevWeaponTrans.Add(target, weapon);
			weapon.gameObject.SetActive(false);
		}
		
		// Local values relative to the Head bone, so each target is framed from the same
		// head-relative pose.
		camera.transform.localPosition = new Vector3(-0.46f, 1.46f, 0.85f);
		camera.transform.localRotation = Quaternion.Euler(new Vector3(57.0f, 156.0f, 249.5f));
		
	}
	
	void RestoreAnimator(GameObject target)
	{
		var animator = target.GetComponentInChildren<Animator>();
		// Restores only when a non-null controller was saved; a target whose animator had no
		// controller keeps captureController.
		if (animator && prevAnimatorControllers.ContainsKey(target) && prevAnimatorControllers[target])
		{
			animator.runtimeAnimatorController = prevAnimatorControllers[target];
		}
		
		if (prevWeaponTrans.ContainsKey(target) && prevWeaponTrans[target])
		{
			prevWeaponTrans[target].gameObject.SetActive(true);
		}
		
	}
	
	private Texture2D ShootModel(GameObject target, int index)
	{
		var bakLayer = target.layer;
		
		// The render texture has a 24-bit depth buffer and is released once the pixels are read.
		var rt = new RenderTexture((int)Size.x, (int)Size.y, 24);
		
		base.camera.targetTexture = rt;   // 出力先のRenderTextureを変更
		base.camera.Render();             // 明示的にカメラを１回レンダリングする
		// ReadPixels copies from the active render texture, so rt must be made active before
		// reading.
		RenderTexture.active = rt;               // 今のアクティブなRenderTextureを変更しておく
		
		var texture = new Texture2D((int)Size.x, (int)Size.y, TextureFormat.ARGB32, false);
		texture.name = index.ToString();
		
		texture.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
		// Apply uploads the read pixels so the texture can be drawn.
		texture.Apply();
		
		base.camera.targetTexture = null;
		RenderTexture.active = null;
		// The camera target and the active texture are cleared before rt is released and
		// destroyed.
		rt.Release();
		Destroy(rt);
		
		target.SetLayer(bakLayer);

		return texture;
	}
}
