/*
 * Reward entry made of an id and an amount, with overloads that turn a LitJson array or a
 * Boomlagoon JSONArray into a list of entries.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Boomlagoon.JSON;

public class UIRewardData
{
    public string id;
    public int value;

    public static List<UIRewardData> Json2List(JsonData json)
    {
        List<UIRewardData> list = new List<UIRewardData>();
        for (int i = 0; i < json.Count; i++)
        {
            UIRewardData data = new UIRewardData();
            data.id = json[i]["id"].ToString();
            // The LitJson value is turned into text and then parsed, so it must be a whole
            // integer.
            data.value = int.Parse(json[i]["value"].ToString());
            list.Add(data);
        }
        return list;
    }

    public static List<UIRewardData> Json2List(JSONArray json)
    {
        List<UIRewardData> list = new List<UIRewardData>();
        for (int i = 0; i < json.Length; i++)
		{
		    UIRewardData data = new UIRewardData();
		    data.id = json[i].Obj["id"].Str;
		    // Boomlagoon numbers are doubles; the cast truncates toward zero, so 2.9 becomes 2.
		    data.value = (int)json[i].Obj["value"].Number;
            list.Add(data);			 
		}
        return list;
    }

    public static List<UIRewardData> Json2List(string json)
    {
        List<UIRewardData> list = new List<UIRewardData>();
        return list;
    }
}
