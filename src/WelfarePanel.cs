/*
 * Lists guild levels and the welfare rewards for the chosen level. Open builds one
 * WelfareGuildLevel per key of the config's welfare dictionary and selects the first. That level's
 * toggle callback runs Set, which rebuilds the reward list for that level and selects its first
 * reward. The reward's own callback then writes the reward's description into the label.
 * welfareList and levelList hold the spawned objects so Clear and ClearLevel can destroy them
 * before each rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using BrariVex;

public class WelfarePanel : MonoBehaviour
{
    [SerializeField]
    private Welfare buffPrefab;

    [SerializeField]
    private Welfare itemPrefab;

    [SerializeField]
    private Welfare iconPrefab;

    [SerializeField]
    private Welfare flagPrefab;

    [SerializeField]
    private UILabel description;

    [SerializeField]
    private UIGrid grid;

    [SerializeField]
    private WelfareGuildLevel levelPrefab;

    [SerializeField]
    private UIGrid levelGrid;

    private List<Welfare> welfareList = new List<Welfare>();

    private List<WelfareGuildLevel> levelList = new List<WelfareGuildLevel>();

    /// <summary>
    /// The prefabs are template objects in the scene, so they are hidden to keep them out of the
    /// grids.
    /// </summary>
    private void Start()
    {
        buffPrefab.gameObject.SetActive(false);
        itemPrefab.gameObject.SetActive(false);
        iconPrefab.gameObject.SetActive(false);
        flagPrefab.gameObject.SetActive(false);
        levelPrefab.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs as the level toggle callback, so it rebuilds the list each time a level is switched on.
    /// </summary>
    private void Set(int level)
    {
        description.text = string.Empty;
        Clear();

        // Indexing the dictionary throws when the level is not a key, but Open only hands out its
        // keys.
        List<WelfareData> datas = ConfigManager.Instance().GetDataConfig().welfareDictionary[level];

        foreach (WelfareData data in datas)
        {
            // Buff effects and any other non-item effects use the buff template. Item effects use
            // the flag or icon template for those types and the item template for all other item
            // types.
            GameObject prefab = buffPrefab.gameObject;

            if (data.effect is WelfareEffectItem)
            {
                WelfareEffectItem item = data.effect as WelfareEffectItem;
                switch (item.type)
                {
                    case WelfareEffectItem.Type.flag:
                        prefab = flagPrefab.gameObject;
                        break;
                    case WelfareEffectItem.Type.icon:
                        prefab = iconPrefab.gameObject;
                        break;
                    default:
                        prefab = itemPrefab.gameObject;
                        break;
                }
            }


            // The name is the 1-based position padded to nine digits, such as "000000001", so
            // names compare in the order they were created.
            welfareList.Add(BrariVexTools.CreateObject<Welfare, WelfareData>(data, prefab,
                (this.welfareList.Count + 1).ToString("D" + 9), grid.transform, true));

            welfareList[welfareList.Count - 1].AddEvent(SetDescription);
        }

        grid.Reposition();

        // Selecting the first reward fires its toggle callback, which fills the description.
        if (welfareList.Count > 0)
        {
            welfareList[0].Select(true);
        }
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so each object is deactivated first to
    /// hide it at once.
    /// </summary>
    public void Clear()
    {
        foreach (Welfare welfare in welfareList)
        {
            welfare.gameObject.SetActive(false);
            Destroy(welfare.gameObject);
        }

        welfareList.Clear();
    }

    private void ClearLevel()
    {
        foreach (WelfareGuildLevel welfare in levelList)
        {
            welfare.gameObject.SetActive(false);
            Destroy(welfare.gameObject);
        }

        levelList.Clear();
    }

    public void Open()
    {
        gameObject.SetActive(true);

        List<int> levels = new List<int>();
        // The keys are copied in the dictionary's enumeration order, which sets the order of the
        // level toggles.
        levels.AddRange(ConfigManager.Instance().GetDataConfig().welfareDictionary.Keys);

        Clear();
        ClearLevel();
        description.text = string.Empty;

        foreach (int level in levels)
        {
            levelList.Add(BrariVexTools.CreateObject<WelfareGuildLevel, int>(level, this.levelPrefab.gameObject,
                (this.levelList.Count + 1).ToString("D" + 9), this.levelGrid.transform, true));

            // Each level toggle calls Set with its own level when it is switched on.
            levelList[this.levelList.Count - 1].AddEvent(Set);
        }

        levelGrid.Reposition();

        // Selecting the first level loads its rewards through the toggle callback. When there are
        // no levels, the panel stays empty.
        if (levelList.Count > 0)
        {
            levelList[0].Select(true);
        }
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs when a reward toggle is switched on and shows that reward's description.
    /// </summary>
    private void SetDescription(WelfareData data)
    {
        description.text = data.descrpition;
    }
}
