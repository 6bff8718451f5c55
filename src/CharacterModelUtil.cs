/*
 * Reassigns shaders on a model's materials to give them a rarefy or outline look, a stone look or
 * a frozen look. Each public method first rejects bad input through CheckErrorModel, reduces a
 * path-style model name to its last segment, then walks every material and changes mainly those
 * whose header, the text before the first '_', matches the model's header. The rarefy shaders and
 * the distortion texture are loaded from Resources on first use and kept in static fields shared
 * by all calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class CharacterModelUtil
{
    private const int RAREFY_SEPARATED_INDEX = 4;
    private const string BODY_ID = "b";
    private const string HEAD_ID = "h";
    private const string WEAPON_ID = "w";
    private const string ENEMY_ID = "e";

    private const char SEPARATOR = '_';

    private const string RAREFY_SHADER_NAME = "Custom/UnlitRarefy";
    private const string RAREFY_INGAME_SHADER_NAME = "Custom/UnlitRarefyInGame";
    private const string DEFAULE_SHADER_NAME = "Unlit/Texture";
    private const string STONE_SHADER_NAME = "Unlit/Custom Stone";
    private const string FROZEN_SHADER_NAME = "ShurikenMagic/TransparentRim";
    private const string DISTORTION_PATH = "Effects/body_eff_tex/distortion_tex";

    private static Shader rarefyShader;
    private static Shader rarefyInGameShader;
    private static Texture distortion;

    /// <summary>
    /// Returns false without changing anything when CheckErrorModel rejects the input, otherwise
    /// true. useScaleModifier both selects the outline variant and attaches or re-initializes
    /// UnlitRarefyScaleModifier on each renderer with a processed material.
    /// </summary>
    public static bool CheckAndSetRarefyShader(string modelName, IEnumerable<Renderer> renderers, bool useScaleModifier = true)
    {
        if (CheckErrorModel(modelName, renderers))
        {
            return false;
        }

        // Format /${魔神名}/${モデル名}形式のモデル名をモデル名単体の文字列にしている
        // 例 : /魔神/b9100_2050_01 → b9100_2050_01
        if (modelName.Contains("/"))
        {
            modelName = modelName.Split(new char[] { '/' }).LastOrDefault();
        }

        // すべてのマテリアルをチェックして、ラリファイ、音符シェーダーを適用する。
        foreach (var renderer in renderers)
        {
            // sharedMaterials are edited in place, so changes reach every renderer using the same
            // material asset.
            foreach (Material material in renderer.sharedMaterials)
            {
                // 音符エフェクトの場合 マテリアルの型を見ずにシェーダー名が一致する場合、シェーダーをリセットしてラリファイシェーダーを適用させない
                var isParticle = false;
                // A material from another model goes on only if its renderer counts as a particle
                // and already uses the rarefy shader; other particle materials get their shader
                // looked up again by name and are skipped.
                if (ParseHeader(modelName) != ParseHeader(material.name))
                {
                    var rendererExists = renderer is Renderer;
                    if (rendererExists && renderer.transform)
                    {
                        isParticle = renderer.transform.GetComponentTreeUp<ParticleSystem>(3) != null;
                    }

                    if (isParticle && !material.shader.name.Equals(RAREFY_SHADER_NAME))
                    {
                        material.shader = Shader.Find(material.shader.name);
                        isParticle = false;
                    }

                    if (!isParticle)
                    {
                        continue;
                    }
                }

                // Rarefy is on when the model name's fifth '_' field is "1", or for the particle
                // materials let through above.
                var useRarefyShader = NeedUseRarefyShader(modelName) ? true : isParticle;

                var drawOutline = useScaleModifier;
                ReplaceShader(material, drawOutline, useRarefyShader);

                if (useScaleModifier)
                {
                    // Runs once per processed material, so a renderer with several matches hits
                    // the Init branch of AddScaleModifier on later passes.
                    AddScaleModifier(renderer.gameObject);
                }
            }
        }

        return true;
    }

    public static bool ReplaceStoneShader(string modelName, IEnumerable<Renderer> renderers, bool isShareMat = true)
    {
        if (CheckErrorModel(modelName, renderers))
        {
            return false;
        }

        // Format /${魔神名}/${モデル名}形式のモデル名をモデル名単体の文字列にしている
        // 例 : /魔神/b9100_2050_01 → b9100_2050_01
        if (modelName.Contains("/"))
        {
            modelName = modelName.Split(new char[] { '/' }).LastOrDefault();
        }

        foreach (var renderer in renderers)
        {
            // materials, unlike sharedMaterials, gives this renderer its own copies, so
            // isShareMat=false keeps the change off other renderers.
            var materials = isShareMat ? renderer.sharedMaterials : renderer.materials;
            foreach (Material material in materials)
            {
                if (ParseHeader(modelName) != ParseHeader(material.name))
                {
                    continue;
                }

                material.shader = Shader.Find(STONE_SHADER_NAME);
                material.SetFloat("_Progress", 1);

            }
        }

        return true;
    }

    public static bool ReplaceFrozenShader(string modelName, IEnumerable<Renderer> renderers, bool isShareMat = true)
    {
        if (CheckErrorModel(modelName, renderers))
        {
            return false;
        }

        // Format /${魔神名}/${モデル名}形式のモデル名をモデル名単体の文字列にしている
        // 例 : /魔神/b9100_2050_01 → b9100_2050_01
        if (modelName.Contains("/"))
        {
            modelName = modelName.Split(new char[] { '/' }).LastOrDefault();
        }

        foreach (var renderer in renderers)
        {
            var materials = isShareMat ? renderer.sharedMaterials : renderer.materials;
            foreach (Material material in materials)
            {
                if (ParseHeader(modelName) != ParseHeader(material.name))
                {
                    continue;
                }

                material.shader = Shader.Find(FROZEN_SHADER_NAME);
                material.SetColor("_RimColor", new Color(0.2578125f, 0.6328125f, 0.78515625f, 0.5f));
                material.SetColor("_InnerColor", new Color(0.28515625f, 0.44140625f, 0.703125f, 0.5f));
                material.SetFloat("_InnerColorPower", 0.35f);
                material.SetFloat("_RimPower", 1);
                material.SetFloat("_AlphaPower", 0);
                material.SetFloat("_AllPower", 2.2f);

            }
        }

        return true;
    }

    /// <summary>
    /// Returning true means stop. The weapon-less name is compared before any path stripping, so
    /// only the exact bare name matches; renderers is enumerated once by Any.
    /// </summary>
    private static bool CheckErrorModel(string modelName, IEnumerable<Renderer> renderers)
    {
        // ブキなし
        if (modelName == "w_g_1000_01")
        {
            Debug.Log("No Weapon");

            return true;
        }

        if (!renderers.Any())
        {
            Debug.Log("Renderer not found".Color(Color.yellow));

            return true;
        }

        if (string.IsNullOrEmpty(modelName))
        {
            Debug.LogWarning("model name is empty");
            return true;
        }

        return false;
    }

    private static void AddScaleModifier(GameObject target)
    {
        // Adds the modifier when absent; an existing one is re-initialized with Init instead of
        // being duplicated.
        var modifier = target.GetComponent<UnlitRarefyScaleModifier>();
        if (modifier == null)
        {
            target.AddComponent<UnlitRarefyScaleModifier>();
        }
        else
        {
            modifier.Init();
        }
    }

    private static void ReplaceShader(Material mat, bool useOutline, bool needUseRarefy)
    {
        // 滲み透明なし && アウトラインなし
        if (!needUseRarefy && !useOutline)
        {
            mat.shader = Shader.Find(DEFAULE_SHADER_NAME);
            return;
        }

        if (!useOutline)
        {
            if (rarefyInGameShader == null)
            {
                rarefyInGameShader = Resources.Load("Shaders/UnlitRarefyInGame") as Shader;
            }
            mat.shader = rarefyInGameShader;
            SetMaterialProperties(mat, needUseRarefy);
        }
        else if (useOutline)
        {
            if (rarefyShader == null)
            {
                rarefyShader = Resources.Load("Shaders/UnlitRarefy") as Shader;
            }
            mat.shader = rarefyShader;
            SetMaterialProperties(mat, needUseRarefy);
            mat.SetFloat("_Outline", 0.003f);
        }
    }

    private static void SetMaterialProperties(Material mat, bool rarefy)
    {
        // An _Intensity already at 0 forces rarefy off, and when rarefy is off a nonzero intensity
        // is zeroed, so intensity stays nonzero only if it was nonzero and rarefy was requested.
        if (mat.GetFloat("_Intensity") == 0)
        {
            rarefy = false;
        }
        else if (!rarefy)
        {
            mat.SetFloat("_Intensity", 0);
        }

        if (rarefy)
        {
            if (distortion == null)
            {
                distortion = Resources.Load(DISTORTION_PATH) as Texture;
            }

            // An existing _Distortion texture is kept; the shared one is assigned only when none
            // is set.
            if (mat.GetTexture("_Distortion") == null)
            {
                mat.SetTexture("_Distortion", distortion);
            }
        }
    }

    private static bool NeedUseRarefyShader(string modelName)
    {
        // For example x_1_2_3_1 splits into five parts and part 4 is "1", so true; b9100_2050_01
        // has three parts and returns false.
        string[] separatedName = modelName.Split(new char[] { '_' });
        if (separatedName.Length <= RAREFY_SEPARATED_INDEX)
        {
            return false;
        }

        // 5つ目が「1」ならばラリファイ対象
        if (separatedName[RAREFY_SEPARATED_INDEX] == "1")
        {
            return true;
        }


        return false;
    }

    private static string ParseHeader(string name)
    {
        // b9100_2050_01 gives b9100; a name with no '_' is returned whole.
        return name.Split(SEPARATOR).FirstOrDefault();
    }
}
