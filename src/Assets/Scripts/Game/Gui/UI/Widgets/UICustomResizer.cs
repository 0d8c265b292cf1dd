/*
 * Every frame, takes the screen width left after the collider widths of the settings and missions
 * buttons and splits it evenly among the active UIGlowButton objects under the parent. It then
 * resizes this button's collider and glow sprite to that share and moves the button into slot
 * buttonNumber.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Custom Resizer")]
public class UICustomResizer : MonoBehaviour
{
	UIGlowButton button;
	public UISimpleButton settingsButton;
	public UIBaseButton missionsButton;
	public int buttonNumber = -1;

	void Awake ()
	{
		button = GetComponent<UIGlowButton>();
	}
		
	void Update ()
	{
		// Counts this button too, and only objects whose own activeSelf is true.
		UIGlowButton[] buttons = transform.parent.gameObject.GetComponentsInChildren<UIGlowButton>();
		int activeButtons = 0;
		foreach(UIGlowButton b in buttons)
		{
			if(b.gameObject.activeSelf) activeButtons++;
		}
		
		// Nothing is resized unless both buttons are assigned and buttonNumber is zero or more.
		if(settingsButton && missionsButton && buttonNumber >= 0)
		{
			float width = UIUtil.ScreenWidth();
			var colliderSetting = settingsButton.collider as BoxCollider;
			var colliderMissions = missionsButton.collider as BoxCollider;
			var settingsWidth = colliderSetting.size.x * 1;
			var missionsWidth = colliderMissions.size.x * 1;
			float widthLeft = width - settingsWidth - missionsWidth;
			float oneButtonWidth = widthLeft / activeButtons;
			
			// With width 1000, both side colliders 100 wide and 4 active buttons, each share is
			// 200, so slot 2 goes to settingsX + 100 + 400.
			float xPosition = settingsButton.transform.localPosition.x + settingsWidth + oneButtonWidth * buttonNumber;

			var size = (collider as BoxCollider).size;
			size.x = oneButtonWidth;
			(collider as BoxCollider).size = size;

			UIUtil.SetWidth(button.glowSprite, oneButtonWidth);

			Vector3 center = (collider as BoxCollider).center;
			center.x = oneButtonWidth / 2;
			(collider as BoxCollider).center = center;
			// The label is centred and the button is moved only when the button and its text label
			// both exist.
			if(button && button.textLabel)
			{
				Vector3 v = button.textLabel.transform.localPosition;
				v.x = oneButtonWidth / 2;
				button.textLabel.transform.localPosition = v;
				button.transform.localPosition = new Vector3(xPosition, button.transform.localPosition.y, button.transform.localPosition.z);
			}
		}
	}
}
