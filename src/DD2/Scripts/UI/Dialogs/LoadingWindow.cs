/*
 * Full-screen loading overlay that shows a progress bar and loading text, and can also show a
 * black backdrop and a row of randomly picked character models, then waits for a tap before it
 * closes. Awake must run before Init, because Init uses the child objects that Awake finds.
 * SetProgress drives the bar. StartInputWaiting switches the text to "Touch to continue" and
 * starts a five-frame countdown in Update that arms _isWaitingForInput. OnPress, wired in Awake to
 * the input-block button, then closes the window, reports tutorial steps, starts a black fade when
 * the backdrop was shown, and raises onLoadingClosed.
 */
using System;
using UnityEngine;

public class LoadingWindow : NUIWindow
{
    /// <summary>
    /// Reported only while no BootWindow exists; SetRegularWindowPriority can lower it for good.
    /// </summary>
    private DepthOrderPriority _depthOrderPriority = DepthOrderPriority.Overlay;
    public const float FadeInTime = 0.5f;
    public const float FadeOutTime = 1.5f;

    public GameObject[] Babies;
    public float BabyScale = 0.01f;

    private bool _showBlackBackgrond;
    private bool _isWaitingForInput;
    private bool _waitFewUpdates;
    /// <summary>
    /// Set to 5 by StartInputWaiting and counted down once per Update.
    /// </summary>
    private int _updatesBeforeTakingInput;
    private UITexture _back;
    private DiscreteProgressBar _bar;
    private UILabel _loadingInfoLabel;
    private UILabel _infoLabel;
    private LoadingRing _ring;
    private UILabel _hintHeader;
    private UILabel _hintLabel;
    private Transform _hintCenter;
    private Transform _medals;
    private Transform _babies;
    private Transform _progressCenter;
    private UISpriteCustom _tipIcon;
    private UIBaseButton _inputBlockButton;
    private TweenAlpha _infoLabelTween;

    public static LoadingWindow Open()
    {
        return Open<LoadingWindow>();
    }

    public override DepthOrderPriority GetDepthOrderPriority()
    {
        // While a BootWindow exists this is always RegularWindow, whatever the field holds.
        return BootWindow.Exists ? DepthOrderPriority.RegularWindow : _depthOrderPriority;
    }

    public void SetRegularWindowPriority()
    {
        _depthOrderPriority = DepthOrderPriority.RegularWindow;
    }

    public override bool IsFullScreenOverlap()
    {
        return true;
    }

    void Awake()
    {
        _bar = transform.Find("ProgressCenter/Bar").GetComponent<DiscreteProgressBar>();
        _infoLabel = transform.Find("Right/InfoLabel").GetComponent<UILabel>();
        _loadingInfoLabel = transform.Find("ProgressCenter/InfoLabel").GetComponent<UILabel>();   
        GetComponent<LoadingRing>(ref _ring, "Right/LoadingRing"); 
        _inputBlockButton = transform.Find("ProgressCenter/InputBlock").GetComponent<UIBaseButton>();
        _back = transform.Find("Left/BlackBack").GetComponent<UITexture>();
        _progressCenter = transform.Find("ProgressCenter");
        _hintCenter = transform.Find("HintCenter").transform;
        _hintLabel = transform.Find("HintCenter/HintLabel").GetComponent<UILabel>();
        _hintLabel.text = string.Empty;
        _medals = transform.Find("Medals").transform;
        _babies = transform.Find("Babies/Positions").transform;

        _inputBlockButton.onPress += OnPress;
        // Pulses the loading label's alpha 0→1→0 in a loop, ignoring time scale so it keeps moving
        // while the game is paused; Init disables it and StartInputWaiting turns it back on.
        _infoLabelTween = TweenAlpha.Begin(_loadingInfoLabel.gameObject, 1.0f, 1.0f);
        _infoLabelTween.from = 0;
        _infoLabelTween.to = 1;
        _infoLabelTween.style = UITweener.Style.PingPong;
        _infoLabelTween.ignoreTimeScale = true;
    }

    public void Init(string loadingText, bool showBabies, bool showBlackBackground)
    {
        _showBlackBackgrond = showBlackBackground;

        _hintLabel.text = loadingText;

        // Resetting to 0 also re-shows the bar, since SetProgress hides it only at 1.
        SetProgress(0f);
        _loadingInfoLabel.text = loadingText;
        _ring.gameObject.SetActive(false);
        _loadingInfoLabel.gameObject.SetActive(true);
        _infoLabel.gameObject.SetActive(false);
        _infoLabelTween.enabled = false;

        // Only _infoLabel is reset here; StartInputWaiting later enlarges both labels to 80.
        UIUtil.SetFontSize(_infoLabel, 50);

        _back.gameObject.SetActive(_showBlackBackgrond);
        // ProgressCenter also holds the bar, the loading label and the input-block button, so all
        // of them follow the backdrop flag.
        _progressCenter.gameObject.SetActive(_showBlackBackgrond);
        _hintCenter.gameObject.SetActive(false);
        _medals.gameObject.SetActive(false);

        if (showBabies)
        {
            LoadBabies();
        }
        else
        {
            // Hides the whole Babies object, the parent of the Positions slots.
            _babies.parent.gameObject.SetActive(false);
        }
    }

    public void SetHintText(string hintText)
    {
        if (!string.IsNullOrEmpty(hintText))
        {
            _hintLabel.text = hintText;
        }
    }

    public void SetProgress(float progress)
    {
        // With these bounds, Lerp only clamps the input to 0..1, e.g. 1.3 becomes 1 and -0.2
        // becomes 0.
        progress = Mathf.Lerp(0f, 1f, progress);
        _bar.progressValue = progress;
        // A full bar is hidden, so SetProgress(1) removes it from view.
        _bar.gameObject.SetActive(progress < 1f);
    }

    void Update()
    {
        // Runs only after StartInputWaiting; with a count of 5, taps are ignored until the fifth
        // Update sets the waiting flag.
        if (_waitFewUpdates && (_updatesBeforeTakingInput > 0))
        {
            --_updatesBeforeTakingInput;

            if (_updatesBeforeTakingInput <= 0)
            {
                _isWaitingForInput = true;
                _waitFewUpdates = false;
            }
        }
    }

    private void LoadBabies()
    {
        // Each child of Positions is a slot that gets one model.
        Transform[] tr = new Transform[_babies.transform.childCount];

        for (int i = 0; i < _babies.transform.childCount; ++i)
        {
            tr[i] =  _babies.transform.GetChild(i);
        }

        // A shuffled list of prefab indexes into Babies, starting as 0,1,2,3.
        int[] randomInts = new int[4];

        for (int i = 0; i < randomInts.Length; ++i)
        {
            randomInts[i] = i;
        }

        // A hundred random pair swaps; the integer Random.Range excludes its upper bound, so only
        // the first three entries take part.
        for (int i = 0; i < 100; ++i)
        {
            int first = UnityEngine.Random.Range(0, randomInts.Length - 1);
            int second = UnityEngine.Random.Range(0, randomInts.Length - 1);

            if (first != second)
            {
                int buffer = randomInts[first];
                randomInts[first] = randomInts[second];
                randomInts[second] = buffer;
            }
        }

        // Slot 0 takes randomInts[1] and slot i takes randomInts[i-1]; e.g. with {2,0,1,3} and
        // three slots the prefabs are 0, 2, 0. Because of this mapping, at most five slots can be
        // filled.
        for (int i = 0; i < tr.Length; ++i)
        {
            Transform t = tr[i];
            int index = 0;

            if (i == 0)
            {
                index = randomInts[1];
            }
            else
            {
                index = randomInts[i - 1];
            }

            GameObject obj = Instantiate(Babies[index], Vector3.zero, Quaternion.identity) as GameObject;
            obj.transform.parent = t;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.name = "Baby";
            // The final scale is prefab scale × BabyScale × slot scale per axis, e.g. 1 × 0.01 ×
            // (2,2,1) gives (0.02,0.02,0.01).
            obj.transform.localScale *= BabyScale;
            obj.transform.localScale = new Vector3(obj.transform.localScale.x * t.localScale.x, 
                obj.transform.localScale.y * t.localScale.y, obj.transform.localScale.z * t.localScale.z);

            // Every model except the one in the middle slot (index 1 of 3) is dimmed to 0.8 grey
            // and given a greyscale shader; its child is looked up as "plane" and then as "Plane".
            if (i != tr.Length / 2)
            {
                Transform plane = obj.transform.FindChild("plane");

                if (plane == null)
                {
                    plane = obj.transform.FindChild("Plane");
                }

                plane.gameObject.GetComponent<UITexture>().color = new Color(0.8f, 0.8f, 0.8f, 1f);
                plane.gameObject.GetComponent<UITexture>().shader = Shader.Find("DD2/UIGreyscale");
            }

            Util.SetLayer(obj, tr[i].gameObject.layer);
        }

        _babies.gameObject.SetActive(true); 
    }

    /// <summary>
    /// Puts the window straight into the ready state and presses at once, skipping the five-update
    /// delay.
    /// </summary>
    public void SimulateTapOnTheScreen()
    {
        SetProgress(1);

        _ring.gameObject.SetActive(false);
        _loadingInfoLabel.text = Zenmetor.Localization.Strings.GetString("Touch to continue");
        RefreshPanel();

        _waitFewUpdates = false;
        _isWaitingForInput = true;
        OnPress(true);
    }

    /// <summary>
    /// The isPressed value is ignored, so a press or a release both count while the window is
    /// waiting.
    /// </summary>
    private void OnPress(bool isPressed)
    {

        if (_isWaitingForInput)
        {
            // The flag is cleared first, so a second event cannot close the window or fire the
            // event twice.
            _isWaitingForInput = false;
            _waitFewUpdates = false;

            Close();

            // A tutorial step is reported only when the last recorded step is the one just before
            // it.
            if (!TutorialRoot.IsMainCompleted())
            {
                if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("TAPS_LOADING"))
                {
                    GameAnalytics.TutorialStepCompleted("TAPS_LOADING");
                }

                if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("LOADING_3"))
                {
                    GameAnalytics.TutorialStepCompleted("LOADING_3");
                }
            }

            if (_showBlackBackgrond)
            {
                // timedLoadingscreen appears while gameplay runs. 
                // We want not to show map while timedLoadingscreen is closed, so
                // fade should start earlier
                if (LevelRoot.IsGameplayStarted)
                {
                    // During gameplay the fade lasts 0.495 s (0.5 − 0.005) instead of 1.5 s.
                    MainSingleton.NUI.fader.FadeOut(FadeInTime - 0.005f, Color.black);
                }
                else
                {
                    MainSingleton.NUI.fader.FadeOut(FadeOutTime, Color.black);
                }
            }

            // Raised after Close and after the fade has started.
            if (onLoadingClosed != null)
                onLoadingClosed();
        }
    }

    public void StartInputWaiting()
    {
        SetProgress(1);

        _ring.gameObject.SetActive(false);
        _loadingInfoLabel.gameObject.SetActive(true);
        _infoLabel.gameObject.SetActive(false);

        _infoLabel.text = Zenmetor.Localization.Strings.GetString("Touch to continue");
        _loadingInfoLabel.text = Zenmetor.Localization.Strings.GetString("Touch to continue");

        // Input is accepted only after five Update calls; see Update.
        _updatesBeforeTakingInput = 5;
        _waitFewUpdates = true;
        _infoLabelTween.enabled = true;

        UIUtil.SetFontSize(_infoLabel, 80f);
        UIUtil.SetFontSize(_loadingInfoLabel, 80f);
    }

    /// <summary>
    /// Looks for any LoadingWindow component among the NUI root's children.
    /// </summary>
    public static bool IsOpened()
    {
        return Util.FindChildWithComponent<LoadingWindow>(MainSingleton.NUI) != null;
    }

	public virtual void onClick()
	{
		OnPress(true);
	}

    public event Action onLoadingClosed;
}
