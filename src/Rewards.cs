/*
 * Builds a grid of UIReward entries from reward data and grants all of them when Get is called.
 */
using UnityEngine;
using System.Collections.Generic;
using BrariVex;

public class Rewards : MonoBehaviour
{
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private UIReward prefab;
    private List<UIReward> rewards = new List<UIReward>();

    void Awake()
    {
        // The template stays hidden; visible entries are copies made from it.
        prefab.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Set(List<UIRewardData> rewardList)
    {
        foreach (var item in rewardList)
        {
           
            // The fourth argument is the 1-based position padded to nine digits, such as
            // "000000001" for the first entry. Entries add up across calls to Set.
            rewards.Add(BrariVexTools.CreateObject<UIReward, UIRewardData>(item, prefab.gameObject, (rewards.Count + 1).ToString("D" + 9), grid.transform, true));
        }
        grid.Reposition();
    }

    public void Get()
    {
        foreach (var reward in rewards)
        {
            reward.Get();
        }
    }
}
