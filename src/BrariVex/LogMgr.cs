using UnityEngine;

namespace Logger
{
    public enum LogLevel
    {
        Log = 0,
        None = 1,
    }
}

namespace BrariVex
{
    /// <summary>
    /// Game log front: messages go to the engine log unless Level is None.
    /// </summary>
    public static class LogMgr
    {
        public static Logger.LogLevel Level = Logger.LogLevel.Log;

        public static void Log(object message)
        {
            if (Level <= Logger.LogLevel.Log)
            {
                Debug.Log(message);
            }
        }
    }
}
