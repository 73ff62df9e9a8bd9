namespace BrariVex
{
    /// <summary>
    /// The hub's once-a-day state (Hola_MapUI_ForUser). Days are Utils.getNowDateSeconds() / 86400;
    /// -1 means never.
    /// </summary>
    public partial class GameData
    {
        // day of the last daily award claimed, and how many days in a row were claimed up to it
        public long DailyAwardDay = -1;
        public int DailyAwardStreak;

        // training runs left on DailyTrainDay
        public long DailyTrainDay = -1;
        public int DailyTrainTimes;
    }
}
