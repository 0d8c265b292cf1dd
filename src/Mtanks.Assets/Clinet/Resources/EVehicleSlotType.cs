public enum EVehicleSlotType
{
    None,
    Cannon_Reloader,
    Gun_Artillery,
    Moto_Drive_Type
}
