/*
 * Switches the materials of a GUI character model to the model-viewer shader. Each shared material
 * is matched to the model by the prefix before the first underscore. Matching materials get the
 * viewer shader, a fixed outline width and rarefy settings, with the rarefy choice taken from the
 * fifth underscore-separated part of the model name. Non-matching materials switch only when their
 * current shader name contains "Rarefy" or "Unlit/Texture". The viewer shader and distortion
 * texture are cached in static fields on first use and shared by all later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public static class SSB_ModelViewerUtil {
    /// <summary>
    /// モデル名を分割したとき、レアリティ指定位置に存在するインデックス
    /// </summary>
    const int RAREFY_SEPARATED_INDEX = 4;
    const string BODY_ID = "b";
    const string HEAD_ID = "h";
    const string WEAPON_ID = "w";
    const string ENEMY_ID = "e";
    const char SEPARATOR = '_';
    const string RAREFY_SHADER_NAME = "Custom/ModelViewer";
    const string DEFAULE_SHADER_NAME = "Unlit/Texture";
    const string DISTORTION_PATH = "Effects/body_eff_tex/distortion_tex";

    static Shader rarefyShader;
    static Shader rarefyInGameShader;
    static Texture distortion;

    /// <summary>
    /// guiモデルのビューワーシェーダー切り替え
    /// </summary>
    public static void CheckAndSetRarefyShader(string modelName, IEnumerable<Renderer> renderers) {
        // This model name returns before renderers or materials are touched, so none of its
        // materials change.
        if (modelName == "w_g_1000_01") {
            Debug.Log("No Weapon");
            return;
        }

        if (!renderers.Any()) {
            Debug.LogWarning("Renderer not found");
            return;
        }

        if (String.IsNullOrEmpty(modelName)) {
            Debug.LogWarning("model name is empty");
            return;
        }

        // Only the text after the last slash is kept, so a resource path compares like a bare
        // model name.
        if (modelName.Contains("/")) {
            modelName = modelName.Split('/').LastOrDefault();
        }

        foreach (var renderer in renderers) {
            foreach (var mat in renderer.sharedMaterials) {
                // Example: model "b_x_y_z_1" has prefix "b", and material "h_face" has prefix "h",
                // so this material takes the non-matching branch.
                if (ParseHeader(modelName) != ParseHeader(mat.name)) {
                    if (mat.shader.name.Contains("Rarefy") || mat.shader.name.Contains(DEFAULE_SHADER_NAME)) {
                        mat.shader = Shader.Find(RAREFY_SHADER_NAME);
                    }
                    continue;
                }

                bool useRarefy = NeedUseRarefyShader(modelName);
                Debug.Log("ReplaceShader" + modelName);
                // Shared materials are changed in place, so every renderer using the same material
                // asset sees the new shader.
                ReplaceShader(mat, true, useRarefy);
            }
        }
    }

    static void ReplaceShader(Material mat, bool useOutline, bool needUseRarefy) {
        if (rarefyShader == null) {
            rarefyShader = Shader.Find(RAREFY_SHADER_NAME);
        }

        mat.shader = rarefyShader;
        SetMaterialProperties(mat, needUseRarefy);

        mat.SetFloat("_Outline", 0.003f);
    }

    /// <summary>
    /// A material whose _Intensity is 0 never gets rarefy, even when requested. A nonzero
    /// _Intensity is forced to 0 when rarefy is not requested. The distortion texture only fills an
    /// empty _Distortion slot.
    /// </summary>
    static void SetMaterialProperties(Material mat, bool rarefy) {
        if (mat.GetFloat("_Intensity") == 0) {
            rarefy = false;
        }
        else {
            if (!rarefy) {
                mat.SetFloat("_Intensity", 0);
            }
        }

        if (rarefy) {
            if (distortion == null) {
                distortion = Resources.Load(DISTORTION_PATH) as Texture;
            }
            if (mat.GetTexture("_Distortion") == null) {
                mat.SetTexture("_Distortion", distortion);
            }
        }
    }

    static bool NeedUseRarefyShader(string modelName){
        var splitName = modelName.Split(SEPARATOR);
        // Example: "b_x_y_z_1" splits into five parts and index 4 is "1", so the result is true.
        // "b_x_y_z" has four parts, so the result is false.
        if (splitName.Length <= RAREFY_SEPARATED_INDEX) {
            return false;
        }

        if(splitName[RAREFY_SEPARATED_INDEX] == "1") {
            return true;
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// モデル名から接頭文字列を取得
    /// </summary>
    static string ParseHeader(string name) {
        // Split returns at least one element, so a name without an underscore is returned whole.
        return name.Split(SEPARATOR).FirstOrDefault();
    }
}
