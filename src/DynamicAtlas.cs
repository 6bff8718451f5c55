/*
 * Static registry of texture atlases built at runtime and keyed by atlas name. Create packs a set
 * of textures into one square texture, wraps it in a material, and records each frame's UV
 * rectangle under the frame texture's name. GetAtlas looks an atlas up, and RemoveAtlas and
 * ClearAtlases drop registry entries.
 */
using System.Collections.Generic;

using UnityEngine;

public class DynamicAtlas {
    private static int padding = 1;

    private static Dictionary<string, DynamicAtlasInfo> dynamicAtlases = new Dictionary<string, DynamicAtlasInfo>();

    public static DynamicAtlasInfo GetAtlas(string atlasName) {
        DynamicAtlasInfo atlasInfo = default(DynamicAtlasInfo);

        // For a missing name, TryGetValue leaves the default value, so the caller receives that
        // value with only a warning logged.
        dynamicAtlases.TryGetValue(atlasName, out atlasInfo);

        if (atlasInfo.material != null) return atlasInfo;

        Debug.LogWarning("DynamicAtlas Not Found. AtlasName:" + atlasName);

        return atlasInfo;
    }

    public static void Create(Texture2D[] frames, string atlasName, int size = 512) {
        // Removing the name first lets Create replace an existing atlas; otherwise the
        // Dictionary.Add below would throw on a repeated name.
        RemoveAtlas(atlasName);

        DynamicAtlasInfo atlas = default(DynamicAtlasInfo);

        Texture2D tex = new Texture2D(size, size, TextureFormat.RGBA4444, false);
        // PackTextures returns UV-space rectangles in the same order as frames, leaving one pixel
        // between textures and capping the atlas at size.
        Rect[] uvs = tex.PackTextures(frames, padding, size);

        Material material = new Material(Shader.Find("ex2D/Alpha Blended"));
        material.name = "DynamicAtlas" + atlasName;
        material.mainTexture = tex;
        atlas.material = material;

        atlas.uvs = new Dictionary<string, Rect>();

        for (int i = 0; i < frames.Length; i++) {
            // Two frames with the same name make this Add throw.
            atlas.uvs.Add(frames[i].name, uvs[i]);

            Debug.Log("Creating DynamicAtlas Frames. FrameName:" + frames[i].name);
        }

        dynamicAtlases.Add(atlasName, atlas);

        Debug.Log("Created DynamicAtlas. AtlasName:" + atlasName);
    }

    public static void RemoveAtlas(string atlasName) {
        if (dynamicAtlases.ContainsKey(atlasName)) {
            dynamicAtlases.Remove(atlasName);
            Debug.Log("Remove DynamicAtlas. Name:" + atlasName);
        }
    }

    public static void ClearAtlases() {
        dynamicAtlases.Clear();
    }
}
