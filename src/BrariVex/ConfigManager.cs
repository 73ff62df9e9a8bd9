using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Owns the game's tables. The first Instance() loads every table shipped under
    /// Resources/Config (DataConfig.LoadDataConfig, then the newbie gift table); a table that
    /// fails to load throws from that call, and the next call tries again.
    /// </summary>
    public class ConfigManager
    {
        private static ConfigManager s_Instance = null;

        private DataConfig m_DataConfig = null;

        public static ConfigManager Instance()
        {
            if (s_Instance == null)
            {
                ConfigManager manager = new ConfigManager();
                manager.m_DataConfig = new DataConfig();
                manager.m_DataConfig.LoadDataConfig();
                TextAsset newbieGift = Resources.Load("Config/NewbieGiftConfig", typeof(TextAsset)) as TextAsset;
                NewbieGift.LoadConifg(newbieGift.text);
                s_Instance = manager;
            }

            return s_Instance;
        }

        public DataConfig GetDataConfig()
        {
            return m_DataConfig;
        }
    }
}
