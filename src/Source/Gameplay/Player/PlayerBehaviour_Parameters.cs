using System;
using UnityEngine;

namespace Normandy.Player
{
    /// <summary>
    /// The player's settings, a component of PlayerRoot: the camera binding of each pose and cover, of moving between
    /// vantage points and of the level's end, the aiming, the muzzle flashes of the win animation. A binding whose
    /// transforms the prefab leaves unset takes them from the player's child named after the binding (its children
    /// "Position" and "Target").
    /// </summary>
    public class PlayerBehaviour_Parameters : MonoBehaviour
    {
        [Serializable]
        public class MuzzleFlashesTimeline
        {
            public float[] SeconsAfterStart = new float[0];
        }

        public CameraBinding NormalCameraBinding = MakeBinding(35f, 45f);
        public CameraBinding CoverSittingCameraBinding = MakeBinding(35f, 45f);
        public CameraBinding CoverStandingLeftCameraBinding = MakeBinding(35f, 45f);
        public CameraBinding CoverStandingRightCameraBinding = MakeBinding(35f, 45f);
        public CameraBinding ScopeShootingCameraBinding = MakeBinding(20f, 25f);
        public CameraBinding ScopeShootingLeftCameraBinding = MakeBinding(20f, 25f);
        public CameraBinding ChangeVPCameraBinding = MakeBinding(35f, 45f);
        public CameraBinding TankCameraBinding = MakeBinding(40f, 50f);
        public CameraBinding TankChangeVPCameraBinding = MakeBinding(40f, 50f);
        public CameraBinding FinishedLevelCameraBinding = MakeBinding(35f, 45f);

        // how the camera sits in cover, from its bind position (the transition's last point)
        public Vector3 CoverCameraOffset = Vector3.zero;

        public AimingParameters AimingParameters = new AimingParameters();

        public MuzzleFlashesTimeline WinAnimationMuzzleFlashes = new MuzzleFlashesTimeline();

        private static CameraBinding MakeBinding(float phoneFov, float tabletFov)
        {
            CameraBinding binding = new CameraBinding();
            binding.Positioning.TimeInterpolate = 0.3f;
            binding.FOV.PhoneFOV = phoneFov;
            binding.FOV.TabletFOV = tabletFov;
            binding.FOV.PhoneZoomedFOV = phoneFov;
            binding.FOV.TabletZoomedFOV = tabletFov;
            binding.FOV.TimeInterpolate = 0.3f;
            return binding;
        }

        private void Start()
        {
            Resolve(NormalCameraBinding, "NormalCameraBinding");
            Resolve(CoverSittingCameraBinding, "CoverSittingCameraBinding");
            Resolve(CoverStandingLeftCameraBinding, "CoverStandingLeftCameraBinding");
            Resolve(CoverStandingRightCameraBinding, "CoverStandingRightCameraBinding");
            Resolve(ScopeShootingCameraBinding, "ScopeShootingCameraBinding");
            Resolve(ScopeShootingLeftCameraBinding, "ScopeShootingLeftCameraBinding");
            Resolve(ChangeVPCameraBinding, "ChangeVPCameraBinding");
            Resolve(TankCameraBinding, "TankCameraBinding");
            Resolve(TankChangeVPCameraBinding, "TankChangeVPCameraBinding");
            Resolve(FinishedLevelCameraBinding, "FinishedLevelCameraBinding");
        }

        public CameraBinding CameraBindForCurrentPoseAndCoverType(EPose pose, VantagePoint.CoverTypeEnum coverType)
        {
            if (PlayerWeaponRoot.Type == WeaponType.TANK)
            {
                return Resolve(TankCameraBinding, "TankCameraBinding");
            }

            switch (pose)
            {
                case EPose.SCOPE:
                    return coverType == VantagePoint.CoverTypeEnum.CoverStandingLeft
                        ? Resolve(ScopeShootingLeftCameraBinding, "ScopeShootingLeftCameraBinding")
                        : Resolve(ScopeShootingCameraBinding, "ScopeShootingCameraBinding");

                case EPose.COVER:
                    switch (coverType)
                    {
                        case VantagePoint.CoverTypeEnum.CoverSitting:
                            return Resolve(CoverSittingCameraBinding, "CoverSittingCameraBinding");
                        case VantagePoint.CoverTypeEnum.CoverStandingLeft:
                            return Resolve(CoverStandingLeftCameraBinding, "CoverStandingLeftCameraBinding");
                        case VantagePoint.CoverTypeEnum.CoverStandingRight:
                            return Resolve(CoverStandingRightCameraBinding, "CoverStandingRightCameraBinding");
                    }
                    break;
            }

            return Resolve(NormalCameraBinding, "NormalCameraBinding");
        }

        public Vector3 CameraOffsetForCurrentPoseAndCoverType(EPose pose, VantagePoint.CoverTypeEnum coverType)
        {
            return pose == EPose.COVER && coverType != VantagePoint.CoverTypeEnum.CoverNone ? CoverCameraOffset : Vector3.zero;
        }

        public CameraBinding CameraBindForFinishedLevel()
        {
            return Resolve(FinishedLevelCameraBinding, "FinishedLevelCameraBinding");
        }

        private CameraBinding Resolve(CameraBinding binding, string name)
        {
            if (binding.Positioning.BindPositionTransform == null)
            {
                Transform dummy = Utils.FindTransformRecursive(transform, name);
                if (dummy != null)
                {
                    Transform position = dummy.Find("Position");
                    binding.Positioning.BindPositionTransform = position != null ? position : dummy;
                    binding.Positioning.BindTargetTransform = dummy.Find("Target");
                }
            }
            return binding;
        }
    }
}
