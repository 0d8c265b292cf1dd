/// <summary>
/// Whether prestart is on or off.
/// </summary>
public enum PrestartType { ON_PRESTART, OFF_PRESTART };
