/*
 * Serializable camera angle limits: left, right and up default to 45, and down defaults to 25.
 */
using System;
using UnityEngine;

[Serializable]
public class VantagePointAimingParametersOverride
{
    public float CameraHorizontalLeftAngle = 45f;
    public float CameraHorizontalRightAngle = 45f;
    public float CameraVerticalUpAngle = 45f;
    public float CameraVerticalDownAngle = 25f;
}
