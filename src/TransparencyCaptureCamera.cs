/*
 * Captures square PNGs of the camera view: C takes one shot, and V takes three shots 30 frames
 * apart. Start raises the quality level and anti-aliasing and saves the previous values. Each
 * capture renders only layer 0 through TransparencyCapture, plus a layer-9-only pass when the
 * model viewer reports particle effects. It writes the files under the temporary cache path, then
 * restores the culling mask and quality. The capturing flag blocks key presses from starting
 * another capture until one finishes.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TransparencyCaptureCamera : MonoBehaviour {
    // カメラに張り付けると C キーで撮影、V キーで連続撮影できます。

    private Transform cameraTransform;

    [SerializeField]
    private float Resolution = 2048;

    private int defaultQuality;
    private int defaultAntiAliasing;

    private bool capturing = false;

    void Start() {
        defaultAntiAliasing = QualitySettings.antiAliasing;
        defaultQuality = QualitySettings.GetQualityLevel();

        QualitySettings.SetQualityLevel(5);
        QualitySettings.antiAliasing = 8;

        this.cameraTransform = this.transform;
    }

    public IEnumerator Capture() {
        // The time plus frameCount modulo 60 keeps names apart for shots taken within the same
        // second.
        string fileHeader = string.Format("ScreenShot_{0:MM-dd_hh-mm-ss}-" + Mathf.Repeat(Time.frameCount, 60), DateTime.Now);

        int defaultMask = this.camera.cullingMask;

        Rect rect = new Rect(0, 0, Resolution, Resolution);

        // レイヤー0のみ描画
        this.camera.cullingMask = 1;

        // Waiting for the end of the frame lets that frame's rendering finish before the capture
        // renders and reads.
        yield return new WaitForEndOfFrame();
        var albedo = TransparencyCapture.Capture(rect);
        WritePng(albedo, fileHeader + "_Albedo.png");

        //エフェクトがあった場合は取得
        if (Singleton<SSB_ModelViewer>.I.HasParticleEffects) {
            // This pass draws only layer 9, without layer 0.
            this.camera.cullingMask = 1 << 9;
            yield return new WaitForEndOfFrame();
            var alpha = TransparencyCapture.Capture(rect);
            WritePng(alpha, fileHeader + "_Effect.png");
            UnityEngine.Object.Destroy(alpha);
        }

        this.camera.cullingMask = defaultMask;

        UnityEngine.Object.Destroy(albedo);

        // This restores the saved quality and anti-aliasing, so later captures run at those
        // values.
        OnDisable();

        capturing = false;
    }

    IEnumerator CaptureContinuous(int count, int interval) {
        for (int i = 0; i < count; i++) {
            // Yielding the started coroutine waits for each capture to finish before the frame
            // interval.
            yield return StartCoroutine(Capture());
            if (i < count - 1) {
                for (int j = 0; j < interval; j++) {
                    yield return null;
                }
            }
        }
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.C) && !capturing) {
            capturing = true;
            StartCoroutine(this.Capture());
        }

        if (Input.GetKeyDown(KeyCode.V) && !capturing)
        {
            capturing = true;
            StartCoroutine(this.CaptureContinuous(3, 30));
        }
    }

    void WritePng(Texture2D tex, string fileName) {
        string cachepath = System.IO.Path.Combine(Application.temporaryCachePath, fileName);
        byte[] pngData = tex.EncodeToPNG();
        File.WriteAllBytes(cachepath, pngData);
    }

    void OnDisable() {
        QualitySettings.SetQualityLevel(defaultQuality);
        QualitySettings.antiAliasing = defaultAntiAliasing;
    }
}
