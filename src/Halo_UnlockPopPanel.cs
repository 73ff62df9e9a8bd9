/*
 * Opens an unlock popup, fills its title and description, and shows at most one cost through the
 * icon-and-string widget.
 */
using UnityEngine;

public class Halo_UnlockPopPanel : CommonModule_PopPanel
{
    public TUILabel m_descText;
    public TUILabel m_titleText;
    public TUIButtonClick m_yesButton;
    public TUIButtonClick m_noButton;

    public Halo_IconAndStringCenter m_iconAndStringCenter;


    /// <summary>
    /// Crystals take precedence: with crystalCount 5 and goldCount 100 only "SJ" with "X 5" is set;
    /// when both counts are zero or below, the widget is only reset.
    /// </summary>
    public void SetUnlockData(string title, string desc, int goldCount, int crystalCount)
    {
        Open();
        CommonModule_TUIMisc.SetLabel(m_titleText, title);
        CommonModule_TUIMisc.SetLabel(m_descText, desc);

        if(crystalCount > 0)
        {
            m_iconAndStringCenter.Reset();
            m_iconAndStringCenter.SetIconAndString("SJ", "X "+crystalCount);
        }
        else if(goldCount > 0)
        {
            m_iconAndStringCenter.Reset();
            m_iconAndStringCenter.SetIconAndString("JB", "X " + goldCount);
        }
        else
        {
            m_iconAndStringCenter.Reset();
        }

    }
}
