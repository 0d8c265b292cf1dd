using UnityEngine;

// The health bar over an enemy: placed over the enemy's screen position, its bar ("Bar") filled to the health.
public class HUD_EnemyHealthBar : HUD_Element
{
	private UISprite _bar;

	protected override void Create()
	{
		_type = EHUDElementType.ENEMY_HEALTH_BAR;
		Transform t = transform.Find("Bar");
		if (t != null)
			_bar = t.GetComponent<UISprite>();
		base.Create();
	}

	// position is the enemy's point in the world; the bar stands barUp (healthBarUp) world units over it.
	public void SetPosition(Vector3 position, float barUp, float healthBarUp)
	{
		Camera cam = Camera.main;
		Camera ui = UICamera.mainCamera;
		if (cam == null || ui == null)
			return;
		Vector3 viewport = cam.WorldToViewportPoint(position + Vector3.up * (barUp + healthBarUp));
		Vector3 world = ui.ViewportToWorldPoint(viewport);
		transform.position = new Vector3(world.x, world.y, transform.position.z);
	}

	public void SetEnemyHealthPercentage(float percentage)
	{
		if (_bar != null)
			_bar.fillAmount = Mathf.Clamp01(percentage);
	}
}
