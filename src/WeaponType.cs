using UnityEngine;

/// <summary>
/// Knife and Handgun drive the special preview rows in the shop.
/// </summary>
public enum WeaponType
{
	Knife = 0,	
	Handgun,	//  手枪
	HeavyGun,	//  重型枪械
	Snipe,		//  狙击枪
	SubmachineGun,//冲锋枪
	Shotgun,	//  霰弹枪
	Rocket,		//  火箭弹
}
