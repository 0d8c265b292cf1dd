public enum GroupShape
{
    Line,
    LineAngle,
    Wedge
}
