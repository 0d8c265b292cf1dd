using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A firepoint behind cover. Each shooting pose is on, off, or (Auto) decided by the cover in front: a low cover
/// lets the soldier shoot sitting over it and standing, a high one only stepping out to a side that is free.
/// </summary>
public class AIHumanFirePoint : AIHumanFirePoint_Base
{
    private const float COVER_DISTANCE = 1.5f;
    private const float LOW_HEIGHT = 0.5f;
    private const float HIGH_HEIGHT = 1.5f;
    private const float SIDE_STEP = 0.6f;

    public EPoseMode PoseStandingMode = EPoseMode.Auto;
    public EPoseMode PoseSitMode = EPoseMode.Auto;
    public EPoseMode PoseSitLeftMode = EPoseMode.Auto;
    public EPoseMode PoseSitRightMode = EPoseMode.Auto;

    public override List<AIHuman_ShootPoseType> GetShootPosesSupported()
    {
        bool lowCover = Blocked(Vector3.zero, LOW_HEIGHT);
        bool highCover = Blocked(Vector3.zero, HIGH_HEIGHT);
        List<AIHuman_ShootPoseType> poses = new List<AIHuman_ShootPoseType>();
        if (Supported(PoseStandingMode, !highCover))
        {
            poses.Add(AIHuman_ShootPoseType.PoseStanding);
        }
        if (Supported(PoseSitMode, lowCover && !highCover))
        {
            poses.Add(AIHuman_ShootPoseType.PoseSit);
        }
        if (Supported(PoseSitLeftMode, highCover && !Blocked(-transform.right * SIDE_STEP, HIGH_HEIGHT)))
        {
            poses.Add(AIHuman_ShootPoseType.PoseSitLeft);
        }
        if (Supported(PoseSitRightMode, highCover && !Blocked(transform.right * SIDE_STEP, HIGH_HEIGHT)))
        {
            poses.Add(AIHuman_ShootPoseType.PoseSitRight);
        }
        if (poses.Count == 0)
        {
            poses.Add(AIHuman_ShootPoseType.PoseStanding);
        }
        return poses;
    }

    public override Vector3 ShootingPosePosition(AIHuman_ShootPoseType pose)
    {
        switch (pose)
        {
            case AIHuman_ShootPoseType.PoseSitLeft:
                return transform.position - transform.right * SIDE_STEP;
            case AIHuman_ShootPoseType.PoseSitRight:
                return transform.position + transform.right * SIDE_STEP;
            default:
                return transform.position;
        }
    }

    private static bool Supported(EPoseMode mode, bool byCover)
    {
        return mode == EPoseMode.AlwaysEnabled || (mode == EPoseMode.Auto && byCover);
    }

    // Whether something stands in front of the point (moved by offset) at the height.
    private bool Blocked(Vector3 offset, float height)
    {
        return Physics.Raycast(transform.position + offset + Vector3.up * height, transform.forward, COVER_DISTANCE);
    }
}
