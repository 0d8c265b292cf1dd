using System.Text;
using UnityEngine;
using Zenmetor.UnityBuildSystem;

// The build's description shown by the settings' hidden tap: version and build tag, and with details the engine,
// the device and the screen.
public static class BuildInfoText
{
	public static string Get(bool details)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("Version: ").Append(BuildInfo.bundleShortVersionString).Append('\n');
		sb.Append("Build: ").Append(BuildInfo.buildTag);
		if (details)
		{
			sb.Append('\n').Append("Engine: ").Append(Application.unityVersion);
			sb.Append('\n').Append("Device: ").Append(SystemInfo.deviceModel);
			sb.Append('\n').Append("OS: ").Append(SystemInfo.operatingSystem);
			sb.Append('\n').Append("Screen: ").Append(Screen.width).Append('x').Append(Screen.height);
		}
		return sb.ToString();
	}
}
