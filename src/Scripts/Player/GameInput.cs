using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's buttons in a mission. The HUD's buttons (and the tutorial) send GameMessenger InputButtonDown and
/// InputButtonUp with the button; the engine's keys work too (Space fire, R reload, C cover, Q/E or the arrows left
/// and right, Z scope, G grenade, H medkit). Presses and releases become visible all at once at a frame's first read:
/// for that frame a button is down (or up) if it went down (or up) since the last frame, and pressed if it is held or
/// went down, so that a tap is a press of one frame. The aiming drag is the HUD's (HUDRoot.TouchDelta).
/// </summary>
public class GameInput : SingletonMonoBehaviour<GameInput>
{
    public enum Buttons
    {
        Fire,
        Reload,
        Cover,
        Scope,
        Left,
        Right,
        ThrowGrenade,
        Medkit
    }

    private struct ButtonEvent
    {
        public Buttons button;
        public bool down;
    }

    private static readonly KeyValuePair<KeyCode, Buttons>[] _keys =
    {
        new KeyValuePair<KeyCode, Buttons>(KeyCode.Space, Buttons.Fire),
        new KeyValuePair<KeyCode, Buttons>(KeyCode.R, Buttons.Reload),
        new KeyValuePair<KeyCode, Buttons>(KeyCode.C, Buttons.Cover),
        new KeyValuePair<KeyCode, Buttons>(KeyCode.Z, Buttons.Scope),
        new KeyValuePair<KeyCode, Buttons>(KeyCode.Q, Buttons.Left),
        new KeyValuePair<KeyCode, Buttons>(KeyCode.LeftArrow, Buttons.Left),
        new KeyValuePair<KeyCode, Buttons>(KeyCode.E, Buttons.Right),
        new KeyValuePair<KeyCode, Buttons>(KeyCode.RightArrow, Buttons.Right),
        new KeyValuePair<KeyCode, Buttons>(KeyCode.G, Buttons.ThrowGrenade),
        new KeyValuePair<KeyCode, Buttons>(KeyCode.H, Buttons.Medkit)
    };

    private static readonly List<ButtonEvent> _pending = new List<ButtonEvent>();
    private static readonly HashSet<Buttons> _held = new HashSet<Buttons>();
    private static readonly HashSet<Buttons> _down = new HashSet<Buttons>();
    private static readonly HashSet<Buttons> _up = new HashSet<Buttons>();
    private static int _sampledFrame = -1;

    public static Vector3 TouchDelta
    {
        get { return HUDRoot.TouchDelta; }
    }

    public static bool GetButtonDown(Buttons button)
    {
        Sample();
        return _down.Contains(button);
    }

    public static bool GetButtonUp(Buttons button)
    {
        Sample();
        return _up.Contains(button);
    }

    public static bool GetButtonPressed(Buttons button)
    {
        Sample();
        return _held.Contains(button) || _down.Contains(button);
    }

    // every button is let go: nothing pressed carries over (a blocking changes, the tutorial waits for a button)
    public static void AllButtonsOff()
    {
        _pending.Clear();
        _held.Clear();
        _down.Clear();
        _up.Clear();
        _sampledFrame = Time.frameCount;
    }

    private static void Press(Buttons button, bool down)
    {
        _pending.Add(new ButtonEvent { button = button, down = down });
    }

    // the first read of a frame takes in what happened since the previous frame
    private static void Sample()
    {
        if (_sampledFrame == Time.frameCount)
        {
            return;
        }
        _sampledFrame = Time.frameCount;

        _down.Clear();
        _up.Clear();

        foreach (KeyValuePair<KeyCode, Buttons> key in _keys)
        {
            if (Input.GetKeyDown(key.Key))
            {
                Press(key.Value, true);
            }
            if (Input.GetKeyUp(key.Key))
            {
                Press(key.Value, false);
            }
        }

        foreach (ButtonEvent e in _pending)
        {
            if (e.down)
            {
                _held.Add(e.button);
                _down.Add(e.button);
            }
            else
            {
                _held.Remove(e.button);
                _up.Add(e.button);
            }
        }
        _pending.Clear();
    }

    protected override void Awake()
    {
        base.Awake();
        AllButtonsOff();
        GameMessenger.Subscribe(GameMessenger.Messages.InputButtonDown, this);
        GameMessenger.Subscribe(GameMessenger.Messages.InputButtonUp, this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameMessenger.Unsubscribe(GameMessenger.Messages.InputButtonDown, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.InputButtonUp, this);
    }

    private void Update()
    {
        Sample();
    }

    private void OnInputButtonDown(Buttons button)
    {
        Press(button, true);
    }

    private void OnInputButtonUp(Buttons button)
    {
        Press(button, false);
    }
}
