/*
 * Builds a character model for UI display through the CharacterGenerator on this object. The model
 * is placed on a given layer, gets a UI animator controller, and has the rarefy shader check run
 * on its renderers. Its parts come from resources loaded on request, from resources already held,
 * from raw objects, or from asset bundles, and every path ends in Generate. ResetChara, SetShader
 * and SetShaderForEffect act on the generated object and return early until an Init path has
 * produced it. Awake must run first, because the Init methods and motion helpers use the generator
 * it caches.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIPlayer : MonoBehaviour
{
	/// <summary>
	/// The load callback reads this field when it runs, not when the load is requested, so changing
	/// it through Init or the CharaModel setter in between changes which paths are looked up.
	/// </summary>
	private CharaModel					m_CharaModel;
	private Transform					m_CacheTrans;
	/// <summary>
	/// The generated character; stays null until an Init path succeeds, and ResetChara and the
	/// shader methods check for that.
	/// </summary>
	private GameObject					m_CharaObj;
	private CharacterGenerator			m_CacheGenerator;

	void Awake()
	{
		m_CacheTrans = GetComponent<Transform>();
		m_CacheGenerator = GetComponent<CharacterGenerator>();
	}

	/// <summary>
	/// Stores chara.Clone() rather than chara itself, and builds the character only inside the load
	/// callback, so oncomplete or onfailed are invoked from there rather than by this method.
	/// </summary>
	public void InitWithDownLoadAsset(CharaModel chara, LayerMaskDef layer = LayerMaskDef.GUIModel, System.Action oncomplete = null, System.Action onfailed = null)
	{
		m_CharaModel = chara.Clone();

		// キャラアセットをロード
		Singleton<ResourceManager>.I.Load(
			m_CharaModel.GetLoadCommandList(),
			delegate(Dictionary<string, ResourceHolder> resources)
			{
				// This test works because Unity's overloaded equality reports a destroyed object
				// as null.
				if(this == null) {
					return;	// UIPlayer自体が破壊されていた場合抜ける(キャラ作成後破棄の可能性)
				}
				ResourceHolder bodyObj	= resources[m_CharaModel.GetBodyModelPath()];
				ResourceHolder headObj	= resources[m_CharaModel.GetHeadModelPath()];
				ResourceHolder weaponObj = resources[m_CharaModel.GetWeaponModelPath()];
				// If any of the three parts is missing, nothing is generated and only onfailed is
				// called, when given.
				if(bodyObj == null || headObj == null || weaponObj == null) {
					if(onfailed != null) {
						onfailed();
					}
					return;
				}
				m_CharaObj = m_CacheGenerator.Generate(bodyObj.Resource, headObj.Resource, weaponObj.Resource, true);
				m_CharaObj.SetLayer((int)layer);
				// The UI animator controller is chosen by the weapon's type together with the
				// model's IsMan flag.
				var motion = Singleton<GUIManager>.I.GetUIMotion(m_CharaModel.weapon.ToWeaponParameter().GetWeaponType(), m_CharaModel.IsMan());
				m_CacheGenerator.SetMotion(motion);

				//目
				SetEyeType(m_CharaModel.IsMan() , m_CharaModel.avatar.eye);
				m_CacheGenerator.StartBlink();

				var renderers = m_CharaObj.GetComponentsInChildren<Renderer>( true );
				var headModelPath	= m_CharaModel.GetHeadModelPath();
				var bodyModelPath	= m_CharaModel.GetBodyModelPath();
				// The weapon name checked is weapon.model, the same field Init uses to fetch the
				// weapon resource.
				var weaponModelPath	= m_CharaModel.weapon.model;
				this.ModifyRarefyShader(headModelPath , bodyModelPath , weaponModelPath , renderers);

				if(oncomplete != null) {
					oncomplete();
				}
			}
		);
	}

	/// <summary>
	/// キャラ生成.
	/// </summary>
	/// <remarks>Layerの引数なしは呼び出し不可。</remarks>
	/// <param name="chara">Chara.</param>
	public void Init(CharaModel chara, LayerMaskDef layer = LayerMaskDef.GUIModel, System.Action oncomplete = null, System.Action onfailed = null)
	{
		// Keeps the caller's model itself, and needs all three assets to be held by the
		// ResourceManager already: a null from GetResource for any of them calls onfailed and
		// returns.
		m_CharaModel = chara;

		// キャラアセットをロード
		ResourceHolder bodyObj	= Singleton<ResourceManager>.I.GetResource(chara.GetBodyModelPath());
		ResourceHolder headObj	= Singleton<ResourceManager>.I.GetResource(chara.GetHeadModelPath());
		ResourceHolder weaponObj = Singleton<ResourceManager>.I.GetResource(chara.weapon.model);
		if(bodyObj == null || headObj == null || weaponObj == null) {
			if(onfailed != null) {
				onfailed();
			}
			return;
		}
		m_CharaObj = m_CacheGenerator.Generate(bodyObj.Resource, headObj.Resource, weaponObj.Resource, true);
		m_CharaObj.SetLayer((int)layer);
		var motion = Singleton<GUIManager>.I.GetUIMotion(chara.weapon.ToWeaponParameter().GetWeaponType(), chara.IsMan());
		m_CacheGenerator.SetMotion(motion);

		//目
		SetEyeType(chara.IsMan() , chara.avatar.eye);
		m_CacheGenerator.StartBlink();

		var renderers = m_CharaObj.GetComponentsInChildren<Renderer>( true );
		this.ModifyRarefyShader(chara.GetHeadModelPath() , chara.GetBodyModelPath() , chara.weapon.model , renderers);

		if(oncomplete != null) {
			oncomplete();
		}
	}

	/// <summary>
	/// キャラ生成.
	/// </summary>
	/// <remarks>Layerの引数なしは呼び出し不可。</remarks>
	/// <param name="body">Body model.</param>
	/// <param name="head">Head model.</param>
	/// <param name="weapon">Weapon model.</param>
	/// <param name="weapon_type">WeaponType</param>
	public void Init(UnityEngine.Object body, UnityEngine.Object head, UnityEngine.Object weapon, WeaponParameter.TYPE weapon_type, LayerMaskDef layer = LayerMaskDef.GUIModel, bool isMan = true)
	{
		// Builds straight from the given objects; unlike the other Init paths, this one sets no
		// eye type, starts no blinking and has no completion callback.
		m_CharaObj = m_CacheGenerator.Generate(body, head, weapon, true);
		m_CharaObj.SetLayer((int)layer);

		// A null object gives an empty name, which ModifyRarefyShader skips.
		var headPath = head  == null ? string.Empty: head.name;
		var bodyPath = body  == null ? string.Empty: body.name;
		var weaponModelPath = weapon  == null ? string.Empty: weapon.name;
		Renderer[] renderers = m_CharaObj.GetComponentsInChildren<Renderer>(true);
		this.ModifyRarefyShader(headPath , bodyPath , weaponModelPath , renderers);

		// The motion is assigned only when the GUIManager singleton evaluates true.
		if(Singleton<GUIManager>.I) {
			// NOTE :  エラー防止のためCOMMON2(bow共通)を入れています。
			RuntimeAnimatorController motion;
			if(weapon_type == WeaponParameter.TYPE.NONE) {
				motion = Singleton<GUIManager>.I.GetUIMotion(UI_MOTION_TYPE.COMMON2, isMan);
			} else {
				motion = Singleton<GUIManager>.I.GetUIMotion(weapon_type, isMan);
			}
			m_CacheGenerator.SetMotion(motion);
		}
	}

	/// <summary>
	/// キャラ生成.
	/// </summary>
	/// <remarks>Layerの引数なしは呼び出し不可。</remarks>
	/// <param name="body">Body model.</param>
	/// <param name="head">Head model.</param>
	/// <param name="weapon">Weapon model.</param>
	/// <param name="weapon_type">WeaponType</param>
	public void Init(AssetBundle body, AssetBundle head, AssetBundle weapon, WeaponParameter.TYPE weapon_type, LayerMaskDef layer = LayerMaskDef.GUIModel)
	{
		// Passes each bundle's mainAsset to the object overload; isMan is not passed, so it takes
		// its default of true.
		Init(body.mainAsset, head.mainAsset, weapon.mainAsset, weapon_type, layer);
	}

	// キャラ内部の表情リセット.
	public void ResetChara()
	{
		if(m_CharaObj == null) {
			return;
		}
		m_CacheGenerator.Reset();
	}

	public void SetShader(string shader_name, bool use_instance = false, bool apply_eye = false)
	{
		if(m_CharaObj == null) {
			return;
		}

		Renderer[] rens = m_CharaObj.GetComponentsInChildren<Renderer>(true);
		if(rens == null) {
			return;
		}

		Shader shader = Shader.Find(shader_name);
		foreach(Renderer ren in rens) {
			int length = ren.sharedMaterials.Length;
			Material[] mats = new Material[length];
			for(int i = 0; i < length; i++) {
				// Each renderer gets new Material copies of its shared materials, so changing the
				// shader does not alter the shared materials that other renderers use.
				mats[i] = new Material(ren.sharedMaterials[i]);
				// 眉に対してマテリアルをセットしているとリザルトの表示が不正になる問題の為、目の時は処理を飛ばすようにする
				if(mats[i].name.Contains("eye") && !apply_eye) {
					// Skipped eye materials stay in the array as unchanged copies, so each
					// renderer keeps the same number of material slots.
					continue;
				}
				mats[i].shader = shader;
			}

			// Assigning through materials gives the renderer its own instances; otherwise the
			// copies become its shared materials.
			if(use_instance) {
				ren.materials = mats;
			} else {
				ren.sharedMaterials = mats;
			}
		}
	}
	public void SetShaderForEffect(string shader_name)
	{
		if(m_CharaObj == null) {
			return;
		}

		ParticleSystem[] children = m_CharaObj.GetComponentsInChildren<ParticleSystem>(true);
		if(children == null) {
			return;
		}

		Shader shader = Shader.Find(shader_name);
		if(shader == null) {
			return;
		}

		foreach(var child in children) {
			if(child == null) {
				continue;
			}
			if(child.renderer == null) {
				return;
			}
			if(child.renderer.sharedMaterial == null) {
				return;
			}

			// Changes the particle's shared material in place, so every other user of that
			// material also gets the new shader.
			child.renderer.sharedMaterial.shader = shader;
		}
	}

	/// <summary>
	/// Runs the rarefy check against all renderers once for each non-empty name among head, body
	/// and weapon; an empty renderer set logs an error and changes nothing.
	/// </summary>
	private void ModifyRarefyShader(string head , string body , string weapon , IEnumerable<Renderer> renderers )
	{
		var length	= renderers.Count();
		if( length <= 0 ) {
			Debug.LogError( "Renderer not found" );
			return;
		}
		if( string.IsNullOrEmpty( head ) == false ) {
			CharacterModelUtil.CheckAndSetRarefyShader( head , renderers , true );
		}
		if( string.IsNullOrEmpty( body ) == false ) {
			CharacterModelUtil.CheckAndSetRarefyShader( body , renderers , true );
		}
		if( string.IsNullOrEmpty( weapon ) == false ) {
			CharacterModelUtil.CheckAndSetRarefyShader( weapon , renderers , true );
		}
	}

	public CharaModel CharaModel
	{
		set
		{
			m_CharaModel = value;
		}
		get
		{
			return m_CharaModel;
		}
	}

	public Transform CacheTrans
	{
		get
		{
			return m_CacheTrans;
		}
	}

	/// <summary>
	/// キャラ制御.
	/// </summary>
	/// <value>The character generator.</value>
	public CharacterGenerator CacheGenerator
	{
		get
		{
			return m_CacheGenerator;
		}
	}

	public void SetMotion(RuntimeAnimatorController controller)
	{
		m_CacheGenerator.SetMotion(controller);
	}

	public void SetEyeType(bool isMan, int eye)
	{
		m_CacheGenerator.SetEyeType(isMan, eye, true);
	}

	public void StartBlink(CharaModel chara)
	{
		this.SetEyeType(chara.IsMan() , chara.avatar.eye );
		m_CacheGenerator.StartBlink();
	}
}
