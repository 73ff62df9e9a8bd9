/*
 * Builds a ready-to-use weapon from the data config. CreateWeapon looks up the WeaponInfo for a
 * category and level, sends categories at or above Weapon_050 to the enemy factory and the rest to
 * the player factory, then loads the prefab, initializes the weapon and reloads it. Each factory
 * first matches specific categories to dedicated classes and only then falls back on WeaponType,
 * so a listed category wins over its type.
 */
using UnityEngine;
using BrariVex;

/// <summary>
/// Weapon builder.
/// 武器构建器.
/// </summary>
public class WeaponBuilder
{
	/// <summary>
	/// Creates the weapon.
	/// 构建武器.
	/// </summary>
	/// <returns>
	/// The weapon.
	/// 返回武器对象.
	/// </returns>
	/// <param name='weapon_category'>
	/// Weapon_category.
	/// 武器大类型.
	/// </param>
	/// <param name='weapon_level'>
	/// Weapon_level.
	/// 武器等级.
	/// </param>
    public static Weapon CreateWeapon(WeaponCategory weapon_category, int weapon_level = 0)
    {
        WeaponInfo weaponInfo = ConfigManager.Instance().GetDataConfig().GetWeaponInfo(weapon_category, weapon_level);
        Weapon weapon = null;
        
        // Compares the enum by its underlying value, so this split depends on the declaration
        // order of WeaponCategory.
        if (weapon_category >= WeaponCategory.Weapon_050)
        {
            weapon = CreateWeaponNPC(weaponInfo);
        }
        else
        {
            weapon = CreateWeaponPlayer(weaponInfo);
        }

        // The prefab path is the model name under "Weapons/"; for example, a model "X" loads
        // "Weapons/X".
        GameObject prefab = PrefabCache.Load<GameObject>( "Weapons/" + weaponInfo.model );
        weapon.Initialize(prefab, weaponInfo);
		// Reload runs after Initialize, which leaves WeaponBase-derived magazines empty, so the
		// weapon is returned ready to fire.
		weapon.Reload();

        return weapon;
    }

    public static Weapon CreateWeaponPlayer(WeaponInfo weaponInfo)
    {
        Weapon weapon = null;
        // Yields null when neither the category nor the type matches a case below.
        weapon = (Weapon)NewWeaponPlayer(weaponInfo.category, weaponInfo.type);
        return weapon;
    }

    public static Weapon CreateWeaponNPC(WeaponInfo weaponInfo)
    {
        Weapon weapon = null;
        weapon = (Weapon)NewWeaponEnemy(weaponInfo.category, weaponInfo.type);
        return weapon;
    }

    private static WeaponPlayer NewWeaponPlayer(WeaponCategory category, WeaponType weaponType)
    {
        WeaponPlayer weaponPlayer = null ;
		// Category-specific cases are tested before any WeaponType case, so these categories get
		// their own class whatever their type.
		if (category == WeaponCategory.Weapon_012)
		{
			weaponPlayer = new WeaponPlayer012();
		}
		else if (category == WeaponCategory.Weapon_102)
		{
			weaponPlayer = new WeaponPlayer102();
		}
		else if (category == WeaponCategory.Weapon_019)
		{
			weaponPlayer = new WeaponPlayer019();
		}
		else if (category == WeaponCategory.Weapon_020)
		{
			weaponPlayer = new WeaponPlayer020();
		}
		else if (weaponType == WeaponType.Knife)
		{
			weaponPlayer = new WeaponPlayerKnife();
		}
		else if (weaponType == WeaponType.Handgun)
        {
            weaponPlayer = new WeaponPlayerHandgun();
        }
        else if (weaponType == WeaponType.HeavyGun)
        {
            weaponPlayer = new WeaponPlayerMachineGun();
        }
        else if (weaponType == WeaponType.SubmachineGun)
        {
            weaponPlayer = new WeaponPlayerSubmachineGun();
        }
        else if (weaponType == WeaponType.Shotgun)
        {
            weaponPlayer = new WeaponPlayerShotgun();
        }
        else if (weaponType == WeaponType.Snipe)
        {
            weaponPlayer = new WeaponPlayerSniperRifle();
        }
        else if (weaponType == WeaponType.Rocket)
        {
            weaponPlayer = new WeaponPlayerRPG();
        }
        else
        {
        }
        // Stays null if nothing matched.
        return weaponPlayer;
    }

    private static WeaponEnemy NewWeaponEnemy(WeaponCategory category, WeaponType weaponType)
    {
        WeaponEnemy weaponEnemy = null;
        // Same ordering rule as the player factory: these categories, including Weapon_068 mapping
        // to WeaponEnemyProtoss, take priority over the type fallbacks.
        if (category == WeaponCategory.Weapon_051)
        {
            weaponEnemy = new WeaponEnemy051();
        }
        else if (category == WeaponCategory.Weapon_052)
        {
            weaponEnemy = new WeaponEnemy052();
        }
        else if (category == WeaponCategory.Weapon_053)
        {
            weaponEnemy = new WeaponEnemy053();
        }
        else if (category == WeaponCategory.Weapon_055)
        {
            weaponEnemy = new WeaponEnemy055();
        }
        else if (category == WeaponCategory.Weapon_060)
        {
            weaponEnemy = new WeaponEnemy060();
        }
        else if (category == WeaponCategory.Weapon_068)
        {
            weaponEnemy = new WeaponEnemyProtoss();
        }

        else if (weaponType == WeaponType.Knife)
        {
            weaponEnemy = new WeaponEnemyKnife();
        }
        else if (weaponType == WeaponType.Handgun)
        {
            weaponEnemy = new WeaponEnemyHandgun();
        }
        else if (weaponType == WeaponType.HeavyGun)
        {
            weaponEnemy = new WeaponEnemyMachineGun();
        }
        else if (weaponType == WeaponType.SubmachineGun)
        {
            weaponEnemy = new WeaponEnemySubmachineGun();
        }
        else if (weaponType == WeaponType.Shotgun)
        {
            weaponEnemy = new WeaponEnemyShotgun();
        }
        else if (weaponType == WeaponType.Snipe)
        {
            weaponEnemy = new WeaponEnemySniperRifle();
        }
        else if (weaponType == WeaponType.Rocket)
        {
            weaponEnemy = new WeaponEnemyRPG();
        }
        return weaponEnemy;
    }
}
