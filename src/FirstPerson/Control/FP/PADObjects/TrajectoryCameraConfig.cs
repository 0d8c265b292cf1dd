/*
 * Unity asset for camera trajectory settings: a move curve from 0 to 1, a shake curve rising to 1
 * by 0.2, holding until 0.8 and ending at 0, and parameter entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrajectoryCameraConfig : ScriptableObject
{
	
	public AnimationCurve FactorMove = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public AnimationCurve FactorShake = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f),new Keyframe(0.2f, 1f, 1f, 0f), new Keyframe(0.8f, 1f, 1f, 0f), new Keyframe(1f, 0f, 1f, 0f));
	
	public List<TrajectoryCameraConfigParam> TrajectoryCameraConfigParams = new List<TrajectoryCameraConfigParam>();
}
