/*
 * Keeps a player's timed movement-speed buffs, drops each once its duration has passed, and
 * reports whether any held buff has the value -1 that ContainsFreezeDebuff looks for. Every add or
 * removal that changes the list calls mPlayer.CalcWalkSpeed, so walk speed is recalculated after
 * each change. Init must run before AddBuff, and the component stays enabled only while buffs
 * exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrariVex;

public class PlayerSpeedBuffManager : MonoBehaviour, IPlayerBuffManager<PlayerSpeedBuffManager.SpeedBuff>
{
    // 移动速度加成Buff
    public struct SpeedBuff
    {
        public float buffValue;     // 速度增减值
        public float startTime;     // Buff起始时间
        public float interval;      // Buff持续时间
    }

    private List<SpeedBuff> speedBuffs;

    private Player mPlayer;

    public List<SpeedBuff> SpeedBuffs
    {
        get
        {
            return speedBuffs;
        }
    }

    public void Init(Player m_player)
    {
        mPlayer = m_player;
        speedBuffs = new List<SpeedBuff>();
    }

    public void AddBuff(SpeedBuff buff)
    {
        // SpeedBuff is a struct, so a buff equal in all three fields to one already held is
        // ignored and CalcWalkSpeed is not called.
        if (!speedBuffs.Contains(buff))
        {
            speedBuffs.Add(buff);
            mPlayer.CalcWalkSpeed();
            this.enabled = true;
        }
    }

    public void RemoveBuff(SpeedBuff buff)
    {
        if (speedBuffs.Contains(buff))
        {
            speedBuffs.Remove(buff);
            mPlayer.CalcWalkSpeed();
            if (speedBuffs.Count == 0)
            {
                this.enabled = false;
            }
        }
    }

    void Update()
    {
        if (speedBuffs == null) return;
        // Removals wait until the scan ends because RemoveBuff changes speedBuffs; each removal
        // then triggers its own CalcWalkSpeed call.
        List<SpeedBuff> DeleteList = new List<SpeedBuff>();
        foreach (SpeedBuff buff in speedBuffs)
        {
            if (Time.time - buff.startTime >= buff.interval)
            {
                DeleteList.Add(buff);
            }
        }
        foreach (SpeedBuff buff in DeleteList)
        {
            RemoveBuff(buff);
        }
        DeleteList.Clear();
    }

    public bool ContainsFreezeDebuff()
    {
        foreach (var item in speedBuffs)
        {
            //为了解决浮点数数值比较的精度问题
            if (Mathf.Abs(item.buffValue - (-1f)) < 0.0001f)
            {
                return true;
            }
        }
        return false;
    }
}
