/*
 * Applies damage-over-time effects to a player in repeated ticks, each tick going through
 * mPlayer.OnDotDamage, and removes an effect once its tick count runs out. Init must run before
 * AddBuff because it creates the list, and the component keeps itself enabled only while effects
 * remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrariVex;

public class PlayerDotDamageManager : MonoBehaviour, IPlayerBuffManager<PlayerDotDamageManager.DotDamage>
{
    public class DotDamage
    {
        public float damage;            // 伤害值
        public float startTime;         // Buff起始时间
        public float interval;          // Buff生失时间间隔

        public Int32 times;             // 伤害次数

        public WeaponHitInfo weaponHitInfo;
        public Int32 attackerID;
    };

    private List<DotDamage> dotDamages;

    private Player mPlayer;

    public void Init(Player m_player)
    {
        mPlayer = m_player;
        dotDamages = new List<DotDamage>();
    }

    public void AddBuff(DotDamage buff)
    {
        // DotDamage is a class, so Contains checks references: two separate objects with equal
        // fields are both added.
        if (!dotDamages.Contains(buff))
        {
            dotDamages.Add(buff);
            this.enabled = true;
        }
    }

    public void RemoveBuff(DotDamage buff)
    {
        if (dotDamages.Contains(buff))
        {
            dotDamages.Remove(buff);
            if (dotDamages.Count == 0)
            {
                this.enabled = false;
            }
        }
    }

    void Update()
    {
        if (dotDamages == null) return;
        List<DotDamage> DeleteList = new List<DotDamage>();
        foreach (DotDamage item in dotDamages)
        {
            // startTime is reset at each tick, so it marks the last tick. With times 3, interval 1
            // and startTime 0, ticks land at about 1, 2 and 3 seconds and the effect is then
            // removed. An effect added with times at zero or below is removed without dealing
            // damage.
            if (item.times > 0 && Time.time - item.startTime >= item.interval)
            {
                mPlayer.OnDotDamage(item);
                item.startTime = Time.time;
                item.times--;
            }
            if(item.times <= 0)
            {
                DeleteList.Add(item);
            }
        }
        foreach (DotDamage buff in DeleteList)
        {
            RemoveBuff(buff);
        }
        DeleteList.Clear();
    }
}
