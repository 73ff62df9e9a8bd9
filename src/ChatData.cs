/*
 * A chat message built from server JSON; userInfo supplies both the battle points and the guild
 * text.
 */
using Boomlagoon.JSON;

public class ChatData
{
    public string deviceId;
    public string name;
    public string content;
    public int bp;
    public long time;
    public string guildInfo;
    public string data;

    public static ChatData FromJson(JSONValue json)
    {
        ChatData data = new ChatData();

        data.deviceId = json.Obj["deviceid"].Str;
        data.name = json.Obj["userName"].Str;
        // force is read only when userInfo is an object that contains it; otherwise bp stays 0.
        if (json.Obj["userInfo"].Obj != null && json.Obj["userInfo"].Obj.ContainsKey("force"))
        {
            data.bp = (int)json.Obj["userInfo"].Obj["force"].Number;
        }
        data.content = json.Obj["message"].Str;
        data.time = (long)json.Obj["time"].Number;
        data.guildInfo = json.Obj["userInfo"].ToString();
        // An empty-string userInfo serializes as two quote characters; it is mapped to empty so
        // senders treat the message as having no guild.
        if (data.guildInfo.Equals("\"\""))
        {
            data.guildInfo = string.Empty;
        }

        if (data.content == null)
        {
            data.content = string.Empty;
        }
        // Turns literal backslash-n pairs into real newlines.
        data.content = data.content.Replace("\\n", '\n'.ToString());

        // data is optional and stays null when absent.
        if (json.Obj.ContainsKey("data"))
        {
            data.data = json.Obj["data"].Str;
        }

        return data;
    }
}
