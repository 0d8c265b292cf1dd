public enum EFirePointType
{
    CommonFirePoint,
    VehicleFirePoint
}
