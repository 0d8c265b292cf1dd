using UnityEngine;

// The reward of a mission on the missions screen: the war cash it pays ("SCLabel").
public class UIRewardPanel : MonoBehaviour
{
	private UILabel _scLabel;

	public void Init(MissionData mission)
	{
		if (_scLabel == null)
		{
			Transform t = transform.Find("SCLabel");
			if (t != null)
				_scLabel = t.GetComponent<UILabel>();
		}
		if (_scLabel != null)
			_scLabel.text = UIUtil.FormatScCurrencyString(Singleton<MissionsHelper>.Instance.RewardSC(mission), true);
	}
}
