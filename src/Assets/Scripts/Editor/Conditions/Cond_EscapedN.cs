/// <summary>
/// Passes once escaped targets across the spawner reach n. Emptiness is checked before
/// base.UseExternals because that call fills an empty name with "Killed"; "Escaped" then replaces
/// it.
/// </summary>
public class Cond_EscapedN : Cond_BaseSpawnerCounter
{
	public static string GetName ()
	{
		return "Escaped N";
	}
	
	public override void UseExternals()
	{
		bool noName = string.IsNullOrEmpty (CounterName);
		base.UseExternals();
		if (noName || string.IsNullOrEmpty (CounterName))
			CounterName = Zenmetor.Localization.Strings.GetString ("Escaped");
	}
	
	public override bool EscapeType ()
	{
		return true;
	}
	
	public override bool Check ()
	{
		return Check(s => s.GetEscapedTargetsCount);
	}
}
