/*
 * Holds data for network play: the current play mode, one statistics record per player keyed by an
 * integer, each team's gold, and battle counters keyed by an enum. All fields are public and
 * filled in by other code; nothing here computes or checks them.
 */
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;

namespace BrariVex
{
    public class NetworkGameData
    {
        public NetworkGameData(){}

        public string m_strNetName = string.Empty;

        private GamePlayMode  m_curPlayMode;
        public GamePlayMode CurPlayMode
        {
            get { return m_curPlayMode; }
            set { m_curPlayMode = value; }
        }

        public class NetworkPlayerStatistics
        {
            public GameClient.DataPlatform platform_;
            public string m_strDeviceId = string.Empty;
            public string m_strName = string.Empty;
            public int m_iNGroup;
            public Avatar.AvatarType m_avatarType;
            public int m_iDeathCount;
            public int m_iKillCount;
            public bool m_bIsOnline = true;
            /// <summary>
            /// gold and exp
            /// </summary>
            public List<KeyValuePair<int, int>> m_lsReward;

            public int m_iRewardGoldOfKill_DeathMatchTeam;
            
            public int m_iRewardExpOfKill_DeathMatchTeam;
            public int bp;
            public int deltaBP;
            public bool m_bIsWinner;
            public bool m_bIsBestKiller;
            /// <summary>
            /// The constructor makes m_lsReward an empty list rather than null, so callers can Add
            /// to it right away; m_bIsOnline starts true and every counter starts at 0.
            /// </summary>
            public NetworkPlayerStatistics()
            {
                m_lsReward = new List<KeyValuePair<int, int>>();
                m_strDeviceId = string.Empty;
                m_strName = string.Empty;
            }
        }
        public Dictionary<int, NetworkPlayerStatistics> m_PlayersStatistics
            = new Dictionary<int, NetworkPlayerStatistics>();

        public int m_BlueTeamGold;

        public int m_RedTeamGold;

        public enum NBattleStatistics
        {
            E_NBATTLETIMES = 0,
            E_NBATTLEKILLS,
            E_NBATTLEDEATHS,
        }
        /// <summary>
        /// Starts empty, so reading a counter through the indexer before it is added throws
        /// KeyNotFoundException; add the key first or use TryGetValue.
        /// </summary>
        public Dictionary<NBattleStatistics, int> m_NBattleStatistics = new Dictionary<NBattleStatistics, int>();
    }
}
