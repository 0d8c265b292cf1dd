using UnityEngine;

/// <summary>
/// The game's constants: its layers (from the project settings' layer table, where those that bullets, shells and
/// explosions test with a 0xFFFF mask are below 16), the currencies' colours, and poses.
/// </summary>
public static class Const
{
	public static readonly int DefaultLayer = LayerMask.NameToLayer("Default");
	public static readonly int WaterLayer = LayerMask.NameToLayer("Water");

	public static readonly int PlayerLayer = LayerMask.NameToLayer("Player");
	public static readonly int EnemyLayer = LayerMask.NameToLayer("Enemy");
	public static readonly int AllyLayer = LayerMask.NameToLayer("Ally");
	public static readonly int EnemyTankLayer = LayerMask.NameToLayer("EnemyTank");
	public static readonly int TaggingLayer = LayerMask.NameToLayer("Tagging");
	public static readonly int DestructibleObjectLayer = LayerMask.NameToLayer("DestructibleObject");
	public static readonly int GroundLayer = LayerMask.NameToLayer("Ground");
	public static readonly int TerrainLayer = LayerMask.NameToLayer("Terrain");
	public static readonly int NoEnemyCollision = LayerMask.NameToLayer("NoEnemyCollision");
	public static readonly int GUILayer = LayerMask.NameToLayer("GUI");
	public static readonly int HUDLayer = LayerMask.NameToLayer("HUD");

	/// <summary>Soft currency (war cash).</summary>
	public static readonly Color CURRENCY_1_COLOR = new Color(0.55f, 0.85f, 0.25f, 1f);

	/// <summary>Hard currency (gold).</summary>
	public static readonly Color CURRENCY_2_COLOR = new Color(1f, 0.8f, 0.2f, 1f);

	/// <summary>Third currency (gems).</summary>
	public static readonly Color CURRENCY_3_COLOR = new Color(0.7f, 0.45f, 1f, 1f);

	public static readonly Color WIN_COLOR = new Color(0.5f, 1f, 0.3f, 1f);
	public static readonly Color LOOSE_COLOR = new Color(1f, 0.25f, 0.2f, 1f);

	/// <summary>Where, from a stationary gun's fire point, its gunner stands to shoot.</summary>
	public static readonly Vector3 FIREPOINT_SHOOTINGPOSE_STAND_POS = Vector3.zero;
}
