/*
 * Finds a monster thumbnail from a CHARA_TYPE and variation number and applies it to an exSprite.
 * The texture name comes from GetThumbnailName and is looked up first in the serialized
 * MonsterThumbnails list. If it is not found there, it is downloaded from "monster/" plus that
 * name through HTTPRequest2 and kept in a per-path dictionary for later calls. Applying a texture
 * also resizes the sprite to the texture's pixel size.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MonsterThumbnailHelper : Singleton<MonsterThumbnailHelper>
{
	[SerializeField]
	private MonsterThumbnails thumbnailList;

	private const string ImageHeader = "enemy_img_";
	private Dictionary<string, Texture2D> m_ThumbnailCacheDict = new Dictionary<string, Texture2D>();

	protected override void Initialize ()
	{
		
	}

	public Texture2D GetThumbnail(CHARA_TYPE type, int variationNo)
	{
		var thumb = new Texture2D(0, 0, TextureFormat.RGBA4444, false);
		var thumbName = GetThumbnailName(type, variationNo);
		// Linear search by texture name; the first match wins, and null results if none matches.
		thumb = thumbnailList.thumbnails.Where((t)=>
		                                       {
			return t.name == thumbName;
		})
			.FirstOrDefault();
		if (thumb != null)
		{
			return thumb;
		}

		Debug.LogWarning("Monster Thumbnail Not Found. : " + "enemy_img_" + type.ToString());
		return null;
	}
    
    ///<summary>
    ///サムネイル名称を取得
    ///</summary>
    private string GetThumbnailName(CHARA_TYPE type, int variationNo)
    {
		string targetFile = null;
		if (type == CHARA_TYPE.ENEMY || type == CHARA_TYPE.KING_SHADOW)
		{
			// Only the last three digits count: 1005 gives 5 and the SHADOW name, 2015 gives 15
			// and the ENEMY name, and 1030 gives 30, so the method returns null.
			int reminder = variationNo % 1000;
			if (reminder <= 9)
			{
				targetFile = ImageHeader + "SHADOW";
			}
			else if (reminder <= 26)
			{
				targetFile = ImageHeader + CHARA_TYPE.ENEMY.ToString();
			}
		}
		else
		{
			// All other types use their enum name directly.
			targetFile = ImageHeader + type.ToString();
		}

		return targetFile;
    }

	public void SetTexture(exSprite enemyThumb, CHARA_TYPE type, int variationNo)
	{
		var thumb = GetThumbnail(type, variationNo);
		if (thumb != null)
		{
			SetTexture(enemyThumb, thumb);
			return;
		}

		//Download textures
		string path = GetThumbnailPath(type, variationNo);
		Texture2D cacheTexture = null;
		// The cache is filled only when a download's callback runs, so a call made before that
		// sends another request.
		if (m_ThumbnailCacheDict.TryGetValue(path, out cacheTexture))
		{
			SetTexture(enemyThumb, cacheTexture);
		}
		else
		{
			Singleton<HTTPRequest2>.I.LoadImage(path, (texture, image_path) =>
			{
				SetTexture(enemyThumb, texture);
				m_ThumbnailCacheDict[path] = texture;
			}, null, 0f, false);
		}
	}

	public void SetTexture(exSprite enemyThumb, Texture2D texture)
	{
		// The sprite gets its own material instance, and its size is set to the texture's pixel
		// size.
		enemyThumb.renderer.material.mainTexture = texture;
		enemyThumb.width = texture.width;
		enemyThumb.height = texture.height;
		enemyThumb.Commit();
	}

	private string GetThumbnailPath(CHARA_TYPE type, int variationNo)
	{
		return "monster/" + GetThumbnailName(type, variationNo);
	}
}
