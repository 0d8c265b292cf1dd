/*
 * Tutorial overlay that sits at Tutorial depth and lets input through to windows below. Awake
 * collects the arrows, the hint, the fade, the finger, the info popups, the warning label and the
 * phone and tablet pictures, which tutorial code then shows and hides. Target transforms are
 * looked up first in HUD_Controller and then in NUI. Three lists of HUD element types let
 * GetVisibleByTutorial override each HUD element's state, with a non-empty visible list acting as
 * a whitelist.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TutorialHUD : NUIWindow, IVisibleHUDElementTypeManager
{
	private HUD_TutorialArrow[] _arrows;
	private HUD_TutorialHint _hint;
	private HUD_TutorialFade _fade;
	private HUD_TutorialFinger _finger;
	private HUD_TutorialInfo _info;
	private HUD_TutorialInfo _infoMini;
	private UILabel _warning;
	private HUD_SimpleView _iphone;
	private HUD_SimpleView _ipad;
    /// <summary>
    /// Counts hide requests made while the window was already closed.
    /// </summary>
    private int _hideCounter = 0;

    private List<EHUDElementType> _hiddenHUDElementTypes = new List<EHUDElementType>();
    private List<EHUDElementType> _visibleHUDElementTypes = new List<EHUDElementType>();
    private List<EHUDElementType> _disabledHUDElementTypes = new List<EHUDElementType>();

    /// <summary>
    /// Each list getter recreates its list if it is null, so callers never receive null.
    /// </summary>
    public ICollection<EHUDElementType> HiddenHUDElements
    {
        get
        {
            if (_hiddenHUDElementTypes == null)
                _hiddenHUDElementTypes = new List<EHUDElementType>();
            return _hiddenHUDElementTypes;
        }
    }

    public ICollection<EHUDElementType> VisibleHUDElements
    {
        get
        {
            if (_visibleHUDElementTypes == null)
                _visibleHUDElementTypes = new List<EHUDElementType>();
            return _visibleHUDElementTypes;
        }
    }

    public ICollection<EHUDElementType> DisabledHUDElements
    {
        get
        {
            if (_disabledHUDElementTypes == null)
                _disabledHUDElementTypes = new List<EHUDElementType>();
            return _disabledHUDElementTypes;
        }
    }

    public override void Close()
	{
		// Closing goes through Remove(false) rather than the base close.
		Remove(false);
	}

	public static TutorialHUD Open()
	{
		return NUIWindow.Open<TutorialHUD>();
	}

	public static bool IsOpened()
	{
		return NUIWindow.IsOpened<TutorialHUD>();
	}

	void Awake()
	{
		_arrows = GetComponentsInChildren<HUD_TutorialArrow>();
		_hint = GetComponentInChildren<HUD_TutorialHint>();
		_fade = GetComponentInChildren<HUD_TutorialFade>();
		_finger = GetComponentInChildren<HUD_TutorialFinger>();
		GetComponent<HUD_TutorialInfo>(ref _info, "infoPopup");
		GetComponent<HUD_TutorialInfo>(ref _infoMini, "infoMiniPopup");
		GetComponent<UILabel>(ref _warning, "warning");
		GetComponent<HUD_SimpleView>(ref _iphone, "iphone");
		GetComponent<HUD_SimpleView>(ref _ipad, "ipad");
	}

    public void SetVisibleOnPause(bool visible)
    {
        if (visible)
        {
            // A show request first uses up a pending hide, e.g. hide while closed (counter 1),
            // then show → counter 0 and the window stays closed; the next show opens it.
            if (_hideCounter > 0)
            {
                _hideCounter--;
            }
            else
            {
                Open();
            }
        }
        else
        {
            if (!IsOpened())
            {
                _hideCounter++;
            }
            else
            {
                Close();
            }       
        }
    }
    
    public bool IsInfoTypewriting()
    {
        // True only while the main info popup is active and its text is still printing.
        return _info && _info.gameObject.activeSelf && _info.TextLabel.IsPrinting();
    }

	public override bool IsBlockingInput()
	{
		return false;
	}

	public override DepthOrderPriority GetDepthOrderPriority()
	{
		return DepthOrderPriority.Tutorial;
	}

    public void ClearAllHUDElementsLists()
    {
        HiddenHUDElements.Clear();
        VisibleHUDElements.Clear();
        DisabledHUDElements.Clear();
    }

    /// <summary>
    /// The HUD controller is checked first, then the NUI element of the given type; returns null if
    /// neither has one.
    /// </summary>
    public Transform GetHUDElement(EHUDElementType hudType, ENUIElementType nuiType)
	{
		MonoBehaviour mono = null;
		
		if (HUD_Controller.Exists)
		{
			mono = HUD_Controller.Instance.GetHUDElement(hudType);
		}
		
		if (mono == null)
		{
			mono = MainSingleton.NUI.GetUIElement(nuiType);
		}

		return (mono ? mono.transform : null);
	}

	/// <summary>
	/// Order: the HUD controller's elements, then the map's elements (only in map view), then
	/// general UI elements; each result is a new list of transforms, and null means none were
	/// found.
	/// </summary>
	public List<Transform> GetHUDElements(EHUDElementType hudType, ENUIElementType nuiType)
	{
		if (HUD_Controller.Exists)
		{
			List<MonoBehaviour> elements = HUD_Controller.Instance.GetHUDElements(hudType);
			if (elements != null && elements.Count > 0)
			{
                return elements.ConvertAll(delegate(MonoBehaviour e)
                {
					return e.transform;
                });
			}
		}

		List<NUIElement> uiElements = null;
		if (MapFlowScript.IsView(MapFlowScript.TypeView.Map))
		{
			uiElements = MainSingleton.NUI.GetMapElements(nuiType);
			if (uiElements != null && uiElements.Count > 0) {
                return uiElements.ConvertAll(delegate(NUIElement e)
                {
					return e.transform;
                });
			}
		}

		uiElements = MainSingleton.NUI.GetUIElements(nuiType);
		if (uiElements != null && uiElements.Count > 0)
		{
            return uiElements.ConvertAll(delegate(NUIElement e)
            {
				return e.transform;
            });
		}

		return null;
	}

    /// <summary>
    /// idx must be a valid arrow index; only the null array is guarded.
    /// </summary>
    public void ShowArrow(int idx, Transform tr, float angle, float offset, bool offscreen)
    {
		if (_arrows == null) return;
        _arrows[idx].Visibility = EHUDElementState.Active;
        _arrows[idx].SetParams(tr, angle, offset, offscreen);
    }

	/// <summary>
	/// Arrow i is paired with the i-th transform, and arrows below idx are skipped, e.g. idx 1 with
	/// three transforms lets arrows 1 and 2 take the second and third transforms and leaves the
	/// first unused.
	/// </summary>
	public void ShowMultiPlacedArrow(int idx, List<Transform> trs, float angle, float offset, bool offscreen)
	{
		if (_arrows == null) return;

		int i = 0;
		foreach (Transform tr in trs)
		{
			if (i >= _arrows.Length) break;

			if (i >= idx)
			{
				_arrows[i].Visibility = EHUDElementState.Active;
				_arrows[i].SetParams(tr, angle, offset, offscreen);
			}

			++i;
		}
	}

    public void HideArrow(int idx)
    {
		if (_arrows == null) return;
		// -1 hides every arrow.
		if (idx == -1)
		{
			foreach (HUD_TutorialArrow arrow in _arrows)
			{
				arrow.Visibility = EHUDElementState.Hidden;
			}
		}
		else
		{
	        _arrows[idx].Visibility = EHUDElementState.Hidden;
		}
    }

    public void ShowMessage(string message, string title, bool blink, float yOffset)
    {
		if (_hint == null) return;
        _hint.ShowMessage(message, title, blink, yOffset);
    }
    
    public void ShowFade(Transform tr, EFadeType fadeType, Vector3 fadeScale, Vector3 fadeOffset)
    {
        // SetParams takes the offset before the scale, the reverse of this method's parameter
        // order.
        _fade.SetParams(tr, fadeType, fadeOffset, fadeScale);
        _fade.Visibility = EHUDElementState.Active;
    }

    public void HideFade()
    {
        _fade.Visibility = EHUDElementState.Hidden;
    }

    public void ShowMessage(string message, string title, float time, bool blink)
	{
		if(_hint == null) return;
		_hint.ShowMessage(message, title, time, blink);
	}

	public void ShowMessage(Transform tr, string message, string title, float angle, float offset, bool blink)
	{
        // This overload checks the target, not _hint.
        if (tr != null)
        {
            _hint.ShowMessage(tr, message, title, angle, offset, blink);
        }
	}

    public void ShowInfo(string message, bool tapAnywhere, int speakerId, float plateY)
    {
        // Null or empty messages are ignored; closing the popup sends TutorialInfoClosed. This
        // popup uses the typewriting call that IsInfoTypewriting reports on.
        if(_info == null || string.IsNullOrEmpty(message))return;
		
		_info.ShowTypewritingMessage(message, delegate() {
            GameMessenger.Send(GameMessenger.Messages.TutorialInfoClosed); }, tapAnywhere, speakerId, plateY);
    }

    public void ShowMiniInfo(string message, bool tapAnywhere, int speakerId, float plateY)
    {
        if (_infoMini == null || string.IsNullOrEmpty(message)) return;

        _infoMini.ShowMessage(message, delegate()
        {
            GameMessenger.Send(GameMessenger.Messages.TutorialInfoClosed);
        }, tapAnywhere, speakerId, plateY);
    }

    public void HideInfo()
    {
		if(_info != null) _info.gameObject.SetActive(false);
        if (_infoMini != null) _infoMini.gameObject.SetActive(false);
    }

    public void HideMessage()
    {
		if (_hint == null)
		{
			return;
		}
        _hint.HideMessage();
    }

    public void ShowSprite(ETutorialSprites sprite, Transform tr, Vector3 offset)
    {
        if (sprite == ETutorialSprites.FINGER)
        {
            _finger.SetParams(tr, offset);
            _finger.gameObject.SetActive(true);
        }
        // A finger and a device picture can both be shown by separate calls; the phone picture is
        // used on phone-sized screens and the tablet picture otherwise.
        if (sprite == ETutorialSprites.DEVICE)
        {
            if (NormandyQualityRenderSettings.CurrentScreenSizeType() == NormandyQualityRenderSettings.EScreenType.PhoneScreen)
            {
                _iphone.gameObject.SetActive(true);
            }
            else
            {
                _ipad.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides all three sprites at once, whichever one was shown.
    /// </summary>
    public void HideSprite()
    {
        _finger.gameObject.SetActive(false);
        _iphone.gameObject.SetActive(false);
        _ipad.gameObject.SetActive(false);
    }

    public void ShowWarning(string text)
    {
        _warning.text = text;
        _warning.gameObject.SetActive(true);
    }

    public void HideWarning()
    {
        _warning.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Checks run in this order: types in a non-empty visible list keep the requested state and
    /// every other type is hidden; only when that list is empty do the hidden list and then the
    /// disabled list apply. E.g. with visible = {A}, type B is Hidden even if it is not in the
    /// hidden list.
    /// </summary>
    public EHUDElementState GetVisibleByTutorial(HUD_Element hudElement, EHUDElementState state)
    {
        if(VisibleHUDElements.Contains(hudElement.Type))
        {
            return state;
        }

        if(VisibleHUDElements.Count != 0)
        {
            return EHUDElementState.Hidden;
        }
    
        if(HiddenHUDElements.Contains(hudElement.Type))
        {
            return EHUDElementState.Hidden;
        }
    
        if(DisabledHUDElements.Contains(hudElement.Type))
        {
            return EHUDElementState.Disabled;
        }

        return state;
    }
}
