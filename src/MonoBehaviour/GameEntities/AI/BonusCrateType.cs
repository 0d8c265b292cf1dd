// What a bonus crate holds: the game names no kind of crate yet.
public enum BonusCrateType
{
}
