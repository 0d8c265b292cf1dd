/// <summary>
/// Reload kinds: a simple one and three named weapon variants.
/// </summary>
public enum ReloadingType { SIMPLE, BAZOOKA_SC, BAZOOKA_HC, RIFLE_SC };
