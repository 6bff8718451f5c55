/*
 * Renders each prefab in a model folder to a square PNG. OnGUI buttons pick a folder pair and a
 * CaptureCameraSetting; ExportResource starts the IEExportResource coroutine. That coroutine
 * places the main camera once, then handles each prefab in turn. It checks the prefab's skinned
 * renderer, then either spawns the prefab directly or dresses a UIPlayer with it. It renders the
 * scene through this object's camera and writes the image to the export folder. Scene objects are
 * destroyed between files, and the coroutine yields between them.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetCapture : MonoBehaviour {

	public enum POSITION {
		WEAPON, HEAD, BODY
	}

	public static readonly string IMPORT_WEAPONS_PATH = "Assets/Brarovik/CharacterModel/Weapon/";
	public static readonly string EXPORT_WEAPONS = "./../Other/captured/weapon/";
	public static readonly string IMPORT_HEADS_PATH = "Assets/Brarovik/CharacterModel/Character/Head/";
	public static readonly string EXPORT_HEADS = "./../Other/captured/head/";
	public static readonly string IMPORT_BODYS_PATH = "Assets/Brarovik/CharacterModel/Character/Body/";
	public static readonly string EXPORT_BODYS = "./../Other/captured/body/";
	public static readonly string IMPORT_ACCESSORY_PATH = "Assets/Brarovik/CharacterModel/Accessory/";
	public static readonly string EXPORT_ACCESSORY = "./../Other/captured/accessory/";
	public static readonly string IMPORT_ITEM_PATH = "Assets/Brarovik/CharacterModel/Item/";
	public static readonly string EXPORT_ITEM = "./../Other/captured/item/";

	/// <summary>
	/// The buttons read this list by fixed index, so it needs at least five entries in this order:
	/// weapon, body, head, accessory, item.
	/// </summary>
	public List<CaptureCameraSetting> Settings;
    /// <summary>
    /// Width and height of each capture in pixels; 512 gives a 512x512 PNG.
    /// </summary>
    public int TEXTURE_RESOLUTION = 512;

	public void OnGUI() {
		if (GUI.Button ( new Rect (40, 40, 100, 40), "WEAPON"))
			ExportWeapons(Settings [0]);
		if (GUI.Button (new Rect (140, 40, 100, 40), "BODYS"))
			ExportBodys (Settings [1]);
		if (GUI.Button (new Rect (240, 40, 100, 40), "HEADS"))
			ExportHeads (Settings [2]);
		if (GUI.Button (new Rect (340, 40, 100, 40), "ACCESSORY"))
			ExportAccessory (Settings [3]);
		if (GUI.Button (new Rect (440, 40, 100, 40), "ITEM")) 
			ExportItem (Settings [4]);
	}

    /// <summary>
    /// Weapons, heads and bodies pass their POSITION; accessories and items fall back to WEAPON, so
    /// their prefab is spawned directly.
    /// </summary>
    public void ExportWeapons(CaptureCameraSetting setting) { ExportResource(IMPORT_WEAPONS_PATH, EXPORT_WEAPONS, setting, POSITION.WEAPON); }
    public void ExportHeads(CaptureCameraSetting setting) { ExportResource(IMPORT_HEADS_PATH, EXPORT_HEADS, setting, POSITION.HEAD); }
    public void ExportBodys(CaptureCameraSetting setting) { ExportResource(IMPORT_BODYS_PATH, EXPORT_BODYS, setting, POSITION.BODY); }
	public void ExportAccessory(CaptureCameraSetting setting) { ExportResource(IMPORT_ACCESSORY_PATH, EXPORT_ACCESSORY, setting); }
	public void ExportItem(CaptureCameraSetting setting) { ExportResource(IMPORT_ITEM_PATH, EXPORT_ITEM, setting); }

	public void ExportResource(string dir, string export, CaptureCameraSetting setting, POSITION pos = POSITION.WEAPON) {
		StartCoroutine(IEExportResource(dir, export, setting, pos));
	}

	public void ExportMaResource(string dir, string export, CaptureCameraSetting setting) {
		StartCoroutine (IEExportResource (dir, export, setting));
	}

	/// <summary>
	/// Only Camera.mainCamera is placed here, while the capture renders through this component's
	/// camera.
	/// </summary>
	public void SetCameraSetting(CaptureCameraSetting setting) {
		Camera.mainCamera.fieldOfView = setting.viewport;
		Camera.mainCamera.transform.position = setting.cameraPosition;
		Camera.mainCamera.transform.rotation = Quaternion.Euler(setting.cameraRotation);
	}

	/// <summary>
	/// Holds the main camera for the whole run, since the setting is applied only once, before the
	/// loop.
	/// </summary>
	public IEnumerator IEExportResource(string dir, string export, CaptureCameraSetting setting, POSITION pos = POSITION.WEAPON) {
		
		SetCameraSetting (setting);

		// GetFiles searches only the top level of dir, so prefabs in subfolders are not captured.
		foreach (string file in Directory.GetFiles(dir, "*.prefab")) {

            // A fresh UIPlayer is spawned for every prefab, whatever pos is, and is destroyed on
            // both the error and success paths.
            var ui_player_obj = (GameObject)Instantiate(Resources.Load(CharacterGenerator.UIPlayerPrefabPath));
            var ui_player = ui_player_obj.GetComponent<UIPlayer>();
            string filename = Path.GetFileNameWithoutExtension(file);
            GameObject target = Resources.LoadAssetAtPath(file, typeof(GameObject)) as GameObject;

			// Error Check
			bool hasError = false;
			// Checks a throwaway instance: the prefab fails if no child has a SkinnedMeshRenderer,
			// or any of its shared materials is null.
			var objErrorCheck = (GameObject)Instantiate(target as UnityEngine.Object);
			Renderer renderer = objErrorCheck.GetComponentInChildren<SkinnedMeshRenderer> ();

			if (renderer == null) {
				hasError = true;
			}
			if(renderer != null && renderer.sharedMaterials == null) {
				hasError = true;
			}

			if (!hasError) {
				foreach (Material mat in renderer.sharedMaterials) {
					if (mat == null) {
						hasError = true;
					}
				}
			}

			UnityEngine.Object.Destroy(objErrorCheck);

			// A failed prefab is unloaded and logged, and no PNG is written for it; the loop then
			// moves to the next file.
			if (hasError) {
				
				yield return new WaitForEndOfFrame();

				// Munory release for UI_Player
				Resources.UnloadAsset(target);
				Resources.UnloadUnusedAssets();
				if (ui_player_obj != null) {
					Destroy (ui_player_obj);
				}
				Debug.LogError(file + " has error");
				yield return null;
			
			} else {

				GameObject instance = null;
				// HEAD and BODY fill the other slot with a fixed default model, turn the player
				// -45 degrees about Y and play "UI_male".
				switch (pos) {
				case POSITION.WEAPON:
					instance = Instantiate(target) as GameObject;
                    break;
                case POSITION.BODY:
                    ui_player.Init(target, Resources.Load("Model/Character/Head/h_f1_0000_01_0"), null, WeaponParameter.TYPE.BLADE, LayerMaskDef.GUIModel, true);
                    ui_player.SetMotion (setting.animationController);
					{
						Animator animator = ui_player.GetComponent<Animator>();
						if (animator != null) {
							animator.Play("UI_male");
						}
					}
                    ui_player.transform.rotation = Quaternion.Euler(new Vector3(0, -45f, 0));
					break;
				case POSITION.HEAD:
					ui_player.Init(Resources.Load("Model/Character/Body/b_f0_0000_01_0"), target, null, WeaponParameter.TYPE.BLADE, LayerMaskDef.GUIModel, true);
					ui_player.SetMotion (setting.animationController);
					{
						Animator animator = ui_player.GetComponent<Animator>();
						if (animator != null) {
							animator.Play("UI_male");
						}
					}
					ui_player.transform.rotation = Quaternion.Euler(new Vector3(0, -45f, 0));
					break;
				}
				
				// Gives the spawned model and its motion a tenth of a second to settle before the
				// frame is captured.
				yield return new WaitForSeconds (0.1f);

                RenderTexture rt = new RenderTexture(TEXTURE_RESOLUTION, TEXTURE_RESOLUTION, 24);
                camera.targetTexture = rt;
				Texture2D screenShot = new Texture2D(TEXTURE_RESOLUTION, TEXTURE_RESOLUTION, TextureFormat.ARGB32, false);
				camera.Render();
                // ReadPixels copies from the active render texture, so rt must be active here;
                // both targets are reset afterwards.
                RenderTexture.active = rt;
                screenShot.ReadPixels(new Rect(0, 0, TEXTURE_RESOLUTION, TEXTURE_RESOLUTION), 0, 0);
                camera.targetTexture = null;
                RenderTexture.active = null;
                Destroy(rt);
				byte[] bytes = screenShot.EncodeToPNG();
				// The PNG takes the prefab's name, so sword01.prefab becomes sword01.png, and a
				// file with that name is overwritten.
				File.WriteAllBytes(export + filename + ".png", bytes);

				// Munory release for UI_Player
				if (ui_player_obj != null) {
					Destroy (ui_player_obj);
				}

				if (instance != null) {
					Destroy (instance);
				}

				yield return new WaitForEndOfFrame();
			}

		}
	}
}
