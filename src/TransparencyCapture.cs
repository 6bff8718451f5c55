/*
 * Builds a transparent capture from Camera.main by rendering three times into one temporary
 * RenderTexture, over black, white and gray backgrounds. Per pixel, alpha comes from the
 * brightness difference between the black and white renders, and colour comes from the gray
 * render. Afterwards the camera's clear flags, background colour and target texture are restored,
 * the active render texture is reset, and the intermediate textures are destroyed. The caller owns
 * the returned texture.
 */
using System.IO;
using UnityEngine;

public class TransparencyCapture {
    /// <summary>
    /// キャプチャ（アルファ込み）
    /// </summary>
    public static Texture2D Capture(Rect rect) {
        Camera camera = Camera.main;
        Texture2D tex;
        CameraClearFlags orgClearFlags = camera.clearFlags;
        Color orgBackgroundColor = camera.backgroundColor;
        camera.clearFlags = CameraClearFlags.SolidColor;

        // とりあえずに対象カメラに描画させておく
        var rt = new RenderTexture((int)rect.width, (int)rect.height, 24);
        camera.targetTexture = rt;
        camera.backgroundColor = Color.black;
        camera.Render();
        // ReadPixels in CaptureView reads from the active render texture, so this must be set
        // before the first read.
        RenderTexture.active = rt;

        // カメラから、黒いバックで描画したテクスチャをもらう
        Texture2D cameraTexWhite = CaptureView(rect);

        camera.backgroundColor = Color.white;
        camera.Render();
        Texture2D cameraTexBlack = CaptureView(rect);

        // グレーのバックで描画したテクスチャ
        camera.backgroundColor = Color.gray;
        camera.Render();
        Texture2D cameraTexGray = CaptureView(rect);

        for (int wi = 0; wi < cameraTexBlack.width; wi++) {
            for (int hi = 0; hi < cameraTexBlack.height; hi++) {

                var blackBgPixel = cameraTexWhite.GetPixel(wi, hi);
                var whiteBgPixel = cameraTexBlack.GetPixel(wi, hi);
                var grayBgPixel = cameraTexGray.GetPixel(wi, hi);

                // Pixels equal to Color.clear in the black render are skipped and keep the
                // white-background value.
                if (blackBgPixel != Color.clear) {
                    cameraTexBlack.SetPixel(wi, hi, GetColor(blackBgPixel, whiteBgPixel, grayBgPixel));
                }
            }
        }
        // Apply uploads the SetPixel changes to the texture.
        cameraTexBlack.Apply();

        tex = cameraTexBlack;

        Object.DestroyImmediate(cameraTexWhite);
        Object.DestroyImmediate(cameraTexGray);

        camera.targetTexture = null;
        RenderTexture.active = null;
        Object.DestroyImmediate(rt);
        camera.backgroundColor = orgBackgroundColor;
        camera.clearFlags = orgClearFlags;

        return tex;
    }

    /// <summary>
    /// スクリーンショット
    /// </summary>
    public static Texture2D CaptureScreenShot() {
        return Capture(new Rect(0, 0, Screen.width, Screen.height));
    }

    public static void CaptureScreenShot(string pFileName) {
        // キャプチャしてファイル保存ができる暫定版
        var tex = CaptureScreenShot();

        try {
            using (FileStream savedFile = new FileStream(pFileName, FileMode.Create)) {
                var bw = new BinaryWriter(savedFile);
                bw.Write(tex.EncodeToPNG());
            }
        }
        finally {
            // The captured texture is destroyed even if writing the file throws.
            Object.DestroyImmediate(tex);
        }
    }

    /// <summary>
    /// 黒背景と白背景の差分からアルファを求め、グレー背景の色と合わせる
    /// </summary>
    static Color GetColor(Color blackBgPixel, Color whiteBgPixel, Color grayBgPixel) {
        float blackBgPixelValue = Mathf.Max(blackBgPixel.r, blackBgPixel.g, blackBgPixel.b);
        float whiteBgPixelValue = Mathf.Max(whiteBgPixel.r, whiteBgPixel.g, whiteBgPixel.b);

        float alpha = CalculateAlpha(blackBgPixelValue, whiteBgPixelValue);

        return new Color(grayBgPixel.r, grayBgPixel.g, grayBgPixel.b, alpha);
    }
    /// <summary>
    /// アルファ計算はここで行う
    /// </summary>
    static float CalculateAlpha(float blackBgPixelValue, float whiteBgPixelValue) {
        // Opaque: 0.6 on both backgrounds gives 1. Empty: 0 on black and 1 on white gives 0.
        // Half-covered: 0.25 and 0.75 gives 0.5.
        return (1f + blackBgPixelValue - whiteBgPixelValue);
    }

    private static Texture2D CaptureView(Rect rect)
    {
        int width = (int)rect.width;
        int height = (int)rect.height;
        var tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
        // This copies the rect from the active render target into the texture at (0,0).
        tex.ReadPixels(rect, 0, 0, false);
        return tex;
    }
}
