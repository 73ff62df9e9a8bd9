/*
 * What a weapon asks of its owner: the owner objects, the aim target, bullet spending, damage
 * scaling, hit handling and a team check on aim targets.
 */
using UnityEngine;

// interface for owner of weapon
public interface IWeaponOwner {

	BrariVex.Player GetOwnerPlayer();
	GameObject GetOwnerGameObject();
	void SetWeaponAimFarTarget( Vector3 pos);

	void OneShoot();
	bool CheckSpendBullet();
	int GetFireBulletCountOfHandGun();
	int GetWeaponAmmoCapacityAdditive();
	float CalcWeaponDamage( float oriDamage);
	void HandleHitInfo( WeaponHitInfo weaponHitInfo);
	bool GetAimTargetIsTeam(GameObject obj);
}
