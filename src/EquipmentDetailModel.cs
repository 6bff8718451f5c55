/*
 * Loads and shows the 3D model behind an equipment detail screen. SetModelInfo must run first: it
 * caches the character and optional replacement weapon, head and body models. StartLoad merges
 * those, builds one load list and waits for ResourceManager. It then shows either the weapon alone
 * as a centered instance or the full character through the shared UIPlayer. Init tears down the
 * weapon instance, hides the UIPlayer and clears the cached models.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentDetailModel : MonoBehaviour {
	[SerializeField] PrefabLocator _uiPlayerLocator;
	public UIPlayer uiPlayer { get { return _uiPlayerLocator.GetInstance<UIPlayer>(); } }

	CharaModel cachedCharaModel;
	WeaponModel weaponModelToReplace;
	HeadModel headModelToReplace;
	BodyModel bodyModelToReplace;

	[SerializeField] GameObject loadedDetailModel;

	WeaponParameter.TYPE weaponMotionType;


	//-----------------------------------------------------------------------------
	//	OnModelLoaded
	//-----------------------------------------------------------------------------

	public void Init() {
		if(loadedDetailModel != null) {
			Destroy( loadedDetailModel );
			loadedDetailModel = null;
		}
		uiPlayer.gameObject.SetActive(false);
		cachedCharaModel = null;
		weaponModelToReplace = null;
		headModelToReplace = null;
		bodyModelToReplace = null;
	}

	/// <summary>
	/// A null replacement means "use the character's own part". These references are read only when
	/// StartLoad runs, so later calls replace them for the next load.
	/// </summary>
	public void SetModelInfo(CharaModel charaModelToDisplay, WeaponModel weaponModelToReplace, HeadModel headModelToReplace, BodyModel bodyModelToReplace, WeaponParameter.TYPE weaponMotionType) {
		cachedCharaModel = charaModelToDisplay;

		this.weaponModelToReplace = weaponModelToReplace;
		this.headModelToReplace = headModelToReplace;
		this.bodyModelToReplace = bodyModelToReplace;

		this.weaponMotionType = weaponMotionType;
	}

	public void StartLoad(EQUIPMENT_TYPE position, LayerMaskDef layer, System.Action<GameObject> onModelLoaded) {

		if( cachedCharaModel == null ) {
			Debug.Log("[EquipmentDetailModel] plz call SetModelInfo() before. " );
			return;
		}

		// 置き換え
		var weaponModel = weaponModelToReplace == null ? cachedCharaModel.weapon : weaponModelToReplace;
		var headModel = headModelToReplace == null ? cachedCharaModel.head : headModelToReplace;
		var bodyModel = bodyModelToReplace == null ? cachedCharaModel.body : bodyModelToReplace;

		// The face-substituted name is kept apart, so the shared head model keeps its "%s" marker
		// for the next face.
		var headModelName = SetFaceType( cachedCharaModel,  headModel.model);

		var loadList = new List<LoadCommand>();

		// Parts with an empty model name are not requested. The result dictionary is keyed by
		// model name, which is why the lookups below test ContainsKey first.
		if( !string.IsNullOrEmpty( weaponModel.model ) ) {
			loadList.Add( new LoadCommand( weaponModel.model, weaponModel.modelVersion, false ) );
		}
		if( !string.IsNullOrEmpty( headModelName )) {

			loadList.Add(new LoadCommand(headModelName, headModel.modelVersion, false));
		}

		if( !string.IsNullOrEmpty( bodyModel.model ) ) {
			loadList.Add( new LoadCommand( bodyModel.model, bodyModel.modelVersion, false ) );
		}

		Singleton<ResourceManager>.I.Load(loadList,
			(resources) => {

			// Unity reports a destroyed component as equal to null. This stops the callback from
			// touching the scene if the screen was torn down while loading.
			if (this == null)
			{
				return;
			}

			Object headRes = null, bodyRes = null, weaponRes  = null;

			// The head is looked up by its face-substituted name, because that is the name it was
			// requested under.
			if( resources.ContainsKey( headModelName ) ) {
				headRes = resources[ headModelName ].Resource;
			}

			if( resources.ContainsKey( bodyModel.model ) ) {
				bodyRes = resources[ bodyModel.model ].Resource;
			}

			if( resources.ContainsKey( weaponModel.model ) ) {
				weaponRes = resources[ weaponModel.model ].Resource;
			}

			if( position == EQUIPMENT_TYPE.WEAPON ) {
				DisplayWeapon ( resources[ weaponModel.model ].Resource, layer, onModelLoaded );
			}
			else {
				DisplayCharacterModel( headRes, bodyRes, weaponRes, layer, weaponMotionType, cachedCharaModel.IsMan(), onModelLoaded );
			}

		}, null);

	}

	//-----------------------------------------------------------------------------
	//	UIPlayer
	//-----------------------------------------------------------------------------

	public void SetEyeType(bool isMan, int typeIndex) {
		uiPlayer.SetEyeType(isMan, typeIndex);
	}

	public void ResetChara() {
		uiPlayer.ResetChara();
	}

	/// <summary>
	/// MaskedObject.RestoreAll runs before uiPlayer.Init and Enable runs after it, so masking is
	/// turned back on only once the new parts are in place. The loaded UIPlayer is handed to the
	/// callback.
	/// </summary>
	private void DisplayCharacterModel(Object head, Object body, Object weapon, LayerMaskDef layer, WeaponParameter.TYPE weaponType, bool isMan, System.Action<GameObject> onModelLoaded) {

		var masked = uiPlayer.GetComponent<MaskedObject>();
		if( masked ) {
			masked.RestoreAll();
		}

		uiPlayer.gameObject.SetActive(true);
		uiPlayer.Init(body, head, weapon, weaponType, layer, isMan);
		uiPlayer.StartBlink( cachedCharaModel );

		if( masked ) {
			masked.Enable();
		}

		if( onModelLoaded != null ) {
			onModelLoaded(uiPlayer.gameObject);
		}

	}

	/// <summary>
	/// Only one weapon instance is kept: the previous one is destroyed before the new one is
	/// parented and given the display layer.
	/// </summary>
	private void DisplayWeapon( Object weapon_res, LayerMaskDef layer, System.Action<GameObject> onModelLoaded ) {

		// prev
		if( loadedDetailModel != null ) {
			Destroy( loadedDetailModel.gameObject ) ;
		}

		// new
		loadedDetailModel = Instantiate( weapon_res ) as GameObject;
		loadedDetailModel.transform.parent = transform;
		loadedDetailModel.transform.ClearLocal();

		// layer
		loadedDetailModel.SetLayer( layer );

		Renderer[] renderers = loadedDetailModel.GetComponentsInChildren<Renderer>();
		
		var bound = new Bounds();
		// The bounds used for centering are those of the renderer with the largest vertical
		// extent; on a tie the later renderer wins. Each material's shader is replaced with the
		// one found by the same name.
		foreach( var renderer in renderers ) {
			if(bound.extents.y <= renderer.bounds.extents.y) {
				bound = renderer.bounds;
			}

			foreach(Material material in renderer.sharedMaterials) {
				if(material != null) {
					material.shader = Shader.Find(material.shader.name);
				}
			}
		}

		loadedDetailModel.ResizeParticleSize();

	    // 中央寄せにする
		var positionCenter =  loadedDetailModel.transform.position - bound.center;
		loadedDetailModel.transform.position += positionCenter;

		if(onModelLoaded != null) {
			onModelLoaded.Invoke(loadedDetailModel);
		}
	}

	/// <summary>
	/// Replaces every "%s" in the model name with the avatar's face id. For example, "head_%s" with
	/// face "03" becomes "head_03". A name without the marker is returned unchanged.
	/// </summary>
	private string SetFaceType(CharaModel chara, string model) {
		return model.Replace("%s", chara.avatar.face);
	}

	//終わったらresultBundlesに追加する
	private void AddAssetBundle(Dictionary<EQUIPMENT_TYPE, AssetBundle> resultBundles,
		Dictionary<EQUIPMENT_TYPE, string> urlDictionary,
		Dictionary<string, AssetBundle> asset_bundles, EQUIPMENT_TYPE type)
	{
		var url = string.Empty;
		AssetBundle bundle = null;
		
		//urlが見つかるかどうか
		if(urlDictionary.TryGetValue(type, out url) &&
			asset_bundles.TryGetValue(url, out bundle))
		{
			// The bundle is added only when both the URL and its loaded bundle are found.
			// Dictionary.Add throws if the type is already present.
			resultBundles.Add(type, bundle);
		}
	}
}
