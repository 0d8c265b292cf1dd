using System;

/// <summary>
/// How the player aims: how far the view turns each way from the vantage point, how fast a drag turns it, how far
/// the model's turn lags behind; for a stationary gun, also where its aim starts.
/// </summary>
[Serializable]
public class AimingParameters
{
    public float CameraHorizontalLeftAngle = 45f;
    public float CameraHorizontalRightAngle = 45f;
    public float CameraVerticalUpAngle = 30f;
    public float CameraVerticalDownAngle = 20f;

    public float SensivityHorizontal = 1f;
    public float SensivityVertical = 1f;

    public float ModelRotationLag = 10f;
    public float TankModelRotationLag = 30f;

    public float InitHorizontalAngle;
    public float InitVerticalUpAngle;
}
