public enum EDirections
{
    None,
    Left,
    Right
}
