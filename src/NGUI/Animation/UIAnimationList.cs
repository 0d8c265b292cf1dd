/*
 * Groups UIAnimation components so they can be played, stopped or queried together. Every loop
 * skips null entries, which include components destroyed after being added. PopulateFrom appends
 * components taken from a GameObject. GetLongest prefers the longest non-looping entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIAnimationList : List<UIAnimation>
{
	public UIAnimationList(int capacity) : base(capacity) { }
	
	public void Play()
	{
		for (int i = 0; i < Count; i++)
			if (this[i] != null)
				this[i].Play();
	}
	public void Stop()
	{
		for (int i = 0; i < Count; i++)
			if (this[i] != null)
				this[i].Stop();
	}
	/// <summary>
	/// Stops the animations before clearing, so they don't keep running after the list drops them.
	/// </summary>
	public void StopAndClear()
	{
		Stop();
		Clear();
	}
	
	public UIAnimation GetLongest()
	{
		UIAnimation result = null;
		for (int i = 0; i < Count; i++)
		{
			UIAnimation anim = this[i];
			if (anim != null)
			{
				// The first non-null entry is taken whether or not it loops. After that, only
				// non-looping entries that are strictly longer replace it. For A 2s, B looped 9s
				// and C 4s, the result is C. On a tie the earlier entry stays.
				if (result == null || (!anim.looped && anim.totalDuration > result.totalDuration))
				{
					result = anim;
				}
			}
		}
		return result;
	}
	public void PopulateFrom(GameObject gameObject)
	{
		PopulateFrom(gameObject, false);
	}
	public void PopulateFrom(GameObject gameObject, bool childs)
	{
		// With childs set, the search also covers inactive children. Entries are appended, so
		// calling this twice adds duplicates.
		UIAnimation[] anims = childs ? gameObject.GetComponentsInChildren<UIAnimation>(true) : gameObject.GetComponents<UIAnimation>();
		for (int i = 0; i < anims.Length; i++)
			Add(anims[i]);
	}
	
	public bool IsPlaying()
	{
		// An animation on an inactive object counts as not playing, even when its isPlaying flag
		// is still set.
		for (int i = 0; i < Count; i++)
			if (this[i] != null && this[i].gameObject.activeInHierarchy && this[i].isPlaying)
				return true;
		return false;
	}
}
