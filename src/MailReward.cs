/*
 * Shows a mail that carries rewards. Set parses the mail's JSON payload into a title, content and
 * a reward list, and hides the reward area when the list is empty. OK grants every listed reward,
 * saves the game, and asks the server to delete this mail.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class MailReward : MailTemplate
{
    [SerializeField]
    private UILabel title;
    [SerializeField]
    private UILabel content;
    [SerializeField]
    private Rewards rewards;

    public override void Set(Mail data)
    {
        base.Set(data);
        JSONObject obj = JSONObject.Parse(data.data);
        title.text = obj["title"].Str;
        // Literal backslash-n sequences in the stored text are turned into real line breaks.
        content.text = obj["content"].Str.Replace("\\n", '\n'.ToString());
        JSONArray rewardArray = obj["rewards"].Array;
        List<UIRewardData> list = UIRewardData.Json2List(rewardArray);
        if (list.Count > 0)
        {
            rewards.Set(list);
        }
        else
        {
            rewards.gameObject.SetActive(false);
        }
    }


    public void OK()
    {
        rewards.Get();
        BrariVex.GameApp.GetInstance().Save(true);
        GameClient.Instance().DeleteMail(BrariVex.GameApp.GetInstance().GetGameData().DeviceID, Data.id, false);
    }
}
