using System;

[Serializable]
public class SpecialParams
{
    public string targetNameID = string.Empty;
    public EnemyTargetType targetType = EnemyTargetType.COMMON_TARGET;
    public int targetCount;
    public PartOfBodyWoundedType partOfBodyWoundedType = PartOfBodyWoundedType.NONE;
}
