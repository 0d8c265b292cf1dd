/*
 * Runs the in-mission HUD screen: it holds the common and controller parts and turns Scope button
 * messages into a static touch state that other code reads through the class. Awake registers the
 * single instance and subscribes to the drag, down and up messages. OnPress counts overlapping
 * presses and records where the first one landed, OnDrag stores a sensitivity-scaled delta, and
 * LateUpdate clears that delta at the end of every frame. Close shuts the controller, unsubscribes
 * and releases the instance. The class also toggles a large box collider and offers two viewport
 * helpers for a border band around the screen.
 */
using System;
using UnityEngine;

public class HUDRoot : NUIScreen
{
	private HUD_Common _hudCommon;

	private HUD_Controller _hudController;

	/// <summary>
	/// The touch state is static, so the properties below can be read without a HUD reference. This
	/// flag is raised by every press and release, and it makes OnDrag discard the next drag event.
	/// </summary>
	private static bool _isPressesFirstTime = false;
	private static bool _isPressed = false;
	private static Vector3 _pos = Vector3.zero;
	private static Vector3 _delta = Vector3.zero;
    private static Vector3 _totalDelta = Vector3.zero;

    private static HUDRoot _instance = null;

    /// <summary>
    /// <para> Open Root Screen </para>
    /// </summary>
    public static HUDRoot Open()
    {
        return NUIWindow.Open<HUDRoot>();
    }

    // closed, its controller lets go of its prefabs: the next mission opens a new HUD
    public override bool IsCached()
    {
        return false;
    }

	public static bool IsPressed { get { return _isPressed; } }
    public static bool Exist { get { return _instance != null; } }

    public static Vector3 TouchDelta
    {
        get
        {
            // Reads zero while the Scope button is up or the game is paused. TouchDistance returns
            // the same field with no such check.
            if (!_isPressed || GameplayTimeManager.IsGamePaused)
            {
                return Vector3.zero;
            }
			return _totalDelta;
        }
    }

    public static Vector3 TouchDistance
    {
        get
        {
            return _totalDelta;
        }
    }
    public static Vector3 TouchPosition
    {
        get
        {
            return _pos;
        }
    }

    #region API
    public HUD_Common HUDCommon { get { return _hudCommon; } }
    public HUD_Controller HUDController { get { return _hudController; } }
    #endregion

    #region Methods
    public void DisableInput()
    {
        // The existing box collider is reused if there is one. Only its size and centre change
        // here; EnableInput later moves the centre back to zero and leaves the size as set.
        BoxCollider bc = gameObject.collider as BoxCollider;
        if (bc == null)
        {
            bc = gameObject.AddComponent<BoxCollider>();
        }
        bc.size = new Vector3(3000.0f, 1280.0f, 0.01f);
        bc.center = Vector3.back * 100.0f;
    }

    public void EnableInput()
    {
        BoxCollider bc = gameObject.collider as BoxCollider;
        if (bc != null)
        {
            bc.center = Vector3.zero;
        }
    }
    #endregion

    #region Unity's Methods

    private void Awake()
	{
        // The same object may awake again, but a second HUDRoot throws while the first is still
        // registered.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            if (_instance != this)
            {
                throw new InvalidOperationException("Cannot have two instances of a HUDRoot");
            }
        }
        GetComponent(ref _hudCommon, "HUD_Offset/HUD_Common");
        GetComponent(ref _hudController, "HUD_Offset/HUD_Controller");

        GameMessenger.Subscribe(GameMessenger.Messages.InputButtonDrag, this);
        GameMessenger.Subscribe(GameMessenger.Messages.InputButtonDown, this);
        GameMessenger.Subscribe(GameMessenger.Messages.InputButtonUp, this);
    }

    public override void Close()
	{
        // The controller is closed before the base screen. Clearing _instance makes Exist read
        // false.
        if (_hudController != null)
        {
            _hudController.Close();
        }
        base.Close();

        GameMessenger.Unsubscribe(GameMessenger.Messages.InputButtonDrag, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.InputButtonDown, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.InputButtonUp, this);
        _instance = null;
    }

    private void OnDestroy()
    {
		// Also unsubscribing here covers a HUD that is destroyed without Close having been called.
		GameMessenger.Unsubscribe(GameMessenger.Messages.InputButtonDrag, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.InputButtonDown, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.InputButtonUp, this);

        _instance = null;
    }

    public void Init()
	{
		// Goes through HUD_Controller.Instance, not through the _hudController field filled in
		// Awake.
		HUD_Controller.Instance.Init();
	}

	/// <param name="isActive"></param>
	/// <param name="component"></param>
	private void SetActiveForComponentRecursively(bool isActive, MonoBehaviour component)
	{
		component.enabled = isActive;
		component.gameObject.SetActive(isActive);
	}

	protected void OnInputButtonDrag(object[] parameters)
	{
        // parameters[0] holds the button and parameters[1] the Vector2 drag delta; drags of other
        // buttons are ignored.
        if ((GameInput.Buttons)parameters[0] == GameInput.Buttons.Scope)
		{
			OnDrag((Vector2)parameters[1]);
		}
	}
    protected void OnInputButtonDown(GameInput.Buttons btn)
	{
        if (btn == GameInput.Buttons.Scope)
		{
			OnPress(true);
		}
	}

	protected void OnInputButtonUp(GameInput.Buttons btn)
	{
        if (btn == GameInput.Buttons.Scope)
		{
			OnPress(false);
		}
	}

	/// <summary>
	/// Counts Scope downs minus ups. Example: down, down, up leaves the count at 1, so the state
	/// stays pressed and the first touch position is kept.
	/// </summary>
	int pressedCount;
	private void OnPress(bool isPressed)
	{
		_isPressesFirstTime = true;
        if (isPressed)
        {
			pressedCount++;
			if (pressedCount == 1)
			{
	            // Captured only on the 0→1 transition, as the current touch's screen position
	            // converted through the UI camera.
	            _pos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
				_isPressed = true;
			}
        }
        else
        {
			pressedCount--;
			if (pressedCount == 0)
			{
				_delta = Vector3.zero;
				_totalDelta = Vector3.zero;
				_isPressed = false;
			}
        }
	}

	private void OnDrag(Vector2 delta)
	{
		// Zeroed first, so after the += below the field holds only this event's delta and not a
		// running sum.
		_totalDelta = Vector3.zero;
		if (_isPressesFirstTime == true)
		{
			_isPressesFirstTime = false;
			return;
		}
	    
		// Sensitivity is scaled by twice the FOV ratio, clamped to 1. Example: Fov 20 with a
		// default of 60 gives 0.667, and any Fov of at least half the default gives full
		// sensitivity.
		float adjustedSensitivity = MainSingleton.PlayerData.Sensitivity * Mathf.Clamp01(CameraRoot.Fov / CameraRoot.DefaultFOV * 2);
	    _delta.Set(adjustedSensitivity * delta.x, adjustedSensitivity * delta.y, 0);
		_totalDelta += _delta;
	}

	private void Start()
	{
		Util.SetScaleX(transform, 1.3f);
		Util.SetScaleY(transform, 1.3f);
	}

	private void Update()
	{
	}

	private void LateUpdate ()
	{
		// A delta that is not read by the end of the frame is lost, so TouchDelta only reports
		// drags from the current frame.
		_totalDelta = Vector3.zero;
	}

	private void ProcessKey(KeyCode keyCode, GameInput.Buttons btn)
	{
		// Sends the same down and up messages that the Scope handlers above listen for.
		if (Input.GetKeyDown(keyCode))
		{
			GameMessenger.Send(GameMessenger.Messages.InputButtonDown, btn);
		}
		else if (Input.GetKeyUp(keyCode))
		{
			GameMessenger.Send(GameMessenger.Messages.InputButtonUp, btn);
		}
	}

    public static bool CheckViewportCoord(ref Vector3 vpos, float borderX, float borderY)
    {
        // True when the point is in front (z ≥ 0) and lies inside the border band. With borderX
        // 0.1, x = 0.95 gives true, while (0.5, 0.5) gives false.
        return
            vpos.z >= 0.0f &&
            ((vpos.x <= borderX || vpos.x >= 1.0f - borderX) ||
             (vpos.y <= borderY || vpos.y >= 1.0f - borderY));
    }

    public static void ClampByViewport(ref Vector3 screenPosition, float borderX)
    {
        // Scales the point about the centre (0.5, 0.5) so that its larger offset becomes 0.5 −
        // borderX. Example: (1.3, 0.5) with border 0.1 gives offset 0.8 and scale 0.5, which
        // yields (0.9, 0.5); points inside the band get pushed outward the same way.
        float offsetX = Mathf.Abs(screenPosition.x - 0.5f);
        float offsetY = Mathf.Abs(screenPosition.y - 0.5f);
        float scale = offsetX > offsetY ? offsetX : offsetY;
        scale = (0.5f - borderX) / scale;
        screenPosition.x = (screenPosition.x - 0.5f) * scale + 0.5f;
        screenPosition.y = (screenPosition.y - 0.5f) * scale + 0.5f;
        screenPosition.z = 0.0f;
    }

    protected override void OnDeactivate()
    {
        // Deactivation releases the instance too, so Exist reads false before Close runs.
        _instance = null;
        base.OnDeactivate();
    }

    #endregion
}
