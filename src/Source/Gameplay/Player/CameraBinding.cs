using System;

/// <summary>
/// Where the camera goes for a pose of the player (or a stationary gun): the transforms it sits at and looks at,
/// and its field of view.
/// </summary>
[Serializable]
public class CameraBinding
{
    public CameraRoot.CameraParameters Positioning = new CameraRoot.CameraParameters();
    public CameraRoot.CameraFovParameters FOV = new CameraRoot.CameraFovParameters();
}
