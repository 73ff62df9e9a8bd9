/*
 * Tracks timed max-HP bonus buffs for one player and keeps the component enabled while any buff is
 * present. Each buff is removed once Time.time reaches its start time plus its interval. Adding a
 * buff does not notify the player, but every removal calls BuffChanged with this manager. Init
 * must create the list before AddBuff or RemoveBuff is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrariVex;

/// <summary>
/// 血量附加缓冲管理器
/// </summary>
public class PlayerMaxHpAddBuffManager : MonoBehaviour, IPlayerBuffManager<PlayerMaxHpAddBuffManager.MaxHpAddBuff>
{
    public struct MaxHpAddBuff
    {
        public float buffValue;             // 血量值
        public float startTime;
        public float interval;
    }

    private List<MaxHpAddBuff> buffs_;    // 血量附加缓冲集合

    private Player player_;

    public List<MaxHpAddBuff> Buffs
    {
        get { return buffs_; }
    }

    /// <summary>
    /// 初始化添加血量的功能
    /// </summary>
    public void Init(Player player)
    {
        player_ = player;
        buffs_ = new List<MaxHpAddBuff>();
    }

    /// <summary>
    /// 添加一个血量附加缓冲
    /// </summary>
    /// <param name="buff"></param>
    public void AddBuff(MaxHpAddBuff buff)
    {
        // Buffs are compared by value, so an exact copy of a buff already in the list is not added
        // twice.
        if (!buffs_.Contains(buff))
        {
            buffs_.Add(buff);
            enabled = true;
        }
    }


    // 移除一个血量附加缓冲
    public void RemoveBuff(MaxHpAddBuff buff)
    {
        if (buffs_.Contains(buff))
        {
            buffs_.Remove(buff);

            // This runs after the removal, so the player sees the shortened Buffs list.
            player_.BuffChanged(this);

            if (buffs_.Count == 0)
                enabled = false;
        }
    }

	// 减少到时间的缓冲
    private void Update()
    {
        if (buffs_ != null)
        {
            // Expired buffs are collected first so that RemoveBuff does not change buffs_ while it
            // is being enumerated.
            List<MaxHpAddBuff> waitRemoveBuff = new List<MaxHpAddBuff>();

            foreach (MaxHpAddBuff buff in buffs_)
            {
                if (Time.time - buff.startTime >= buff.interval)
                {
                    waitRemoveBuff.Add(buff);
                }
            }

            foreach (MaxHpAddBuff buff in waitRemoveBuff)
            {
                RemoveBuff(buff);
            }
            waitRemoveBuff.Clear();
        }
    }
}
