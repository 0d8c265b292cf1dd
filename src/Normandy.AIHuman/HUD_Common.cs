/*
 * Keeps a pool of pain indicators that point toward where damage came from. Awake makes the
 * scene's "painIndicator" object the first entry and clones it for the rest, and Update hides
 * entries whose alpha animation has stopped. ShowPainIndicator takes the first hidden entry,
 * rotates it toward the screen-space direction of a world position and plays its animation. The
 * static members reach the live instance through the current HUDRoot screen.
 */
using UnityEngine;

public class HUD_Common : MonoBehaviour {
    private const int PAIN_INDICATOR_COUNT = 3;

    private PainHUDInfo[] _painInfo = null;

    protected void Awake() {
        GameObject go = Utils.FindObject(gameObject, "painIndicator");
        if (go == null) {
            return;
        }

        // Without a sprite and an alpha animation on the template, _painInfo stays null and every
        // pain method returns early.
        if (go.GetComponentInChildren<UISprite>() == null || go.GetComponentInChildren<UIAnimationAlpha>() == null) {
            return;
        }

		_painInfo = new PainHUDInfo[PAIN_INDICATOR_COUNT];
        for (var i = 0; i < _painInfo.Length; ++i) {
            _painInfo[i] = new PainHUDInfo();

            if (i == 0) {
                _painInfo[i].obj = go;
                _painInfo[i].sprite = go.GetComponentInChildren<UISprite>();
                _painInfo[i].animation = go.GetComponentInChildren<UIAnimationAlpha>();
            }
            else {
                var painIndicatorCopy = Instantiate(go) as GameObject;
                if (painIndicatorCopy.GetComponentInChildren<UISprite>() == null || painIndicatorCopy.GetComponentInChildren<UIAnimationAlpha>() == null) {
                    continue;
                }
                _painInfo[i].obj = painIndicatorCopy;
                // Clones share the template's parent and sit at its local origin, so they differ
                // only by rotation.
                _painInfo[i].obj.transform.parent = go.transform.parent;
                _painInfo[i].obj.transform.localPosition = Vector3.zero;
                _painInfo[i].sprite = painIndicatorCopy.GetComponentInChildren<UISprite>();
                _painInfo[i].animation = painIndicatorCopy.GetComponentInChildren<UIAnimationAlpha>();
            }
        }
    }

    private void Start() {
        HUD_Controller.HideAllMessages();
        HidePainIndicators();
    }

    private void Update() {
        UpdatePainIndicators();
    }

    private void HidePainIndicators() {
        if (_painInfo == null) {
            return;
        }

        foreach (var pain in _painInfo) {
            pain.sprite.enabled = false;
        }
    }

    private void UpdatePainIndicators() {
        if (_painInfo == null) {
            return;
        }

        foreach (var pain in _painInfo) {
            // Entries without an animation stay visible; the others hide once their fade has
            // finished.
            if (pain.animation == null || pain.animation.isPlaying) {
                continue;
            }
            pain.sprite.enabled = false;
        }
    }

    #region static methods

    public static HUD_Common Instance {
        get {
            // Returns null when the current screen is not a HUDRoot or has no HUDCommon.
            return (MainSingleton.NUI.screen as HUDRoot) == null || (MainSingleton.NUI.screen as HUDRoot).HUDCommon == null ? null : (MainSingleton.NUI.screen as HUDRoot).HUDCommon as HUD_Common;
        }
    }

    public static void HideAllPainIndicators() {
        // The double negation uses UnityEngine.Object's bool conversion, which is false for null
        // or destroyed objects.
        if (!!Instance) {
            Instance.HidePainIndicators();
        }
    }

    public static void ShowPainIndicator(Vector3 position) {
        if (!SingletonMonoBehaviour<CameraRoot>.Exists) {
            return;
        }

        if (Instance == null || Instance._painInfo == null) {
            return;
        }

        foreach (var pain in Instance._painInfo) {
            // If every indicator is already visible, this hit shows nothing.
            if (!pain.sprite.enabled) {
                pain.sprite.enabled = true;

                Vector3 screen = CameraRoot.WorldToScreenPoint(position);
                screen.z = 0;
                Vector3 down = new Vector3(Screen.width / 2, Screen.height / 2, 0);
                Vector3 vec = screen - down;
                Vector3 cross = Vector3.Cross(Vector3.right, vec);
                // Vector3.Angle is unsigned, so the sign comes from the cross product's Z: a point
                // straight above the screen center gives +90 degrees, straight below gives -90.
                float angle = Vector3.Angle(Vector3.right, vec);
                if (cross.z < 0) {
                    angle = -angle;
                }
                Vector3 euler = Vector3.zero;
                euler.z = angle;

                if (pain.animation != null) {
                    pain.animation.Play();
                }
                pain.obj.transform.eulerAngles = euler;
                break;
            }
        }
    }

    #endregion static methods
}
