/*
 * Loading window held as one static instance that survives scene loads. Open destroys any previous
 * instance and opens a fresh one, which is never cached. Awake finds the progress bar, info label,
 * ring and fader, then starts the fade-in. Most static methods act on the current instance and do
 * nothing when there is none. FadeOut hides the texts, plays the fade-out and closes after its
 * duration. WaitFadeOutCoroutine waits until OnDestroy has cleared the instance. WaitLoading keeps
 * the UI camera off until loading finishes, then closes the window.
 */
using UnityEngine;
using System.Collections;

public class BootWindow : NUIWindow
{
    private static BootWindow _instance = null;
    public static BootWindow Open()
    {
        if (null != _instance)
        {
            // DestroyImmediate runs OnDestroy now, clearing _instance before the new window is
            // assigned. A deferred destroy would clear the new reference later.
            UnityEngine.Object.DestroyImmediate(_instance.gameObject);
        }

        _instance = NUIWindow.Open<BootWindow>();

        return _instance;
    }

    public override bool IsCached()
    {
        return false;
    }

    public static bool Exists
    {
        get { return _instance != null; }
    }

    private DiscreteProgressBar _bar;
    private UILabel _infoLabel;
    private LoadingRing _ring;
    private UIAnimationAlpha _animationFadeIn;
    private UIAnimationAlpha _animationFadeOut;
    private UITexture _fader;

    /// <summary>
    /// Starts as a regular window; SetOverlayDepthOrderPriority raises it to Overlay.
    /// </summary>
    private NUIWindow.DepthOrderPriority _depthOrderPriority = NUIWindow.DepthOrderPriority.RegularWindow;
    public override NUIWindow.DepthOrderPriority GetDepthOrderPriority()
    {
        return _depthOrderPriority;
    }

    private void Awake()
    {
        GetComponent(ref _bar, "ProgressCenter/Bar");
        GetComponent(ref _infoLabel, "ProgressCenter/InfoLabel");
        GetComponent(ref _ring, "Right/LoadingRing");
        GetComponent(ref _fader, "GameLoadingScreen/Fader");
        _animationFadeIn = UIAnimationUtil.GetUIAnimationsById(_fader, "fadeIn") as UIAnimationAlpha;
        _animationFadeOut = UIAnimationUtil.GetUIAnimationsById(_fader, "fadeOut") as UIAnimationAlpha;


        _bar.gameObject.SetActive(true);
        _infoLabel.gameObject.SetActive(false);
        _ring.gameObject.SetActive(false);

        // adjust background
        GameObject gameLoadingScreen = base.transform.Find("GameLoadingScreen/Flag/Background/Plane").gameObject;
        // Applies to screens at least as wide as 16:9. For example, 2340 by 1080 gives 21060 >=
        // 17280, so the background is stretched.
        if (null != gameLoadingScreen && Screen.width * 9 >= Screen.height * 16)
        {
            Util.SetScaleX(gameLoadingScreen.transform, 5400f);
        }

        // Keeps the window alive across scene loads so it can cover the loading between scenes.
        DontDestroyOnLoad(this);

        _animationFadeIn.Play();
    }

    public void Init()
    {

    }

    public static float GetFadeOutDuration()
    {
        // Returns 0 without an instance, so callers can wait on the duration unconditionally.
        return _instance == null ? 0 : _instance._animationFadeOut.duration;
    }

    public static float GetFadeInDuration()
    {
        return _instance == null ? 0 : _instance._animationFadeIn.duration;
    }

    /// <summary>
    /// Reinit the label from existing string to the same string.
    /// </summary>
    public static void ReInitLabel()
    {
        if (null != _instance)
        {
            string text = _instance._infoLabel.text;
            // The empty assignment in between turns the second assignment into a real change of
            // text.
            _instance._infoLabel.text = string.Empty;
            _instance._infoLabel.text = text;
        }
    }

    public static void SetInfoText(string text)
    {
        if (null != _instance)
        {
            _instance._infoLabel.text = text;
            _instance._infoLabel.gameObject.SetActive(true);
            _instance._ring.gameObject.SetActive(false);
        }
    }

    public static void SetProgress(float progress)
    {
        if (null != _instance)
        {
            // Lerp from 0 to 1 clamps the value. For example, 1.3 becomes 1 and -0.2 becomes 0.
            progress = Mathf.Lerp(.0f, 1.0f, progress);
            _instance._bar.progressValue = progress;
            _instance._bar.gameObject.SetActive(true);
        }
    }

    public static void FadeOut()
    {
        if (null != _instance)
        {
            // hide current texts
            _instance._infoLabel.gameObject.SetActive(false);
            _instance._ring.gameObject.SetActive(false);

            // continue fade out
            _instance._animationFadeOut.from = 0.0f;
            _instance._animationFadeOut.Play();
            _instance.Invoke("Close", _instance._animationFadeOut.duration);
        }
    }

    public static void SetActive(bool active)
    {
        if (null != _instance)
        {
            _instance.gameObject.SetActive(active);
        }
    }

    public static void WaitLoading()
    {
        DynamicContent.DependencyRegistration.coroutineStarter.StartCoroutine(WaitLoadingCoroutine());
    }

    public static IEnumerator WaitFadeOutCoroutine()
    {
        FadeOut();

        // Exists turns false only once OnDestroy has run. The loop therefore waits for the window
        // to be destroyed, then one more fixed step.
        while (Exists)
        {
            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForFixedUpdate();
    }

    public static void SetOverlayDepthOrderPriority()
    {
        if (null != _instance)
        {
            _instance._depthOrderPriority = NUIWindow.DepthOrderPriority.Overlay;
        }
    }

    public static void CloseNoFade()
    {
        _instance.Close();
    }

    private static IEnumerator WaitLoadingCoroutine()
    {
        // disable inputs until finished
        MainSingleton.NUI.uiCamera.enabled = false;

        // The loop also ends at once when no Loading singleton exists.
        while (Loading.Exists && !Loading.Instance.LoadingFinished)
        {
            yield return new WaitForFixedUpdate();
        }

        _instance.Close();

        MainSingleton.NUI.uiCamera.enabled = true;
    }

    private void OnDestroy()
    {
        _instance = null;
    }
}
