/*
 * Holds references to a select button, a tag sprite and title and status labels, and adds no
 * behaviour.
 */
using UnityEngine;

public class Halo_DailyTaskDataUI : TUIControl
{
    public TUIButtonSelect m_ButtonSelect;
    public TUIMeshSprite m_TagImage;
    public TUILabel m_titleText;
    public TUILabel m_statusText;
}
