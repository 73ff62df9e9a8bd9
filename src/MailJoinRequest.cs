using Boomlagoon.JSON;

/// <summary>
/// A guild's join request, mailed to its officers: title, content and the applicant, whom the
/// officer takes in with Accept or turns down with Refuse. The server's answer deletes the
/// request's mails (the copies of the other officers too).
/// </summary>
public class MailJoinRequest : MailSystem
{
    private string applicant;

    public override void Set(Mail data)
    {
        base.Set(data);
        applicant = JSONObject.Parse(data.data)["applicant"].Str;
    }

    public void Accept()
    {
        Answer(true);
    }

    public void Refuse()
    {
        Answer(false);
    }

    private void Answer(bool pass)
    {
        GameClient.Instance().ManageJoinGuild(BrariVex.GameApp.GetInstance().GetGameData().DeviceID, applicant, pass, Data.id);
    }
}
