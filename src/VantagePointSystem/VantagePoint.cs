/*
 * A design dummy describing a vantage position: its cover type and cover objects, transition
 * animations, camera and aiming overrides, and an optional stationary gun. It keeps a list of
 * timed warning markers that Update ages each frame. Neighbouring points are looked up at id-1 and
 * id+1 through the current blocking's points controller.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;

public class VantagePoint : DesignDummy 
{
    public enum CoverTypeEnum
    {
        CoverNone,
        CoverSitting,
        CoverStandingLeft,
        CoverStandingRight,
    }

    /// <summary>
    /// Destructible objects forming this point's cover, checked by CoverDestroyed.
    /// </summary>
    [SerializeField] public List<AIDestructionBehaviour> Covers = new List<AIDestructionBehaviour>();

    public CoverTypeEnum CoverType;

    public int id;

    public bool ArrivableVantagePoint = false;

    public enum TransitionOutAnimationType
    {
        Default,
        RunBack,
        RunLeft,
        RunRight,
        RunLeftForvard,
        RunRightForvard,
        JumpOverHigh,
        JumpOverLow,
    }

    public enum TransitionInAnimationType
    {
        Default,
        RunFromBack,
        RunFromLeft,
        RunFromRight
    }

    [SerializeField]
    public TransitionOutAnimationType _transitionOutType = TransitionOutAnimationType.Default;
    [SerializeField]
    public TransitionInAnimationType _transitionInType = TransitionInAnimationType.Default;

    public StationaryGun PlacedStationaryGun { get; set; }

    public bool CameraBorderBounce = false;
    public StationaryGunWhiteBox stationaryGunWhiteBox;
    public bool OverrideAiming = false;
    public VantagePointAimingParametersOverride AimingOverrideParams;

    public bool OverrideLowCameraPoint = false;
    public float LowCameraPoint = 0f;
    public bool OverrideHighCameraPoint = false;

    public float HighCameraPoint = 2.0f;

    public float DefaultPitchAngle = 0;

    public override void SetVisible(bool visible)
    {
        base.SetVisible(visible);
    }

    /// <summary>
    /// A timed marker: Update advances _currentTime and drops the marker once it passes _time.
    /// </summary>
    public class WarningMarker
    {
        public float _currentTime;
        public float _time;
        public float _timeGlow;
        public WarningMarkerType _type;

        public WarningMarker(WarningMarkerType type, float time, float timeGlow)
        {
            _currentTime = 0f;
            _type = type;
            _time = time;
            _timeGlow = timeGlow;
        }
    }

    private List<WarningMarker> _warningMarkerList = new List<WarningMarker>();
    public void AddWarningMarker(WarningMarker warningMarker)
    {
        _warningMarkerList.Add(warningMarker);
    }
    public void RemoveWarningMarker(WarningMarker warningMarker)
    {
        _warningMarkerList.Remove(warningMarker);
    }
    /// <summary>
    /// Returns the first marker in the list, or null when there is none.
    /// </summary>
    public WarningMarker GetWarningMarker()
    {
        if (_warningMarkerList.Count > 0)
        {
            return _warningMarkerList[0];
        }

        return null;
    }
    public WarningMarker[] GetWarningMarkers()
    {
        return _warningMarkerList.ToArray();
    }

    /// <summary>
    /// Walks the list backwards so RemoveAt does not skip the next marker. While paused, no marker
    /// ages. Otherwise each marker gains the scaled delta time and is removed once past its time,
    /// or at once while a bullet or rocket camera exists. For example, a 2 s marker at 1.9 s with a
    /// 0.2 s step reaches 2.1 and is removed.
    /// </summary>
    void Update()
    {
        if (_warningMarkerList.Count > 0)
        {
            for (int i = _warningMarkerList.Count - 1; i >= 0; i--)
            {
                if (TimeManager.IsPaused())
                    continue;

                _warningMarkerList[i]._currentTime += TimeManager.DeltaTimeScaled;
                if (_warningMarkerList[i]._currentTime > _warningMarkerList[i]._time ||BulletCamera.Exists || RocketCamera.Exists)
                {
                    _warningMarkerList.RemoveAt(i);
                }
            }
        }
    }

    public bool ContainsCover()
    {
        return CoverType != CoverTypeEnum.CoverNone;
    }

    /// <summary>
    /// Returns true unless some non-null cover has a destruction that is not destroyed. So no
    /// covers, only null covers, or covers without destructions all count as destroyed.
    /// </summary>
    public bool CoverDestroyed()
    {
        foreach (var cover in Covers)
        {
            if (cover == null)
                continue;

            if (cover.Destructions.Length <= 0)
                continue;

            foreach (var destr in cover.Destructions)
            {
                if (!destr.IsDestroyed)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// The point at index id-1 in the current blocking's points controller; null for id 0 or when
    /// there is no blocking or controller.
    /// </summary>
    public VantagePoint LeftVantagePoint
    {
        get
        {
            if (LevelRoot.CurrentBlocking == null || LevelRoot.CurrentBlocking.GetPointsController() == null)
                return null;

            if (id == 0)
                return null;

            return LevelRoot.CurrentBlocking.GetPointsController().GetVantagePointByIdx(id - 1);
        }
    }

    /// <summary>
    /// The point at index id+1; what comes back past the end depends on GetVantagePointByIdx.
    /// </summary>
    public VantagePoint RightVantagePoint
    {
        get
        {
            if (LevelRoot.CurrentBlocking == null || LevelRoot.CurrentBlocking.GetPointsController() == null)
                return null;

            return LevelRoot.CurrentBlocking.GetPointsController().GetVantagePointByIdx(id + 1);
        }
    }
}
