/*
 * Keeps the game's config tables in step with a server list of per-file MD5 hashes. Awake builds a
 * table of expected hashes from a bundled resource, then replaces entries with hashes of files
 * already downloaded under Utils.SavePath(), keeping their decrypted and unzipped text. VerifyData
 * takes the server list in the same "id;md5|id;md5" form, queues files whose hash differs, and
 * applies kept local text for files whose hash matches. Update then fetches the queue one file per
 * request through WWW, saves, decodes and loads each file via LoadConfigData, and records its
 * hash. m_bVerify blocks a new round until the queue drains.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using BrariVex;


public class ConfigUpdateScript : MonoBehaviour
{
    public class ConfigVerifyInfo
    {
        public int m_ConfigId;
        public string m_ConfigDataMd5;
    }

    /// <summary>
    /// The one request in flight. Non-null means Update is waiting on it; null lets Update start
    /// the next queued file.
    /// </summary>
    private WWW m_www = null;
    /// <summary>
    /// True from the start of a VerifyData round until its download queue empties. While it is
    /// true, further VerifyData calls are ignored.
    /// </summary>
    private bool m_bVerify = false;
    /// <summary>
    /// Maps a config type id to the MD5 of the file content currently in effect, which is compared
    /// against the server's list.
    /// </summary>
    private Dictionary<int, string> m_ConfigVerifyInfo;
    /// <summary>
    /// Pending downloads as (type id, file name) pairs. The head entry is the one m_www is
    /// fetching, and it is removed when that request finishes.
    /// </summary>
    private List<KeyValuePair<int,string>> m_ConfigDownloadInfo;
    /// <summary>
    /// Decoded text keyed by type id. The first VerifyData applies it when the server hash matches,
    /// then sets this to null.
    /// </summary>
    private Dictionary<int, string> m_ConfigModifiedText; //从本地修改过的文件

    /// <summary>
    /// The file name is appended directly to this prefix, so a replacement prefix needs its own
    /// trailing slash.
    /// </summary>
    private string m_FileDownloadPreffix = "http://config.example/game/CoMI/Config/";

    private static ConfigUpdateScript sInstance = null;

    /// <summary>
    /// Creates a holder object that survives scene loads on first use. AddComponent runs Awake at
    /// once, which also sets sInstance, so the hash table is already loaded when this returns.
    /// </summary>
    public static ConfigUpdateScript Instance()
    {
        if(sInstance == null)
        {
            GameObject configUpdateScript = new GameObject("_ConfigUpdateScriptInstance");
            configUpdateScript.transform.position = Vector3.zero;
            configUpdateScript.transform.rotation = Quaternion.identity;
            DontDestroyOnLoad(configUpdateScript);
            sInstance = configUpdateScript.AddComponent<ConfigUpdateScript>();  
        }

        return sInstance;
    }

    void Awake()
    {
        // Whichever component wakes last becomes the instance, including one placed in a scene.
        sInstance = this;

        m_ConfigVerifyInfo = new Dictionary<int, string>();
        m_ConfigModifiedText = new Dictionary<int, string>();
        
        // Seeding every enum value with string.Empty gives each type an entry, so VerifyData
        // considers all of them even when the bundled list omits one.
        Array configs = Enum.GetValues(typeof(DataConfig.DataConfigType));
        
        foreach (DataConfig.DataConfigType ct in configs)
        {
            m_ConfigVerifyInfo.Add((int)ct, string.Empty);
        }
        
        TextAsset configVerifyInfo = Resources.Load("Config/ConfigMD5", typeof(TextAsset)) as TextAsset;

        string verifyInfo = configVerifyInfo.text;

        // Entries are split on '|' and fields on ';', so "3;X|7;Y" sets type 3 to X and type 7 to
        // Y. Pieces without exactly two fields, such as an empty piece after a trailing '|', are
        // skipped.
        string[] infos = verifyInfo.Split('|');

        for (int i = 0; i < infos.Length; ++i )
        {
            string[] info = infos[i].Split(';');

            if (info.Length == 2)
            {
                int configType = int.Parse(info[0]);

                string fileMd5 = info[1];

                // The indexer adds the id if the enum lacked it, so ids that appear only in the
                // resource are checked as well.
                m_ConfigVerifyInfo[configType] = fileMd5;
            }
        }

        //优先检测 persistentDataPath 目录下是否有下载的文件
        Dictionary<int, string> new_md5 = new Dictionary<int, string>();

        string downloadFilePath = Utils.SavePath();

        // Hashes go into new_md5 rather than m_ConfigVerifyInfo because changing a Dictionary
        // while enumerating its Keys throws InvalidOperationException. They are copied over after
        // the loop.
        foreach( int configType in m_ConfigVerifyInfo.Keys )
        {
            // Downloaded files are named by numeric id; for example, type 12 is stored as C12.txt.
            string fileName = "C" + configType.ToString() + ".txt";

            string fullFilePath = downloadFilePath + "/" + fileName;

            if (File.Exists(fullFilePath))
            {
                string configText = string.Empty;

                StreamReader reader = null;

                // A read failure leaves configText empty, so the file is skipped below, and
                // finally still closes the reader.
                try
                {
                    reader = new StreamReader(fullFilePath);

                    configText = reader.ReadToEnd();
                }
                catch
                {

                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
                if (string.IsNullOrEmpty(configText) == false)
                {
                    // If decrypting or unzipping throws, neither the hash nor the text is
                    // recorded, and the type keeps its bundled hash.
                    try
                    {
                        // Files on disk hold the same encrypted, zipped form that Update saves, so
                        // they are decrypted with the game data key and then unzipped.
                        string configJson = Utils.DecryptData(configText, ConfigManager.Instance().GetDataConfig().GetGameDataEncryptKey());

                        string decryptConfigText = string.Empty;

                        Utils.UnZipString(configJson, ref decryptConfigText);

                        {
                            // The hash is taken over the raw file text, not the decoded text,
                            // matching how Update hashes a fresh download.
                            string md5 = Utils.GetMD5(configText);

                            new_md5[configType] = md5;

                            m_ConfigModifiedText.Add(configType, decryptConfigText);
                        }
                    }
                    catch (Exception )
                    {
                    }
                }
            }
        }

        foreach( int configType in new_md5.Keys )
        {
            m_ConfigVerifyInfo[configType] = new_md5[configType];
        }

        m_bVerify = false;

    }

    /// <summary>
    /// When no request is pending, starts one for the head of the queue. When a request completes,
    /// processes that entry and removes it from the queue.
    /// </summary>
    void Update()
    {
        if( m_www != null )
        {
            if( m_www.isDone == false )
            {
            }
            else
            {
                // Only an error-free, non-empty response is stored; anything else just drops the
                // entry below.
                if (string.IsNullOrEmpty(m_www.error))
                {
                    if (string.IsNullOrEmpty(m_www.text) == false)
                    {
                        string fileName = "C" + m_ConfigDownloadInfo[0].Key.ToString() + ".txt";

                        string filePath = Utils.SavePath() + "/" + fileName;

                        string text = m_www.text;

                        // The raw response is saved before decoding, overwriting any older copy,
                        // so the next Awake finds it as a local file.
                        StreamWriter sw = new StreamWriter(filePath, false);

                        sw.Write(text);

                        sw.Flush();

                        sw.Close();

                        try
                        {
                            // Uses the same decrypt-then-unzip order as Awake. If either step or
                            // the load throws, the file stays saved but the in-memory hash keeps
                            // its old value.
                            string decryptedConfigText = Utils.DecryptData(text, ConfigManager.Instance().GetDataConfig().GetGameDataEncryptKey());
                            string decryptText = string.Empty;

                            Utils.UnZipString(decryptedConfigText, ref decryptText);

                            LoadConfigData((DataConfig.DataConfigType)m_ConfigDownloadInfo[0].Key, decryptText);

                            string md5 = Utils.GetMD5(text);

                            m_ConfigVerifyInfo[m_ConfigDownloadInfo[0].Key] = md5;
                        }
                        catch (Exception)
                        {
                        }
                        
                    }
                }

                // The head entry is dropped on success and on failure alike, so a failed file is
                // not retried within this round.
                m_ConfigDownloadInfo.RemoveAt(0);

                m_www = null;

                // An empty queue ends the round and lets VerifyData run again.
                if (m_ConfigDownloadInfo.Count <= 0)
                {
                    m_bVerify = false;
                }
            } //m_www.isDone == true
        }
        else if (m_ConfigDownloadInfo != null && m_ConfigDownloadInfo.Count > 0) //m_www == null
        {
            // The random query value gives repeated requests for the same file distinct URLs.
            string downloadUrl = m_FileDownloadPreffix + m_ConfigDownloadInfo[0].Value  + "?time=" + UnityEngine.Random.Range(100, 10000000);
            GetConfigFromServer(downloadUrl);
        }

    }

    /// <summary>
    /// Hands decoded text to the loader for its type. Types without a case load nothing but still
    /// trigger the reload below. Game data is reloaded after every call when a GameApp instance and
    /// its game data exist, so a round with several files reloads once per file.
    /// </summary>
    void LoadConfigData(DataConfig.DataConfigType configType, string strContent)
    {
        switch( configType )
        {
            case DataConfig.DataConfigType.DC_AvatarConfig:
                ConfigManager.Instance().GetDataConfig().LoadAvatarConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_ExplosionConfig:
                ConfigManager.Instance().GetDataConfig().LoadExplosionConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_IapConfig:
                ConfigManager.Instance().GetDataConfig().LoadIapConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_LevelExp:
                ConfigManager.Instance().GetDataConfig().LoadLevelExpConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_MiscConfig:
                ConfigManager.Instance().GetDataConfig().LoadMiscConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_PlayModeConfig:
                ConfigManager.Instance().GetDataConfig().LoadPlayModeConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_PropsConfig:
                ConfigManager.Instance().GetDataConfig().LoadPropsConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_SkillConfig:
                ConfigManager.Instance().GetDataConfig().LoadSkillConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_TalentConfig:
                ConfigManager.Instance().GetDataConfig().LoadTalentConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_TaskConfig:
                ConfigManager.Instance().GetDataConfig().LoadTaskConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_WeaponConfig:
                ConfigManager.Instance().GetDataConfig().LoadWeaponConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_DailyTaskConfig:
                ConfigManager.Instance().GetDataConfig().LoadDailyTaskConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_TrainEnemyConfig:
                ConfigManager.Instance().GetDataConfig().LoadTrainEnemyConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_TipsConfig:
                ConfigManager.Instance().GetDataConfig().LoadTipsConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_ProfessionConfig:
                ConfigManager.Instance().GetDataConfig().LoadProfessionConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_RewardConfig:
                ConfigManager.Instance().GetDataConfig().LoadRewardConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_GuildConfig:
                ConfigManager.Instance().GetDataConfig().LoadGuildConfigData(strContent);
                break;
            case DataConfig.DataConfigType.DC_BP:
                BattlePoint.LoadBattlePointInfo(strContent);
                break;
            case DataConfig.DataConfigType.DC_NewbieGiftConfig:
                NewbieGift.LoadConifg(strContent);
                break;
        }
        if (BrariVex.GameApp.GetInstance() != null && BrariVex.GameApp.GetInstance().GetGameData() != null)
        {
            BrariVex.GameApp.GetInstance().GetGameData().ReloadDataConfig();
        }
    }

    /// <summary>
    /// Affects only URLs built after the call, because each request builds its URL from the current
    /// prefix.
    /// </summary>
    public void SetDownloadDataPrefix(string strPrefix)
    {
        m_FileDownloadPreffix = strPrefix;
    }

    /// <summary>
    /// Starts a verification round from a server hash list unless one is already running. Ids
    /// missing from the local table are ignored, a differing hash queues the file C&lt;id&gt;.txt,
    /// and a matching hash applies any text kept from Awake. For example, with local {3:X, 7:Y} and
    /// input "3;X|7;Z", type 7 is queued and type 3 is loaded from its kept disk text, if Awake
    /// kept any.
    /// </summary>
    public void VerifyData(string text)
    {
        if (m_bVerify == false)
        {
            m_bVerify = true;

            m_ConfigDownloadInfo = new List<KeyValuePair<int, string>>();

            string[] infos = text.Split('|');

            for (int i = 0; i < infos.Length; ++i)
            {
                string[] info = infos[i].Split(';');

                if (info.Length == 2)
                {
                    int configType = int.Parse(info[0]);

                    string fileMd5 = info[1];

                    if (m_ConfigVerifyInfo.ContainsKey(configType))
                    {
                        if (m_ConfigVerifyInfo[configType] != fileMd5)
                        {
                            m_ConfigDownloadInfo.Add(new KeyValuePair<int, string>(configType , "C" + configType + ".txt"));
                        }
                        else if (m_ConfigModifiedText != null && m_ConfigModifiedText.ContainsKey(configType))
                        {
                            LoadConfigData((BrariVex.DataConfig.DataConfigType) configType, m_ConfigModifiedText[configType]);
                        }
                    }

                }
                
            }

            // Kept local text is used only in the first round; later rounds can only download.
            m_ConfigModifiedText = null;

            // The first download starts here at once, and Update handles the rest. With nothing
            // queued, the round ends immediately.
            if( m_ConfigDownloadInfo.Count > 0 )
            {
                string downloadUrl = m_FileDownloadPreffix + m_ConfigDownloadInfo[0].Value + "?time=" + UnityEngine.Random.Range(0, 100);
                GetConfigFromServer(downloadUrl);
            }
            else
            {
                m_bVerify = false;
            }
        }
    }

    /// <summary>
    /// Update polls this request each frame through m_www.
    /// </summary>
    private void GetConfigFromServer(string strUrl)
    {
        m_www = new WWW(strUrl);
    }

    /// <summary>
    /// Maps an id to its enum name without the DC_ prefix, so DC_WeaponConfig becomes
    /// WeaponConfig.txt. Downloads and saved files use the C&lt;id&gt;.txt form instead.
    /// </summary>
    public string GetFileName(int id)
    {
        DataConfig.DataConfigType eConfigType = (DataConfig.DataConfigType)id;

        string fileName = eConfigType.ToString().Substring("DC_".Length) + ".txt";

        return fileName;
    }
}
