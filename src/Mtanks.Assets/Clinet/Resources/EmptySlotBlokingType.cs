public enum EmptySlotBlokingType
{
    Blocking_Move,
    Blocking_GunFire,
    Blocking_Move_GunFire,
    Blocking_GunFire_MachineGunFire,
    Blocking_Move_GunFire_MachineGunFire
}
