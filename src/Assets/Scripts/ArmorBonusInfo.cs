using System;

// A bonus that an armor gives its wearer (none of the armors in the game lists any).
[Serializable]
public class ArmorBonusInfo
{
}
