/*
 * Chat row for a team-recruit message. Set decodes data from base64 UTF-8 into param and disables
 * the GO button inside TeamBattleUI or for the player's own messages. OnClickGO reads a room
 * number from the raw data, marks recruit messages as read, and opens the recruit panel for that
 * room.
 */
using UnityEngine;
using Boomlagoon.JSON;
using System;

public class ChatTeamRecruit : Chat
{
    public UIImageButton mBtnGO;
    public ChatGuildRecruitScript mChatGuildRecruitScript;

    private string param = string.Empty;

    public override void Set(ChatData data)
    {
        base.Set(data);

        string base64String = Data.data;
        try
        {
            // Null or invalid base64 throws, and the exception is swallowed, leaving param
            // unchanged.
            byte[] base64Bytes = Convert.FromBase64String(base64String);
            string decodeString = System.Text.Encoding.UTF8.GetString(base64Bytes, 0, base64Bytes.Length);
            param = decodeString;
        }
        catch (Exception)
        { }

        if (Application.loadedLevelName == "TeamBattleUI" || data.deviceId == BrariVex.GameApp.GetInstance().GetGameData().DeviceID)
        {
            mBtnGO.isEnabled = false;
        }
    }

    public void OnClickGO()
    {
        int roomNum = 0;
        // The room number is parsed from the undecoded data; text that isn't an integer makes the
        // click do nothing.
        if (int.TryParse(Data.data, out roomNum))
        {
            GameClient.Instance().ReadRecruitBattleMsg(BrariVex.GameApp.GetInstance().GetGameData().DeviceID);
            mChatGuildRecruitScript.gameObject.SetActive(true);
            mChatGuildRecruitScript.Init(roomNum);
        }
    }
}
