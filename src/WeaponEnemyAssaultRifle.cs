/*
 * An enemy assault rifle that adds nothing to WeaponEnemyShootWeapon.
 */
using UnityEngine;
using BrariVex;

public class WeaponEnemyAssaultRifle : WeaponEnemyShootWeapon
{

}
