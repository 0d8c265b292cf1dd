using UnityEngine;

/// <summary>
/// The game's constants: its layers (the project settings' layer table: Unity's own below 8, the game's from 8,
/// those that bullets, shells and explosions test with a 0xFFFF mask below 16), the currencies' colours, and poses.
/// </summary>
public static class Const
{
	public static readonly int DefaultLayer = 0;
	public static readonly int WaterLayer = 4;

	public static readonly int PlayerLayer = Layer(8, "Player");
	public static readonly int EnemyLayer = Layer(9, "Enemy");
	public static readonly int AllyLayer = Layer(10, "Ally");
	public static readonly int EnemyTankLayer = Layer(11, "EnemyTank");
	public static readonly int TaggingLayer = Layer(12, "Tagging");
	public static readonly int DestructibleObjectLayer = Layer(13, "DestructibleObject");
	public static readonly int GroundLayer = Layer(14, "Ground");
	public static readonly int TerrainLayer = Layer(15, "Terrain");
	public static readonly int NoEnemyCollision = Layer(16, "NoEnemyCollision");
	public static readonly int GUILayer = Layer(17, "GUI");
	public static readonly int HUDLayer = Layer(18, "HUD");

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

	// The layers that the game only names (LayerMask.NameToLayer) join the table too.
	static Const()
	{
		Layer(19, "StaticGeometry");
		Layer(20, "DynamicEnvironment");
		Layer(21, "Shadow");
		Layer(22, "ProceduralSkybox");
		Layer(23, "WaterReflectionGhost");
		Layer(24, "WaterRefractionGhost");
		Layer(25, "medium_decoration");
		Layer(26, "medium_decoration_water_reflection");
		Layer(27, "small_decoration_water_reflection");
	}

	private static int Layer(int layer, string name)
	{
		LayerMask.SetLayerName(layer, name);
		return layer;
	}
}
