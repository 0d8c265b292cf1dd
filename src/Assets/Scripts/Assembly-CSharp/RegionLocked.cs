/*
 * Caches the RegionLockedLabel child in Awake and shows the text given to Init.
 */
using UnityEngine;

public class RegionLocked : MonoBehaviour {
	
	private UILabel _regionLockedLabel;
	
	private void Awake () {
		Util.GetComponent<UILabel> (this, ref _regionLockedLabel, "RegionLockedLabel");
	}
	
	public void Init (string text) {
		_regionLockedLabel.text = text;
	}
}
