/*
 * Keeps a list of timed damage-avoid buffs for one player and drops each buff once its interval
 * has passed since its start time. The component enables itself when a buff is added and disables
 * itself when the list empties, so Update runs only while buffs exist. Init must create the list
 * first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrariVex;

/// <summary>
/// 伤害免疫缓冲管理器
/// </summary>
public class PlayerDamageAvoidBuffManager : MonoBehaviour, IPlayerBuffManager<PlayerDamageAvoidBuffManager.DamageAvoidBuff>
{
    public struct DamageAvoidBuff
    {
        public float buffValue;                 // 免疫率
        public float startTime;
        public float interval;
    }

    private List<DamageAvoidBuff> mBuffs;    // 伤害免疫缓冲集合

    private Player mPlayer;

    public List<DamageAvoidBuff> Buffs
    {
        get { return mBuffs; }
    }

	public void Init(Player m_player)
    {
        mPlayer = m_player;
        mBuffs = new List<DamageAvoidBuff>();
	}

	// 添加一个伤害免疫缓冲
    public void AddBuff(DamageAvoidBuff buff)
    {
        // Buffs are structs compared by value, so a second buff with the same value, start time
        // and interval is ignored.
        if (!mBuffs.Contains(buff))
        {
            mBuffs.Add(buff);
            enabled = true;
        }
    }


    // 移除一个伤害免疫缓冲
    public void RemoveBuff(DamageAvoidBuff buff)
    {
        if (mBuffs.Contains(buff))
        {
            mBuffs.Remove(buff);
            if (mBuffs.Count == 0)
                enabled = false;
        }
    }

	// 移除到时间的缓冲
    private void Update()
    {
        if (mBuffs != null)
        {
            // Expired buffs are gathered first because removing from mBuffs inside its own foreach
            // would throw. A buff with start 10 and interval 5 expires on the first frame where
            // Time.time is 15 or more.
            List<DamageAvoidBuff> waitRemoveBuff = new List<DamageAvoidBuff>();

            foreach (DamageAvoidBuff buff in mBuffs)
            {
                if (Time.time - buff.startTime >= buff.interval)
                {
                    waitRemoveBuff.Add(buff);
                }
            }

            foreach (DamageAvoidBuff buff in waitRemoveBuff)
            {
                RemoveBuff(buff);
            }
            waitRemoveBuff.Clear();
        }
    }
}
