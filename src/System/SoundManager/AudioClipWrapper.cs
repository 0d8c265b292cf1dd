using UnityEngine;

/// <summary>
/// One clip of a sound, with the subtitle that goes with it (empty for none).
/// </summary>
public class AudioClipWrapper
{
	public AudioClip clip;
	public string subtitle = string.Empty;
}
