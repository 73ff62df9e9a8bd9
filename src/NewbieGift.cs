/*
 * Static store for newbie quests. LoadConifg reads quest definitions from XML into a dictionary
 * keyed by id. A second dictionary counts player statistics by name, and a set records the ids
 * already completed. A quest is reported as claimable when its statistic reaches the target and
 * its id is not yet completed. Save writes the statistics and completed ids as one text blob
 * between marker lines, and Load reads such a blob back after clearing both collections. All state
 * is static, so every caller shares it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

public class NewbieGift
{
    private static Dictionary<string, NewbieGiftData> dataDic = new Dictionary<string,NewbieGiftData>();
    private static Dictionary<string, long> statistics = new Dictionary<string, long>();
    private static HashSet<string> completed = new HashSet<string>();
    private const string STATISTICS_START = "_Statistics Start";
    private const string STATISTICS_END = "_Statistics End";
    private const string STATISTICS_KEY_VALUE_SPLIT = "    ";
    private const string COMPLETED_START = "_Completed Start";
    private const string COMPLETED_END = "_Completed End";

    /// <summary>
    /// 根据ID获取任务
    /// </summary>
    /// <param name="id">任务ID</param>
    /// <returns></returns>
    public static NewbieGiftData GetGiftData(string id)
    {
        // An unknown id returns null instead of throwing.
        return dataDic.ContainsKey(id) ? dataDic[id] : null;
    }

    //加载任务配置文件
    public static void LoadConifg(string data)
    {
        XmlDocument document = new XmlDocument();
        document.LoadXml(data);
        // Expects a Conf root with a Gifts child. Each child element is one quest with id, type
        // and value attributes, plus a Requirement child whose inner text becomes the quest
        // description.
        XmlElement gifts = document["Conf"]["Gifts"];
        foreach (XmlElement gift in gifts.ChildNodes)
        {
            NewbieGiftData giftData = new NewbieGiftData();
            giftData.id = gift.GetAttribute("id");
            // Enum.Parse throws when the type attribute names no enum member.
            giftData.giftType = (NewbieGiftData.GfitType)Enum.Parse(typeof(NewbieGiftData.GfitType), gift.GetAttribute("type"));
            giftData.giftValue = gift.GetAttribute("value");
            XmlElement require = gift["Requirement"];
            giftData.requirementType = (NewbieGiftData.RequirementType)Enum.Parse(typeof(NewbieGiftData.RequirementType), require.GetAttribute("type"));
            giftData.requirementValue = int.Parse(require.GetAttribute("value"));
            giftData.questDesc = require.InnerText;
            // Dictionary.Add throws on a repeated id.
            dataDic.Add(giftData.id, giftData);
        }
    }

    //按奖励类型筛选任务
    public static List<NewbieGiftData> GetGifts(NewbieGiftData.GfitType type)
    {
        List<NewbieGiftData> list = new List<NewbieGiftData>();
        list.AddRange(dataDic.Values);
        // Works on a new list, so callers can change the result without touching the store.
        list.RemoveAll((gift) => { return gift.giftType != type; });
        return list;
    }

    public static List<NewbieGiftData> GetGifts()
    {
        List<NewbieGiftData> list = new List<NewbieGiftData>();
        list.AddRange(dataDic.Values);
        return list;
    }

    public static List<NewbieGiftData> GetRequirementCompletedGifts()
    {
        List<NewbieGiftData> list = new List<NewbieGiftData>();
        foreach (KeyValuePair<string, NewbieGiftData> kv in dataDic)
        {
            // Qualifies when the statistic is at least the target: with Kill at 12, a target of 10
            // qualifies and 15 does not.
            if (!completed.Contains(kv.Key) && kv.Value.requirementValue <= GetStatistics(kv.Value.requirementType))
            {
                list.Add(kv.Value);
            }
        }
        return list;
    }


    public static bool IsCompleted(string id)
    {
        return completed.Contains(id);
    }

    public static void SetCompleted(string id)
    {
        //完成过的记录添加进去
        completed.Add(id);
    }

    public static long GetStatistics(NewbieGiftData.RequirementType type)
    {
        // Statistics are keyed by the enum name, such as "Kill", the same string
        // NewbieGiftData.Interest compares.
        return GetStatistics(type.ToString());
    }

    public static long GetStatistics(string key)
    {
        // Keys never set read as 0.
        return statistics.ContainsKey(key) ? statistics[key] : 0;
    }

    public static void AppendStatistics(string key, long value)
    {
        // A key not yet present starts at value; an existing total grows by value.
        if (!statistics.ContainsKey(key))
        {
            statistics.Add(key, value);
        }
        else
        {
            statistics[key] += value;
        }
    }

    public static void SetStatistics(string key, long value)
    {
        if (!statistics.ContainsKey(key))
        {
            statistics.Add(key, value);
        }
        else
        {
            statistics[key] = value;
        }
    }

    public static void Load(string data)
    {
        // Both loaders clear their collection first, so Load replaces state rather than merging.
        LoadStatistics(data);
        LoadCompleted(data);
    }

    public static string Save()
    {
        string data = string.Empty;
        data += SaveStatistics();
        data += SaveCompleted();
        return data;
    }

    private static void LoadStatistics(string data)
    {
        statistics.Clear();
        int startIndex = data.IndexOf(STATISTICS_START);
        int endIndex = -1;
        if (startIndex != -1)
        {
            endIndex = data.IndexOf(STATISTICS_END);
            // Skips the marker and its newline and stops at the end marker. "_Statistics
            // Start\nKill    3\n_Statistics End\n" gives Substring(18, 10) = "Kill    3\n", and an
            // empty block gives length 0 and is skipped.
            string statistics = data.Substring(startIndex + STATISTICS_START.Length + 1, endIndex - 1 - startIndex - STATISTICS_START.Length);
            if (!string.IsNullOrEmpty(statistics))
            {
                string[] keyvalues = statistics.Split(new char[]{'\r','\n'},StringSplitOptions.RemoveEmptyEntries);
                foreach (string keyvalue in keyvalues)
                {
                    // Each line is key, four spaces, value; both parts are trimmed, and long.Parse
                    // throws on text that is not a number.
                    string[] split = keyvalue.Split(new string[] { STATISTICS_KEY_VALUE_SPLIT }, StringSplitOptions.RemoveEmptyEntries);
                    string key = split[0].Trim();
                    long value = long.Parse(split[1].Trim());
                    SetStatistics(key, value);
                }
            }
        }
    }

    private static string SaveStatistics()
    {
        string data = string.Empty;
        data += STATISTICS_START + "\n";
        foreach (KeyValuePair<string, long> kv in statistics)
        {
            // One entry per line as key, separator, value, matching what LoadStatistics splits.
            data += kv.Key + STATISTICS_KEY_VALUE_SPLIT + kv.Value + "\n";  
        }
        data += STATISTICS_END + "\n";
        return data;
    }

    private static void LoadCompleted(string data)
    {
        completed.Clear();
        int startIndex = data.IndexOf(COMPLETED_START);
        int endIndex = -1;
        if (startIndex != -1)
        {
            endIndex = data.IndexOf(COMPLETED_END);
            // Same offsets as in LoadStatistics, using the completed markers.
            string completed = data.Substring(startIndex + COMPLETED_START.Length + 1, endIndex - 1 - startIndex - COMPLETED_START.Length);
            if (!string.IsNullOrEmpty(completed))
            {
                string[] ids = completed.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string id in ids)
                {
                    // The local string named completed hides the field, so the set is reached
                    // through the class name.
                    NewbieGift.completed.Add(id.Trim());
                }
            }
        }
    }

    private static string SaveCompleted()
    {
        string data = string.Empty;
        data += COMPLETED_START + "\n";
        foreach (string id in completed)
        {
            data += id + "\n";
        }
        data += COMPLETED_END + "\n";
        return data;
    }
}
