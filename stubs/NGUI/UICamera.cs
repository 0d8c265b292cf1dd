// Part of the stand-in for NGUI 2.x, written from the game's callers: the event system of the UI. There are no raycasts:
// the host names the object that a finger taps and calls UICamera.Tap, which sends that object NGUI's events; a finger that
// stays down and moves is Press, Drag each frame, and Release.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None, Always, BasedOnDelta }

    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public Camera pressedCam;
        public GameObject current;
        public GameObject pressed;
        public float clickTime;
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    static readonly List<UICamera> s_list = new List<UICamera>();
    static GameObject s_selected;
    static MouseOrTouch s_held;

    // How far (pixels) a touch moves before it no longer counts as a click.
    const float TouchDragThreshold = 40f;

    public static MouseOrTouch currentTouch;
    public static int currentTouchID = -1;
    public static Camera currentCamera;
    public static Vector2 lastTouchPosition = Vector2.zero;
    public static GameObject hoveredObject;
    public static GameObject genericEventHandler;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    public static Camera mainCamera { get { UICamera cam = eventHandler; return cam != null ? cam.cachedCamera : null; } }

    public static UICamera eventHandler
    {
        get
        {
            foreach (UICamera cam in s_list) if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy) return cam;
            return null;
        }
    }

    // The selected object; a change sends OnSelect(false) to the old one and OnSelect(true) to the new one.
    public static GameObject selectedObject
    {
        get { return s_selected; }
        set
        {
            if (s_selected == value) return;
            GameObject old = s_selected;
            s_selected = value;
            if (old != null) Notify(old, "OnSelect", false);
            if (value != null) Notify(value, "OnSelect", true);
        }
    }

    // The UI camera of objects on this layer (the camera's own object is on that layer).
    public static UICamera FindCameraForLayer(int layer)
    {
        foreach (UICamera cam in s_list) if (cam != null && cam.gameObject.layer == layer) return cam;
        return null;
    }

    void Awake() { if (!s_list.Contains(this)) s_list.Add(this); }

    void OnDestroy() { s_list.Remove(this); }

    // A finger taps the object: OnPress(true), OnPress(false), then OnClick, as NGUI sends them for a touch that does not
    // move; the generic event handler receives a copy of each.
    public static void Tap(GameObject target)
    {
        MouseOrTouch held = s_held; // a finger held elsewhere stays down
        Press(target);
        Release();
        s_held = held;
    }

    // A finger goes down on the object and stays: OnPress(true).
    public static void Press(GameObject target)
    {
        if (target == null || !target.activeInHierarchy) return;
        UICamera cam = FindCameraForLayer(target.layer) ?? eventHandler;
        currentCamera = cam != null ? cam.cachedCamera : null;
        Vector2 pos = ScreenPoint(target);
        s_held = new MouseOrTouch { pos = pos, lastPos = pos, pressedCam = currentCamera, current = target, pressed = target, clickTime = Time.unscaledTime, clickNotification = ClickNotification.BasedOnDelta };
        lastTouchPosition = pos;
        hoveredObject = target;
        Send(s_held, "OnPress", true);
        selectedObject = target;
    }

    // The held finger moves by delta (screen pixels): OnDrag(delta) to the object it pressed.
    public static void Drag(Vector2 delta)
    {
        if (s_held == null) return;
        s_held.lastPos = s_held.pos;
        s_held.pos += delta;
        s_held.delta = delta;
        s_held.totalDelta += delta;
        lastTouchPosition = s_held.pos;
        if (s_held.totalDelta.magnitude > TouchDragThreshold) s_held.clickNotification = ClickNotification.None;
        Send(s_held, "OnDrag", delta);
    }

    // The held finger lifts: OnPress(false), and OnClick if it has not moved past the drag threshold.
    public static void Release()
    {
        MouseOrTouch touch = s_held;
        if (touch == null) return;
        s_held = null;
        Send(touch, "OnPress", false);
        if (touch.clickNotification != ClickNotification.None) Send(touch, "OnClick", null);
    }

    static void Send(MouseOrTouch touch, string funcName, object obj)
    {
        currentTouchID = 0;
        currentTouch = touch;
        Notify(touch.pressed, funcName, obj);
        currentTouch = null;
        currentTouchID = -1;
    }

    static void Notify(GameObject go, string funcName, object obj)
    {
        if (!NGUITools.GetActive(go)) return;
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        if (genericEventHandler != null && genericEventHandler != go) genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    // Where the object appears on the screen: its position under the UIRoot, in the root's pixels, scaled to the screen.
    static Vector2 ScreenPoint(GameObject go)
    {
        Vector2 center = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        UIRoot root = NGUITools.FindInParents<UIRoot>(go);
        if (root == null) return center;
        Vector3 p = root.transform.InverseTransformPoint(go.transform.position);
        float k = (float)Screen.height / Mathf.Max(1, root.activeHeight);
        return new Vector2(center.x + p.x * k, center.y + p.y * k);
    }
}
