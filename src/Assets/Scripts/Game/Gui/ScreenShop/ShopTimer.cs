using System;
using Zenmetor.Localization;
using UnityEngine;

/// <summary>
/// Label that shows how long a shop item has left.
/// </summary>
public class ShopTimer : MonoBehaviour
{
	public GameObject		timerBack;		// находится выше таймера, чтобы перекрывать тайтлы окон и делать вид, что за них что-то заходит

	private UILabel			_timer;
	private CommonShopItem	_currentItem;

	/// <summary>
	/// Looked up lazily on the same object. If there is no UILabel, this stays null and Update
	/// returns early.
	/// </summary>
	private UILabel _timerLabel { get { if (_timer == null) _timer = transform.GetComponent<UILabel>(); return _timer;	} }

	public void SetTime(CommonShopItem item)
	{
		_currentItem = item;
        var longTimeLeft = _currentItem.overrideTimeLeft.Ticks;
        if (longTimeLeft > 0)
		{
            // The span's ticks are reused as a DateTime, so "HH : mm : ss" prints the part under
            // one day: 90 minutes gives "01 : 30 : 00". A span of 2 days 3 hours shows "2 days".
            // At zero or less, the old text stays.
            var dateTime = new DateTime(longTimeLeft);
            _timerLabel.text = new TimeSpan(longTimeLeft).Days > 0 ? Strings.GetStringFormat("{0} days", new TimeSpan(longTimeLeft).Days) : dateTime.ToString("HH : mm : ss");
		}
	}

	void Update()
	{
        // когда таймер на определенном окне запущен, то при пролистывании не происходит
        // переход на другое окно, когда таймер на другом окне уходит в 00:00:00 был изменен
        // этот метод затем чтобы проходил setTime() 

		if (_timerLabel == null || _currentItem == null)
            return;

        // Repeated every frame so the label follows overrideTimeLeft while this item stays
        // current.
        var longTimeLeft = _currentItem.overrideTimeLeft.Ticks;
        if (longTimeLeft > 0)
        {
            var dateTime = new DateTime(longTimeLeft);
            _timerLabel.text = new TimeSpan(longTimeLeft).Days > 0 ? Strings.GetStringFormat("{0} days", new TimeSpan(longTimeLeft).Days) : dateTime.ToString("HH : mm : ss");
        }
	}

	public void AddAppearAnimations(ref UIAnimationList anims, float delay)
	{
	}
}
