/*
 * Runs the shake-the-bottle scene that leads to the synthesis result. Loading sets up the cameras,
 * the bottle and the powder menu, and opening plays the bottle's entrance. When the bottle
 * appears, the selected items are spawned inside it. When its animation ends, touches are accepted
 * and an auto-shake coroutine starts brightening the background. Each fast enough drag counts as a
 * shake and spawns coloured powder of rising intensity. Either enough shakes or the scene timer
 * starts a single white-out; after it, enhance mode sends a compo request with the shake count
 * before the result transition, and other modes go straight to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Menu_GouseiShaker : EX2D_GUIController
{

    /// <summary>
    /// Seconds on the auto-shake clock after which the scene moves to the result by itself. The
    /// first manual shake takes one second off that clock, so the scene runs longer.
    /// </summary>
    private const float sceneDuration = 2.0f;
    /// <summary>
    /// Added to the powder intensity after each shake. Starting from 0, the 23rd shake spawns at
    /// 0.99 and then lifts the intensity to 1.035, which passes 1.0 and ends the scene early.
    /// </summary>
    private const float intensityDelta = 0.045f;
    private const float backgroundColorThreshold = 0.9f;

    public Menu_GouseiPowderSpawn menu_GouseiPowderSpawn;
    [SerializeField]
    private PrefabLocator itemShakeBottleLocator;
    [SerializeField]
    private Camera perspectiveCamera;
    [SerializeField]
    private Transform bottleDummyTransform;
    [SerializeField]
    private GameObject textTapMe;

    private GOUSEI_MODE gouseiMode;
    private EquipmentModel baseEquipmentModel;
    /// <summary>
    /// Item-to-count map. It is handed to the bottle when the bottle appears and, in enhance mode,
    /// to the compo request.
    /// </summary>
    private Dictionary<ItemModel, int> selectedItems;
    /// <summary>
    /// Counts accepted shakes and is sent with the compo request.
    /// </summary>
    private int shakeCount;

    private float currentLightIntensity;
    private Vector3 touchStartedPositionOnBottle;

    /// <summary>
    /// Gate for all three touch handlers; it stays false until the bottle's animation finishes.
    /// </summary>
    private bool bottleAnimationFinished;
    /// <summary>
    /// Cooldown flag: each shake clears it, and EnableShake sets it again 0.1 s later.
    /// </summary>
    private bool isShakable;
    /// <summary>
    /// Set by the first manual shake and cleared only by Initialize. From then on, the auto-shake
    /// loop stops spawning white powder and stops brightening the background.
    /// </summary>
    private bool shaking;
    /// <summary>
    /// Keeps the white-out from starting twice, whether it comes from the shake count or from the
    /// timer.
    /// </summary>
    private bool goingToResult;
    /// <summary>
    /// Auto-shake clock in seconds, advanced by each coroutine step's interval.
    /// </summary>
    private float elapsedTime;

    public void SetGouseiMode(GOUSEI_MODE mode)
    {
        gouseiMode = mode;
    }

    public void SetBaseEquipmentModel(EquipmentModel baseEquipment)
    {
        baseEquipmentModel = baseEquipment;
    }

    public void SetSelectedItems(Dictionary<ItemModel, int> selected)
    {
        selectedItems = selected;
    }

    private void Initialize()
    {
        menu_GouseiPowderSpawn = GUIManager.GetMenu<Menu_GouseiPowderSpawn>();
        menu_GouseiPowderSpawn.Open();
        menu_GouseiPowderSpawn.Initialize();
        menu_GouseiPowderSpawn.SetSpawnCenter(bottleDummyTransform);
        menu_GouseiPowderSpawn.SetWhiteBoardLayer(LayerMaskDef.GUI);

        // Rendering switches to this screen's perspective camera with a black background; OnClosed
        // gives rendering back to the GUI perspective camera.
        bottleDummyTransform.position = Vector3.zero;
        perspectiveCamera.enabled = true;
        perspectiveCamera.backgroundColor = Color.black;
        GUIManager.I.GUIPerspectiveCamera.enabled = false;
        ToggleTransformTweener tweener = perspectiveCamera.GetComponent<ToggleTransformTweener>();
        tweener.Init();
        perspectiveCamera.GetComponent<GouseiBottleCameraDolly>().ResetPosition();

        itemShakeBottleLocator.GetComponent<GouseiBottleRotator>().Init();

        var itemShakeBottle = itemShakeBottleLocator.GetInstance<GouseiItemShakeBottle>();
        itemShakeBottle.Init();

        var bottleAnimationPlayer = itemShakeBottle.gameObject.GetComponent<GouseiBottleAnimationPlayer>();
        bottleAnimationPlayer.Init();
        // Handlers are removed before they are added, so running Initialize again does not
        // subscribe them twice.
        bottleAnimationPlayer.AppearingAnimationFinished -= OnBottleAppeared;
        bottleAnimationPlayer.AppearingAnimationFinished += OnBottleAppeared;
        bottleAnimationPlayer.AnimationFinished -= OnBottleAnimationFinished;
        bottleAnimationPlayer.AnimationFinished += OnBottleAnimationFinished;
        bottleAnimationFinished = false;

        isShakable = false;
        shaking = false;
        goingToResult = false;
        currentLightIntensity = 0.0f;
        textTapMe.SetActive(true);
        shakeCount = 0;
    }

    private void ShowViews()
    {
        ShowBottle();
        GUIManager.GetMenu<Menu_Title>().Close();
        GUIManager.CloseFooter();
    }

    protected override void LoadAPIData()
    {
        Initialize();
    }

    /// <summary>
    /// Until the bottle has finished animating, touches return false and reach neither the rotator
    /// nor the camera dolly.
    /// </summary>
    protected override bool OnTouchBegan(Vector3 inputPosition)
    {
        if (!bottleAnimationFinished)
        {
            return false;
        }

        var rotator = itemShakeBottleLocator.GetComponent<GouseiBottleRotator>();
        rotator.OnTouchBegan(inputPosition);

        perspectiveCamera.GetComponent<GouseiBottleCameraDolly>().OnTouchBegan(inputPosition);

        return true;
    }

    protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
    {
        if (!bottleAnimationFinished)
        {
            return false;
        }

        var rotator = itemShakeBottleLocator.GetComponent<GouseiBottleRotator>();
        rotator.OnTouchMoved(inputPosition, deltaPosition);
        perspectiveCamera.GetComponent<GouseiBottleCameraDolly>().OnTouchMoved(inputPosition, deltaPosition);

        // Moves the powder spawn centre, which Initialize set to this transform, under the finger
        // by converting the screen point at the bottle locator's local z.
        bottleDummyTransform.position = GUIManager.I.GUICamera.ScreenToWorldPoint(Vector3Utils.MergeZ(inputPosition, itemShakeBottleLocator.transform.localPosition.z));

        // Moves of 2.7 or less are ignored. Power is the move length in sixteenths of screen
        // height, capped at 1.5. For example, at a height of 1920 the unit is 120, so a move of 60
        // gives 0.5 and a move of 180 or more gives 1.5.
        if (isShakable && deltaPosition.magnitude > 2.7f)
        {
            Shake(Mathf.Clamp(deltaPosition.magnitude / (Screen.height / 16f), 0.0f, 1.5f), deltaPosition);
        }

        return base.OnTouchMoved(inputPosition, deltaPosition);
    }

    protected override bool OnTouchEnded(Vector3 inputPosition)
    {
        if (!bottleAnimationFinished)
        {
            return false;
        }

        var rotator = itemShakeBottleLocator.GetComponent<GouseiBottleRotator>();
        rotator.OnTouchReleased(inputPosition);
        perspectiveCamera.GetComponent<GouseiBottleCameraDolly>().OnTouchReleased(inputPosition);

        return true;
    }

    public override void OnEscape()
    {
    }

    private void OnBackButtonPressed()
    {
    }

    public override void OnOpened()
    {
        base.OnOpened();
        ShowViews();
        Sounds.I.FadeOutBGM(0.5f);
    }

    protected override void PlayCloseAnimation(string animationName)
    {
        base.PlayCloseAnimation(animationName);

        EX2D_GUITransition.ExecAnimation(this.gameObject, animationName);
    }

    /// <summary>
    /// Reverses the camera switch made in Initialize.
    /// </summary>
    public override void OnClosed()
    {
        perspectiveCamera.enabled = false;
        GUIManager.I.GUIPerspectiveCamera.enabled = true;
    }

    public override void OnOrientationChanged(OrientationManager.Orientation orientation)
    {
        base.OnOrientationChanged(orientation);
    }

    private void ShowBottle()
    {
        var bottle = itemShakeBottleLocator.GetInstance<GouseiBottleAnimationPlayer>();
        bottle.Play();
    }

    private void OnBottleAppeared()
    {
        var itemShakeBottle = itemShakeBottleLocator.GetInstance<GouseiItemShakeBottle>();
        itemShakeBottle.SpawnItems(selectedItems);
    }

    /// <summary>
    /// Starts interactive play: it enables touch, shaking, the dolly and the rotator, and starts
    /// the auto-shake clock from zero.
    /// </summary>
    private void OnBottleAnimationFinished()
    {
        perspectiveCamera.GetComponent<ToggleTransformTweener>().PlayTween(
            "Normal", null
            );
        bottleAnimationFinished = true;
        isShakable = true;

        var dolly = perspectiveCamera.GetComponent<GouseiBottleCameraDolly>();
        dolly.ResetPosition();
        dolly.SetEnabale(true);

        itemShakeBottleLocator.GetComponent<GouseiBottleRotator>().SetEnabale(true);

        StartAutoShake(0.2f);
    }

    private void OnCameraTweenFinished(GameObject obj)
    {
    }

    /// <summary>
    /// Power only drives the bottle punch. Powder strength comes from currentLightIntensity, which
    /// the first call resets to 0 and each accepted shake raises by intensityDelta.
    /// </summary>
    private void Shake(float power, Vector3 bottleVelocity)
    {
        if (!shaking)
        {
            currentLightIntensity = 0.0f;
            elapsedTime -= 1;
        }

        shaking = true;

        // shaking has already been set at this point, even when the cooldown rejects this call.
        if (!isShakable)
        {
            return;
        }

        shakeCount++;
        textTapMe.SetActive(false);

        var itemShakeBottle = itemShakeBottleLocator.GetInstance<GouseiItemShakeBottle>();
        itemShakeBottle.Punch(power);

        // Each channel is drawn from 0.25 to 1, so no channel of the powder colour goes below a
        // quarter brightness.
        Color spawnedColor = new Color(UnityEngine.Random.Range(0.25f, 1.0f), UnityEngine.Random.Range(0.25f, 1.0f), UnityEngine.Random.Range(0.25f, 1.0f), 1);

        menu_GouseiPowderSpawn.SpawnPowder(currentLightIntensity, bottleVelocity, spawnedColor);

        currentLightIntensity += intensityDelta;

        // The white-out starts here, but shakes are still accepted while it fades; repeat calls to
        // GoToGouseiResult return early.
        if (currentLightIntensity >= 1.0f)
        {
            GoToGouseiResult();
        }

        isShakable = false;

        // Invoke finds the method by its name string, so EnableShake must keep that name.
        Invoke("EnableShake", 0.1f);
    }

    private void EnableShake()
    {
        isShakable = true;
    }

    private void StartAutoShake(float interval)
    {
        elapsedTime = 0.0f;
        StartCoroutine(AutoShakeCoroutine(0.2f));
    }

    private void StopAutoShake()
    {
        StopCoroutine("AutoShakeCoroutine");
        elapsedTime = 0.0f;
    }

    /// <summary>
    /// Until a manual shake happens, each step spawns white powder with power elapsedTime / 2.
    /// Steps start at 0.2 s and shrink by 10% each time (0.2, 0.18, 0.162, …) down to a 0.025 s
    /// floor. The first 20 steps add up to about 1.76 s, and about ten more floor steps pass the
    /// 2.0 s scene duration.
    /// </summary>
    private IEnumerator AutoShakeCoroutine(float interval)
    {

        while (true)
        {
            if (!shaking)
            {
                var bottle = itemShakeBottleLocator.GetInstance<GouseiItemShakeBottle>();
                bottle.SpawnPowder(elapsedTime / 2, Vector3.zero, Color.white);

                // The grey level is elapsedTime / 8, so at 1.6 s it is 0.2.
                SetBackgroundColor((elapsedTime / 2) / 4);
            }

            elapsedTime += interval;

            // If a shake has already started the white-out, this test fails and the loop keeps
            // running past 2.0 s.
            if (elapsedTime >= sceneDuration && !goingToResult)
            {
                GoToGouseiResult();
                break;
            }

            yield return new WaitForSeconds(interval);
            interval = Mathf.Max(interval * 0.9f, 0.025f);
        }
    }

    private void GoToGouseiResult()
    {
        if (goingToResult)
        {
            return;
        }

        goingToResult = true;

        menu_GouseiPowderSpawn.WhiteFadeOut(0.5f, OnWhiteOutCompleted);
    }

    /// <summary>
    /// Runs once the screen is fully white, so the request and the scene change happen behind the
    /// white board.
    /// </summary>
    private void OnWhiteOutCompleted()
    {
        StopAutoShake();

        if (gouseiMode == GOUSEI_MODE.ENHANCE)
        {
            // Enhance mode requests the compo with the shake count. The result transition runs on
            // success, and a failure goes to OnReqestCompoErrorOccured.
            GUIManager.GetMenu<Menu_Kyoka>().RequestEquipmentCompo(baseEquipmentModel, selectedItems, shakeCount, _ =>
            {
                TransitionImpl();
            }, OnReqestCompoErrorOccured);
        }
        else
        {
            TransitionImpl();
        }
    }

    private void TransitionImpl()
    {
        menu_GouseiPowderSpawn.SetWhiteBoardLayer(LayerMaskDef.GUI);

        Menu_GouseiMain gousei_main = GUIManager.GetMenu<Menu_GouseiMain>();

        // The first callback hides the footer, the main screen's UI and the title, and advances a
        // running tutorial. The second callback shows the synthesis result.
        Singleton<GUIBgManager>.I.TransitionWhiteOut(
            this,
            gousei_main,
            () =>
            {
                GUIManager.CloseFooter();
                gousei_main.HideUI();
                GUIManager.GetMenu<Menu_Title>().Close();
                if (UITutorialManager.I.Current != null)
                {
                    UITutorialManager.I.Next();
                }
            },
            () =>
            {
                gousei_main.DispGouseiResult();
            },
            GUIBgManager.GachaScene,
            false,
            true
        );
    }

    private void GoBackToKyoka()
    {
        menu_GouseiPowderSpawn.SetWhiteBoardLayer(LayerMaskDef.GUI);
        Menu_Kyoka kyoka = GUIManager.GetMenu<Menu_Kyoka>();
        Singleton<GUIBgManager>.I.TransitionWhiteOut(
            this,
            kyoka,
            () =>
            {
                menu_GouseiPowderSpawn.Close();
            },
            () =>
            {
            },
            "bg_party",
            false,
            true
            );
    }

    /// <summary>
    /// ERR_UNKNOWN returns to the title; every other error code goes back to the Kyoka screen
    /// through a white-out transition.
    /// </summary>
    private void OnReqestCompoErrorOccured(CompoModel compoModel)
    {
        Dialog.ErrorDialog(compoModel, (errorCode) =>
        {
            switch (errorCode)
            {
                case ErrorCode.ERR_UNKNOWN:
                    ReturnTitle(null);
                    break;
                default:
                    GoBackToKyoka();
                    break;
            }
        });
    }

    /// <summary>
    /// Grey only brightens: the new level is the larger of the requested intensity and the camera's
    /// current red channel.
    /// </summary>
    private void SetBackgroundColor(float intensity)
    {
        float backgroundColor = perspectiveCamera.backgroundColor.r;
        intensity = Mathf.Max(intensity, backgroundColor);
        perspectiveCamera.backgroundColor = new Color(intensity, intensity, intensity, 1.0f);
    }

}
