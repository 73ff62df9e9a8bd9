/*
 * A data record describing one weapon: identity and assets, prices and rental terms, ammo and
 * energy capacities, combat attributes, crosshair tuning and knockback range. All fields are
 * public, and the constructor sets nothing beyond the field initializers, so every value not given
 * a default here starts at its type's default.
 */
using System;
using UnityEngine;

public class WeaponInfo
{
    public WeaponCategory category;
    public WeaponType type;
    public string name;
    public string model;

    public string strWeaponBullet;      //Bullet，子弹Prefab规格(一般为枪口发射出来的子弹)
    public string strWeaponHitParticle; //Hit_Beam，子弹击中物体发生的Particle规格,击中时的描边框
    public float reloadTime = 1;
    public string strWeaponBulletShell;  //Shell Prefab规格，子弹壳规格
    public string animSuffix;

    public string m_IconName;     //按钮显示用的图标资源名
    public string textName;
    public string desc;

    public int unlockLevel;

    public int buyMoney;
    public int buyCrystal;
    public int buyObsidian;
    public int buyVoucher;

    public bool isDiscount;
    public float discountValue;     //0.9 
    public float m_trainDmgPer = 1f;

    //升级加成百分比
    public float[] upgradePropAddPer;

    //默认子弹容量
    public int ammoCapacity;

    //弹匣能量容量
    public int ammoEnergyCapacity;

    //每次弹匣开火消耗的能量量
    public int ammoEnergyAmount;

    //弹匣每开一枪消耗的能量量
    public int ammoEnergyShotAmount;

    //每次恢复能量的量
    public int ammoEnergyRestoreAmount;

    //恢复一整个弹匣能量的量
    public int ammoEnergyRestoreToFullAmount;

    //伤害
    public int attrDMG;

    //射速,射击间隔
    public int attrRPM;

    //准确
    public int attrACC;

    //最大幅度伤害减速
    public float[] attrDMGSpeed;

    //最大幅度伤害减速时间(时间结束后减速效果逐渐消失)
    public float attrDMGSpeedTime;

    //冰冻时间(冰冻时间结束后减速效果逐渐消失)
    public float attrFreezeTime;

    //移动速度倍率
    public float attrMoveSpeedFac;

    //子弹飞行速度
    public int attrBulletSpeed;

    //子弹最大飞行时间
    public float attrBulletDuration;

    //伤害衰减范围0-100%
    public float attrDMGMinRangePer;
    public float attrDMGMaxRangePer;

    //武器等级
    public int m_WeaponLevel;

    //是否可租赁
    public bool m_bIsHire;
    //租用天数
    public float m_HireTimeInDays;
    //花费租金
    public int m_HireSpendGold;
    public int m_HireSpendCrystal;

    //是否为礼物
    public bool m_bIsGift;

    public bool attrWeaponShotContinuous = true;

    public int attrDmgEx;

    //是否可团长出售
    public bool m_bIsGroupSell;

    public bool m_bSellEnd;

    public DateTime m_SellEndTime;

    public string crosshair;
    public Vector2 crosshairRange;
    public float crosshairScaleMax = 1.8f;
    public float crosshairScaleAdditive = 0.06f;
    public float crosshairReturnTime = 0.5f;

    /// <summary>
    /// Knockback defaults to the normal type, with a distance drawn between 1 and 2 units.
    /// </summary>
    public WeaponHitInfo.enHitBackType m_HitBackType = WeaponHitInfo.enHitBackType.HitBack_Normal;
    public float m_HitBackDistanceMin = 1.0f;
    public float m_HitBackDistanceMax = 2.0f;
    public float gather_total_time_ = 0.0f;
    public float gather_total_dmg_percent_ = 0.0f;

    /// <summary>
    /// Draws a new knockback distance on every call using UnityEngine.Random.Range on floats, which
    /// includes both ends; with the defaults, the result lies between 1.0 and 2.0. Both weapon
    /// classes call it each time they build hit info, so every shot gets a fresh value.
    /// </summary>
    public float GetHitBackDistance()
    {
        return UnityEngine.Random.Range(m_HitBackDistanceMin, m_HitBackDistanceMax);
    }

    /// <summary>
    /// Empty; every default comes from the field initializers.
    /// </summary>
    public WeaponInfo()
    {
        return;
    }
}
