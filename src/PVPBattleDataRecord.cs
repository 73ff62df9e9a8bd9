/*
 * Tracks a player's PVP kills and deaths and classifies each kill as part of a streak. KillOnce
 * records the kill time, then GetKillType drops all times up to the last gap longer than the break
 * time and maps the remaining count to a kill type.
 */
using System.Collections.Generic;

public class PVPBattleDataRecord
{
    int m_iPVPKillCount;                        //击杀其他玩家计数
    int m_iPVPDeathCount;                       //玩家死亡计数


    //连招识别-----------------------
    float m_KillListBreakTime = 15.0f;          //连击记录时间  段落打断时间
    /// <summary>
    /// Kill times in arrival order; after each classification only the current streak remains.
    /// </summary>
    List<double> m_LastKilledPlayerList = new List<double>();       //击杀段落列表
	//-------------------------------
    
	public enum enKillType
    {
        Kill_One = 1,           //击杀
        Kill_DoubleKill,        //One击连杀      
        Kill_TripleKill,        //One击三杀
        Kill_QuadraKill,        //Dominating 击四杀
        Kill_MegaKill,          //Rampage    击五杀
        Kill_MegaKillAgain,     //MegaKill   击六杀
    }
    
    /// <summary>
    /// Times given to KillOnce must use the same unit as this break time.
    /// </summary>
    public void Init(float killBreakTime = 15.0f)
    {
        m_KillListBreakTime = killBreakTime;
    }


    //击杀一个玩家计数
    public enKillType KillOnce(double kill_time)
    {

        // 击杀计数，每次加1
        m_iPVPKillCount++;
        m_LastKilledPlayerList.Add(kill_time);        

        //返回击杀类型
        return GetKillType();
    }

    //死亡一次计数
    public void DeadOnce()
    {
        //死亡计数，每次加1
        m_iPVPDeathCount++;
    }

    //获取击杀类型
    enKillType GetKillType()
    {
        enKillType kill_type = enKillType.Kill_One;

        //删除时间到的LastKilledPlayerList值
        int deleteindex = -1;
        // Only the last oversized gap matters. With break 15, times 0, 10, 30, 35 have a gap of 20
        // at i = 1, so two entries go and 30, 35 count as a double kill.
        for (int i = 0; i + 1 < m_LastKilledPlayerList.Count; i++)
        {
            
            if (m_LastKilledPlayerList[i+1] - m_LastKilledPlayerList[i] > m_KillListBreakTime)
            {
                deleteindex = i;
            }
        }

        if (deleteindex >= 0)
        {
            m_LastKilledPlayerList.RemoveRange(0, deleteindex + 1);
        }



        //根据击杀列表长度构造击杀连击类型
        if (m_LastKilledPlayerList.Count >= 6)
        {
            // Any streak of six or more maps here.
            kill_type = enKillType.Kill_MegaKillAgain;
        }
        else if (m_LastKilledPlayerList.Count >= 5)
        {
            kill_type = enKillType.Kill_MegaKill;
        }
        else if (m_LastKilledPlayerList.Count >= 4)
        {
            kill_type = enKillType.Kill_QuadraKill;
        }
        else if (m_LastKilledPlayerList.Count >= 3)
        {
            kill_type = enKillType.Kill_TripleKill;
        }
        else if (m_LastKilledPlayerList.Count >= 2)
        {
            kill_type = enKillType.Kill_DoubleKill;
        }
        else if (m_LastKilledPlayerList.Count >= 1)
        {
            kill_type = enKillType.Kill_One;
        }


        return kill_type;

    }





};
