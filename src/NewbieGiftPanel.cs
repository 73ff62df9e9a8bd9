/*
 * Pops up progress toasts for newbie quests as statistics change during play. SetStatistics and
 * AppendStatistics update a static scratch copy of the counters. They then queue a toast for each
 * quest that tracks that key and is not yet completed in NewbieGift or in the scratch set, marking
 * it completed once the value meets its target. Start takes one queued toast at a time, shows it
 * for two seconds, then waits one more second before the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewbieGiftPanel : MonoBehaviour
{

    /// <summary>
    /// Static, so counts and completions recorded here persist across panel instances.
    /// </summary>
    private static HashSet<string> tempCompleted = new HashSet<string>();
    private static Dictionary<string, long> tempStatistics = new Dictionary<string, long>();

    public NewbieGiftTask prefab;

    private Queue<ShowData> queue = new Queue<ShowData>();

    void Awake()
    {
        prefab.gameObject.SetActive(false);
    }

    public void SetStatistics(string key, long value)
    {
        if (tempStatistics.ContainsKey(key))
        {
            tempStatistics[key] = value;
        }
        else
        {
            tempStatistics.Add(key, value);
        }
        UpdatedNewbieGiftByStatisticsKey(key);
    }

    public void AppendStatistics(string key, long append)
    {
        if (tempStatistics.ContainsKey(key))
        {
            tempStatistics[key] += append;
        }
        else
        {
            // A key first seen here starts from the stored NewbieGift total, so appending 1 to a
            // stored 4 gives 5; SetStatistics ignores the stored value.
            tempStatistics.Add(key, NewbieGift.GetStatistics(key) + append);
        }
        UpdatedNewbieGiftByStatisticsKey(key);
    }

    private void UpdatedNewbieGiftByStatisticsKey(string key)
    {
        // Quests are filtered before the completion check. A quest that reaches its target is
        // queued once as completed, then left out of later updates.
        foreach (var gift in GetUpdatedNewbieGiftByStatisticsKey(key))
        {
            if (tempStatistics[key] >= gift.requirementValue)
            {
                tempCompleted.Add(gift.id);
            }
            CreateTaskPrefab(gift);
        }
    }

    private List<NewbieGiftData> GetUpdatedNewbieGiftByStatisticsKey(string key)
    {
        List<NewbieGiftData> datas = new List<NewbieGiftData>();
        datas.AddRange(NewbieGift.GetGifts());
        datas.RemoveAll((gift) => { return NewbieGift.IsCompleted(gift.id) || tempCompleted.Contains(gift.id) || !gift.Interest(key); });
        return datas;
    }

    private void CreateTaskPrefab(NewbieGiftData data)
    {
        // The value and completion flag are captured when the toast is queued, so later updates do
        // not change a toast still waiting.
        queue.Enqueue(new ShowData() { data = data, value = tempStatistics[data.requirementType.ToString()], isCompleted = tempCompleted.Contains(data.id) });
    }

    IEnumerator Start()
    {
        while (true)
        {
            if (queue.Count > 0)
            {
                var showData = queue.Dequeue();
                NewbieGiftTask task = Instantiate(prefab.gameObject).GetComponent<NewbieGiftTask>();
                task.gameObject.SetActive(true);
                string icon = string.Empty;
                switch (showData.data.giftType)
                {
                    case NewbieGiftData.GfitType.Weapon:
                        {
                            // giftValue must name a WeaponCategory member; the icon is the name
                            // from GetWeaponInfo(weapon, 0) with a g_ prefix.
                            WeaponCategory weapon = (WeaponCategory)System.Enum.Parse(typeof(WeaponCategory), showData.data.giftValue);
                            icon = "g_" + BrariVex.ConfigManager.Instance().GetDataConfig().GetWeaponInfo(weapon, 0).m_IconName;
                        }
                        break;
                }

                task.Set(showData.data.questDesc, showData.data.requirementValue, showData.value, icon, showData.isCompleted);
                yield return new WaitForSeconds(2);
                Destroy(task.gameObject);
                yield return new WaitForSeconds(1);
            }
            // Waits one frame when the queue is empty so the loop does not stall the game.
            yield return null;
        }
    }

    private class ShowData
    {
        public NewbieGiftData data;
        public long value;
        public bool isCompleted;
    }
}
