/*
 * Keeps a player's timed damage-change buffs and drops each one once its duration has passed. Init
 * must run before AddBuff because it creates the list. The component enables itself when a buff is
 * added and disables itself when the list empties, so Update only runs while buffs exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrariVex;

public class PlayerDamageBuffManager : MonoBehaviour, IPlayerBuffManager<PlayerDamageBuffManager.DamageBuff>
{
    // 伤害增减Buff
    public struct DamageBuff
    {
        public float buffValue;     // 伤害增减值
        public float startTime;     // Buff起始时间
        public float interval;      // Buff持续时间
    }

    private List<DamageBuff> damageBuffs;

    private Player mPlayer;

    public List<DamageBuff> DamageBuffs
    {
        get
        {
            return damageBuffs;
        }
    }

    public void Init(Player m_player)
    {
        mPlayer = m_player;
        damageBuffs = new List<DamageBuff>();
    }

    public void AddBuff(DamageBuff buff)
    {
        // DamageBuff is a struct, so Contains compares field values: a second buff with the same
        // value, start time and duration is ignored.
        if (!damageBuffs.Contains(buff))
        {
            damageBuffs.Add(buff);
            this.enabled = true;
        }
    }

    public void RemoveBuff(DamageBuff buff)
    {
        if (damageBuffs.Contains(buff))
        {
            damageBuffs.Remove(buff);
            if (damageBuffs.Count == 0)
            {
                this.enabled = false;
            }
        }
    }

    void Update()
    {
        if (damageBuffs == null) return;
        // Expired buffs are collected first because removing from damageBuffs while iterating it
        // would throw. A buff with startTime 5 and interval 3 goes on the first frame where
        // Time.time is 8 or more.
        List<DamageBuff> DeleteList = new List<DamageBuff>();
        foreach (DamageBuff buff in damageBuffs)
        {
            if (Time.time - buff.startTime >= buff.interval)
            {
                DeleteList.Add(buff);
            }
        }
        foreach (DamageBuff buff in DeleteList)
        {
            RemoveBuff(buff);
        }
        DeleteList.Clear();
    }
}
