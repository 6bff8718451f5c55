/*
 * Stores a clip name per voice action and loads AudioClips from one of six voice asset bundles.
 * Each loaded clip is cached in the shared Sounds.ClipDict, keyed by bundle path plus clip name.
 * Later calls for the same pair return the cached clip without going back to the ResourceManager.
 */
using UnityEngine;
using System.Linq;

public class VoiceParameter : ScriptableObject
{
	public const string m1_asset_bundle_path = "voice_m1";
	public const string m2_asset_bundle_path = "voice_m2";
	public const string m3_asset_bundle_path = "voice_m3";
	public const string f1_asset_bundle_path = "voice_f1";
	public const string f2_asset_bundle_path = "voice_f2";
	public const string f3_asset_bundle_path = "voice_f3";

	public string attack1;
	public string attack2;
	public string combo1;
	public string combo2;
	public string combo3;
	public string combo4;
	public string combo5;
	public string attack_special;
	public string start_skill;
	public string start_dual_skill;
	public string damage;
	public string dead;
	public string battle_start;
	public string slingshot1;
	public string slingshot2;
	public string slingshot3;
	public string slingshot4;
	public string slingshot5;
	public string change;
	public string victory;
	public string decide;
	public string decide2;
	public string thanks;
	public string yes;

	public static AudioClip GetClip(string asset_bundle_path, string path)
	{
		// A null or empty name returns null at once, without logging and without touching the
		// cache.
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}

		// The two parts join with no separator, so voice_m1 with attack gives the key
		// voice_m1attack.
		string key_name = asset_bundle_path + path;

		if (Sounds.ClipDict.ContainsKey(key_name))
		{
            return Sounds.ClipDict[key_name];
		}

        var holder = Singleton<ResourceManager>.I.GetResource(asset_bundle_path);

        // A missing bundle or a missing clip returns null and is not cached, so the next call
        // tries the load again.
        if (holder == null)
        {
            Debug.LogError("Voice AssetBundle is not found : " + asset_bundle_path);
			return null;
        }

        if (!holder.Contains(path))
        {
            Debug.LogError(asset_bundle_path + " dose not contain : " + path);
			return null;
        }

        AudioClip clip = (AudioClip)holder.Load(path);

        Sounds.ClipDict.Add(key_name, clip);

        return clip;
    }
}
