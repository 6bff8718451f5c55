/*
 * Downloads a picture from a URL with WWW and shows it on a sprite, keeping a loading animation
 * visible while the request runs. The coroutine is started on HTTP.I, so it belongs to that object
 * rather than this one.
 */
using System.Collections;

using UnityEngine;

public class FacebookUserPictureSprite : MonoBehaviour {
    [SerializeField]
    private exSprite spriteUserPicture = null;

    [SerializeField]
    private GameObject loadingAnimation = null;
    

    private void Start() {
        loadingAnimation.SetActive(false);

        // The animation and the picture both start hidden until a load begins.
        spriteUserPicture.renderer.enabled = false;
    }

    /// <summary>
    /// Facebookのユーザーの画像を読み込む
    /// </summary>
    /// <param name="pictureUrl">画像のURL</param>
    public void LoadUserPicture(string pictureUrl) {
        // 画像ロードのメソッドにコルーチンがあるためスタートさせる
        HTTP.I.StartCoroutine(LoadFacebookUserPictureImage(pictureUrl));
    }

    #region Private Method

    /// <summary>
    /// Facebookユーザーの画像を読み込む
    /// </summary>
    /// <param name="pictureUrl">読み込む画像のURL</param>
    /// <returns>IEnumerator</returns>
    private IEnumerator LoadFacebookUserPictureImage(string pictureUrl) {
        Debug.Log("[FacebookUserPictureSprite] start : " + pictureUrl);

        // ローディング開始
        loadingAnimation.SetActive(true);

        // 画像を非表示
        spriteUserPicture.renderer.enabled = false;

        // WWWを利用して画像のロードを実行
        using (WWW www = new WWW(pictureUrl)) {
            // ロードが完了するまで待機
            while (!www.isDone) {
                // Polled once per frame until the request finishes.
                yield return null;
            }

            // 読み込んだ画像をTextureとして取得
            Texture2D image = www.textureNonReadable;

            // On a null texture the loading animation stays on and the picture stays hidden.
            if (image != null) {
                Debug.Log("[FacebookUserPictureSprite] complete : " + pictureUrl);

                // ローディング終了
                loadingAnimation.SetActive(false);

                // 読み込んだ画像をスプライトにセットする
                ExSpriteUtils.SetLoadedTexture(spriteUserPicture, image, ExSpriteUtils.SetTextureMethod.SCALE_AND_KEEP_ASPECT);
            }
        }
    }

    #endregion Private Method
}
