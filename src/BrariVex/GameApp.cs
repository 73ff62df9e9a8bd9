/*
 * Keeps one shared game object that holds the config, save data and optional scene, and defers
 * saves. SetLoadMap is called before Init, which builds the data once and builds a scene only when
 * asked. Loop then steps the scene and writes dirty data once the save interval has passed after a
 * Save request.
 */
using UnityEngine;


namespace BrariVex
{
    public class GameApp
    {
        protected static GameApp m_Instance = null;

        protected GameConfigScript gameConfig = null;
        protected GameData gameData = null;
        protected GameScene scene = null;
        protected GameScript script = null;

        protected bool m_bLoadMap = false;

        protected GameApp()
        {
            Application.targetFrameRate = 60;
        }

        protected float m_LastWantSaveTime = -1f;

        /// <summary>
        /// Seconds to wait after a Save request: 300 while the scene is in play, 0.1 otherwise.
        /// </summary>
        protected float saveInterval
        {
            get
            {
                if (scene != null && scene.PlayingState == PlayingState.GamePlaying)
                {
                    // 打开游戏之后5分钟保存一次;
                    return (float)300;
                }

                // 其他情况都保存;
                return (float)0.1;
            }
        }

        /// <summary>
        /// Created on the first call, so the constructor's 60 fps setting runs once.
        /// </summary>
        public static GameApp GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new GameApp();
            }

            return m_Instance;
        }

        /// <summary>
        /// Deferred mode only marks the data dirty and restarts the wait, so each call pushes the
        /// save later.
        /// </summary>
        public void Save(bool bImmediately = false)
        {
            if(bImmediately)
            {
                SaveData();
            }
            else
            {
                if (gameData != null)
                {
                    gameData.Dirty = true;
                    m_LastWantSaveTime = Time.time;
                }
            }
        }

        public void SaveDataToServer()
        {
            if (gameData != null && gameData.Dirty == true)
            {
                SaveData();
            }
        }

        private void SaveData()
        {
            gameData.Dirty = false;
            GameClient.Instance().SetUserData(0,
                0,
                0,
                false,
                false,
                false, 
                false);
        }

        /// <summary>
        /// The data object survives later Init calls, while the scene is rebuilt or cleared each
        /// time. gameConfig stays null when no GameConfig object exists.
        /// </summary>
        public void Init()
        {
            script = GameObject.Find("GameApp").GetComponent<GameScript>();
            if(GameObject.Find("GameConfig") != null)
            {
                gameConfig = GameObject.Find("GameConfig").GetComponent<GameConfigScript>();
            }
            ConfigManager.Instance();

            if (gameData == null)
            {
                gameData = new GameData();
                gameData.Init();
            }

            if(m_bLoadMap)
            {
                scene = new GameScene();
                // The scene receives the loaded level index minus one, so level 3 gives 2.
                scene.Init(Application.loadedLevel - 1);
            }
            else
            {
                scene = null;
            }
        }

        public void Loop(float deltaTime)
        {
            if (scene != null)
            {
                scene.DoLogic(deltaTime);
            }

            // Example in play: a Save at 100 s is written on the first Loop at or after 400 s.
            // Resetting the time to -1 first means one request gives at most one save.
            if(m_LastWantSaveTime > 0f &&
                Time.time - m_LastWantSaveTime >= saveInterval)
            {
                m_LastWantSaveTime = -1f;
                if (gameData != null)
                {
                    if( gameData.Dirty == true)
                    {
                        SaveData();
                    }
                }
            }
        }

        public GameConfigScript GetGameConfig()
        {
            return gameConfig;
        }

        public GameScene GetGameScene()
        {
            return scene;
        }

        public GameData GetGameData()
        {
            return gameData;
        }

        public void SetLoadMap(bool bLoadMap)
        {
            m_bLoadMap = bLoadMap;
        }
    }
}
