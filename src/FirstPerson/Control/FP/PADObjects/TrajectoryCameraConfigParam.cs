using System;

/// <summary>
/// One entry of TrajectoryCameraConfig's list, the camera set-up of one trajectory; nothing reads it yet.
/// </summary>
[Serializable]
public class TrajectoryCameraConfigParam
{
}
