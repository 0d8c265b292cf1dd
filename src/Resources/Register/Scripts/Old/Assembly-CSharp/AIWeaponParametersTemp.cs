/*
 * Fixed weapon parameters: no fire dummy and a constant bullet trail name.
 */
using UnityEngine;

public class AIWeaponParametersTemp : IWeaponParameters {
    public Transform FireDummy { get { return null; } }

    public string BulletTrailName { get { return ("BulletTrailAssaultEnemy"); } }
}
