/*
 * Fills the attached exSprite with an image downloaded through HTTPRequest2, then applies the
 * model's position offset and optional scale. StartLoadImage hides the object when there is no
 * path and can blank the sprite until the download ends. It calls the optional callback on both
 * success and failure.
 */
using UnityEngine;

[RequireComponent(typeof(exSprite))]
public class DynamicLoadableImageSprite : MonoBehaviour
{
    private exSprite sprite;

    private void Awake()
    {
        this.sprite = this.GetComponent<exSprite>();
    }

    public void StartLoadImage(ImageInfoModel imageInfoModel, bool hideOnStart=false, System.Action onLoadFinished = null)
    {
        if(imageInfoModel == null || string.IsNullOrEmpty(imageInfoModel.imagePath))
        {
            this.sprite.gameObject.SetActive(false);
            return ;
        }

        if(hideOnStart)
        {
            // A disabled renderer, transparent color and zero size keep the sprite invisible until
            // the texture arrives; on failure it stays that way.
            this.sprite.renderer.enabled = false;
            sprite.color = new Color(0,0,0,0);
            sprite.height = 0;
            sprite.width = 0;
            sprite.Commit();
        }

        int version = 1;
        // Versions of zero or below fall back to 1.
        if(imageInfoModel.imageVersion > 0)
        {
            version = imageInfoModel.imageVersion;
        }
        Singleton<HTTPRequest2>.I.LoadImage(imageInfoModel.imagePath, version, (Texture2D tex, string path) =>
        {
            if(tex == null)
            {
                if(onLoadFinished != null)
                {
                    onLoadFinished();
                }

                return ;
            }

            this.sprite.renderer.enabled = true;
            sprite.color = new Color(1,1,1,1);
            ExSpriteUtils.SetLoadedTexture(this.sprite, tex, ExSpriteUtils.SetTextureMethod.USE_TEXTURE_SIZE);
            // The offset is added to the current position, so loading into the same sprite twice
            // applies it twice.
            this.sprite.transform.localPosition += new Vector3(imageInfoModel.xOffset, imageInfoModel.yOffset);

            // Scale is applied only when both axes are positive; a model with zero scale keeps the
            // existing scale.
            if(imageInfoModel.xScale > float.Epsilon && imageInfoModel.yScale > float.Epsilon)
            {
                this.sprite.transform.localScale = new Vector3(imageInfoModel.xScale, imageInfoModel.yScale, 1);
            }

            if(onLoadFinished != null)
            {
                onLoadFinished();
            }
        }, null);
    }

    public void SetGrayScale(bool gray)
    {
        this.sprite.SetActiveGrayScale(gray);
    }
}
