/*
 * Finds the plane's named child transforms: propellers, shot barrels and smoke anchors.
 * ConstructCollider fills the propeller and barrel lists and gives every child collider a
 * RootResponder pointing back at this GameObject. Update spins each propeller every frame.
 * ChangeModelToDestroyModel empties both lists and looks up only the propellers again, so no shot
 * barrels remain after the swap.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIAirPlaneModel : AIModel {
    public          float        PropellerRotationSpeed = -1000f;
    public          List<string> PropellerNames;
    public          List<string> ShotBarrelNames;
    private         List<Transform> _shotBarrels = new List<Transform>();
    private         List<Transform> _propellers  = new List<Transform>();
    public          string               LightSmokeName;
    public          string               HeavySmokeName;
    private AIAnimationEndedDelegate _onEndDelegate;
    /// <summary>
    /// Smoke anchors are searched by name on every read rather than cached.
    /// </summary>
    public Transform LightSmoke { get { return Utils.FindTransform(transform, LightSmokeName); } }

    public Transform HeavySmoke { get { return Utils.FindTransform(transform, HeavySmokeName); } }

    public int ShotBarrelCount { get { return _shotBarrels.Count; } }

    /// <summary>
    /// An out-of-range index returns the model's own transform instead of throwing.
    /// </summary>
    public Transform ShotBarrel(int index) {
        return (index < 0 || index >= _shotBarrels.Count ? transform : _shotBarrels[index]);
    }

    /// <summary>
    /// Appends to the list without clearing it, so callers clear it first to avoid duplicates.
    /// Names with no matching child are skipped.
    /// </summary>
    private void AddPropellers() {
        if (PropellerNames != null && PropellerNames.Count > 0) {
            foreach (string propellerName in PropellerNames) {
                Transform transform = Utils.FindTransform(base.transform,
                                                          propellerName);
                if (transform == null) continue;
                if (_propellers == null) {
                    _propellers = new List<Transform>();
                }
                _propellers.Add(transform);
            }
        }
    }

    private void AddShotBarrels() {
        if (ShotBarrelNames != null && ShotBarrelNames.Count > 0) {
            foreach (string shotBarrelName in ShotBarrelNames) {
                Transform transform = Utils.FindTransform(base.transform,
                                                          shotBarrelName);
                if (transform == null) continue;
                if (_shotBarrels == null) {
                    _shotBarrels = new List<Transform>();
                }
                _shotBarrels.Add(transform);
            }
        }
    }

    protected override void Awake() {
        base.Awake(); }

    private void Start() {}

    /// <summary>
    /// Spins each propeller by PropellerRotationSpeed degrees per second about its local Y. For
    /// example, -1000 * 0.0167 ≈ -16.7 degrees per frame at 60 fps.
    /// </summary>
    private void Update() {
        if (_propellers == null || _propellers.Count <= 0) return;
        foreach (Transform propeller in _propellers) {
            if (propeller == null) continue;
            propeller.localRotation *= Quaternion.AngleAxis(PropellerRotationSpeed * Time.deltaTime,
                                                            Vector3.up);
        }
    }

    protected override void ConstructCollider() {
        AddPropellers();
        AddShotBarrels();
        // Passing true includes colliders on inactive children as well.
        Collider[] componentsInChildren = GetComponentsInChildren<Collider>(true);
        RootResponder rootResponder = null;
        foreach (Collider obj in componentsInChildren) {
            rootResponder          = obj.gameObject.AddComponent<RootResponder>();
            rootResponder.RootObject = gameObject;
        }
    }

    /// <summary>
    /// Walks the children backwards, because reparenting a child removes it from parent and shifts
    /// the indices of the ones after it. The recursion runs before each child is moved, so every
    /// descendant ends up under newParent with its own non-kinematic, gravity-driven Rigidbody.
    /// </summary>
    private void DividingParts(Transform parent,
                               Transform newParent) {
        for (var i = parent.GetChildCount() - 1; i >= 0; i--) {
            DividingParts(parent.GetChild(i), newParent);
            Rigidbody rigidbody = ((parent.GetChild(i)).gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody);
            if (rigidbody != null) {
                rigidbody.useGravity = true;
                rigidbody.isKinematic = false;
            }
            parent.GetChild(i).parent = newParent;
        }
    }

    public override void ChangeModelToDestroyModel() {
        base.ChangeModelToDestroyModel();
        // Lists are emptied before the lookup, since AddPropellers only appends. Shot barrels are
        // not looked up again, so ShotBarrelCount becomes 0.
        _propellers.Clear();
        _shotBarrels.Clear();
        AddPropellers();
    }
}
