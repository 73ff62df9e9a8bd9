/*
 * Shows the time left until an end time given in milliseconds, refreshed every frame. It reads
 * "00:00" once that time passes, and also before SetParam runs, because mEndTime is 0 until then.
 */
using UnityEngine;

public class GuildTaskShieldItem : MonoBehaviour
{
    public UIToggle mToggle;
    public UILabel mTimeLeft;

    private long mEndTime;

    public void SetParam(long endTime)
    {
        mEndTime = endTime;
    }


    void Update()
    {
        if ((mEndTime / 1000) > Utils.getNowDateSeconds())
        {
            mTimeLeft.text = Utils.TimeToStr_D_HM((mEndTime / 1000) - Utils.getNowDateSeconds());
        }
        else
        {
            mTimeLeft.text = "00:00";
        }
    }
}
