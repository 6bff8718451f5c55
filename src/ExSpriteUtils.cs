using UnityEngine;

/// <summary>
/// Puts a texture loaded at run time on a sprite.
/// </summary>
public static class ExSpriteUtils
{
	public enum SetTextureMethod
	{
		/// <summary>The sprite takes the texture's size.</summary>
		USE_TEXTURE_SIZE,
		/// <summary>The texture fits into the sprite's size, keeping its aspect ratio.</summary>
		SCALE_AND_KEEP_ASPECT,
	}

	public static void SetLoadedTexture(exSprite sprite, Texture2D texture, SetTextureMethod method)
	{
		sprite.renderer.material.mainTexture = texture;
		sprite.customSize = true;
		if (method == SetTextureMethod.USE_TEXTURE_SIZE || sprite.width <= 0f || sprite.height <= 0f) {
			sprite.width = texture.width;
			sprite.height = texture.height;
		} else {
			float scale = Mathf.Min(sprite.width / texture.width, sprite.height / texture.height);
			sprite.width = texture.width * scale;
			sprite.height = texture.height * scale;
		}
		sprite.Commit();
	}
}
