/*
 * Keeps one static record of a pending scene change: CreateSceneSwitch replaces any earlier record
 * with the source scene, target scene and a data string, and DestroySceneSwitch drops it.
 */
namespace BrariVex
{
    public class SceneSwitchManager
    {
        static SceneSwitchManager instance = null;
        public string FromScene;
        public string ToScene;
        public string SwitchData;

        public static bool IsValid
        {
            get { return instance != null; }
        }

        public static SceneSwitchManager GetInstance()
        {
            // Null until CreateSceneSwitch runs and again after DestroySceneSwitch, so check
            // IsValid first.
            return instance;
        }

        public static void CreateSceneSwitch(string from, string to, string data)
        {
            instance = new SceneSwitchManager();
            instance.FromScene = from;
            instance.ToScene = to;
            instance.SwitchData = data;
        }

        public static void DestroySceneSwitch()
        {
            instance = null;
        }
    }
}
