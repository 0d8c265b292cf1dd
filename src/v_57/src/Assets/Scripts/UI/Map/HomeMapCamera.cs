/*
 * Drives the map camera: it follows a camera anchor with damping and slides sideways while the
 * player drags, while the map anchor moves a quarter as far. While the object is enabled it is
 * UICamera's generic event handler, which delivers OnPress and OnDrag. ProcessTouch builds up the
 * drag length and a mean drag speed. Releasing a fast and long enough swipe raises onChangeRegion
 * with -1 or 1.
 */
using System;
using UnityEngine;

public class HomeMapCamera : MonoBehaviour {
   /// <summary>
   /// The minimum drag length, in local UI units, that a release needs before it can change region.
   /// </summary>
   private const float minDragToChangeRegion = 50f;
   public float positionDamping = 10f;
   public float rotationDamping = 10f;
   public float shiftDamping = 10f;
   public float changeRegionDragThreshold = 0.1f;
   public float maxDrag = 1f;
   public float dragSensitivity = 1f;
   public bool dragEnabled = true;

   public System.Action<bool> onPress;
   public System.Action<int> onChangeRegion;

   Transform _cameraAnchor;
   Transform _mapAnchor;
   Vector3 _mapPosition;

   Vector2 _screenPointToLocal;
   float _lastTouchTime;
   Vector2 _lastTouchPos;
   float _dragTime;

   Vector3 _shiftSmoothed;
   Vector2 _dragSpeedMean;
   int _dragSpeedN;
   Vector2 _dragDelta;

   Vector3 _position;
   Quaternion _rotation;

   void Awake() {
      // Touch positions in pixels are scaled by this to get local UI units.
      _screenPointToLocal = new Vector2(UIUtil.PixelsToLocal(), UIUtil.PixelsToLocal());
      _position = transform.position;
      _rotation = transform.rotation;

      _cameraAnchor = transform;

      if (!MainSingleton.Exists || MainSingleton.NUI == null) {
         return;
      }
      MainSingleton.NUI.mapUICamera = gameObject.GetComponent<UICamera>();
   }

   void OnDestroy() {
      if (!MainSingleton.Exists || NUIRoot.Instance == null || MainSingleton.NUI == null) {
         return;
      }
      MainSingleton.NUI.mapUICamera = null;
   }

   public void SetAnchor(Transform cameraAnchor, Transform mapAnchor) {
      // Puts the previous map anchor back at its stored position before switching. Only the first
      // call snaps the camera straight onto the new anchor instead of easing there.
      if (_mapAnchor) {
         _mapAnchor.transform.localPosition = _mapPosition;
      }
      else {
         _position = cameraAnchor.position;
         _rotation = cameraAnchor.rotation;
      }
      _cameraAnchor = cameraAnchor;
      _mapAnchor = mapAnchor;
      _mapPosition = mapAnchor.transform.localPosition;
   }

   void LateUpdate() {
      if (_mapAnchor == null) {
         return;
      }

      _position = Vector3.Lerp(_position, _cameraAnchor.position, Time.deltaTime * positionDamping);
      _rotation = Quaternion.Lerp(_rotation, _cameraAnchor.rotation, Time.deltaTime * rotationDamping);

      // Only horizontal drag counts: the drag sum times the sensitivity, clamped to plus or minus
      // maxDrag. For example, a sum of 3 with sensitivity 1 clamps to 1.
      var shx = Mathf.Clamp(_dragDelta.x * dragSensitivity, -maxDrag, maxDrag);
      var shy = 0f;
      var shift = transform.right * shx + transform.up * shy;

      _shiftSmoothed = Vector3.Lerp(_shiftSmoothed, shift, Time.deltaTime * shiftDamping);

      transform.position = _position - _shiftSmoothed;
      transform.rotation = _rotation;
      _mapAnchor.transform.localPosition = _mapPosition - _shiftSmoothed / 4f;
   }

   public bool InMove() {
      // True while the eased position has not reached the anchor on some axis; rotation is not
      // checked.
      return
         !Mathf.Approximately(_position.x, _cameraAnchor.position.x) ||
         !Mathf.Approximately(_position.y, _cameraAnchor.position.y) ||
         !Mathf.Approximately(_position.z, _cameraAnchor.position.z);
   }

   void OnEnable() {
      UICamera.genericEventHandler = this.gameObject;
   }

   void OnDisable() {
      UICamera.genericEventHandler = null;
   }

   void OnPress(bool isPressed) {
      if (isPressed) {
         ProcessTouch(true);
      }
      else {
         // A swipe counts only if its mean horizontal speed passes the threshold and the drag is
         // longer than 50 units. A rightward swipe, with a positive mean x, asks for -1.
         if (Mathf.Abs(_dragSpeedMean.x) > changeRegionDragThreshold && _dragDelta.magnitude > minDragToChangeRegion && onChangeRegion != null) {
            onChangeRegion(_dragSpeedMean.x > 0 ? -1 : 1);
         }

         _dragSpeedMean = Vector2.zero;
         _dragSpeedN = 0;
         _dragDelta = Vector2.zero;
      }

      if (onPress != null) {
         onPress(isPressed);
      }
   }

   void OnDrag(Vector2 drag) {
      ProcessTouch(false);
   }

   void ProcessTouch(bool first) {
      var current = UICamera.currentTouch;
      var pos = Vector2.Scale(current.pos, _screenPointToLocal);

      var time = TimeManager.GetRealTime();
      var delta = time - _lastTouchTime;

      // A new press, or dragging being switched off, restarts the statistics, so no speed or shift
      // builds up.
      if (first || !dragEnabled) {
         _dragSpeedMean = Vector2.zero;
         _dragSpeedN = 0;
         _dragDelta = Vector2.zero;
         _dragTime = 0f;
      }
      else {
         var dragVec = pos - _lastTouchPos;
         var speed = dragVec / delta;
         // This is a running mean: with a mean of 10 over 2 samples and a new speed of 40, the
         // mean becomes (20 + 40) / 3 = 20.
         _dragSpeedMean = (_dragSpeedMean * _dragSpeedN + speed) / (_dragSpeedN + 1);
         _dragSpeedN++;
         _dragDelta += dragVec;
         _dragTime += delta;
      }

      _lastTouchPos = pos;
      _lastTouchTime = time;
   }

}
