/*
 * Pop-up panel that shows one map task's details next to the player's name, avatar and KD value.
 * SetTaskData copies each TaskData field into the matching sprite or label through the shared
 * CommonModule_TUIMisc helpers, and Open and Close simply defer to the base pop panel. The OK and
 * Cancel buttons are public so the owning screen can attach its handlers to them.
 */
using UnityEngine;

public class Hola_MapPopPanel : CommonModule_PopPanel
{
    public TUIMeshSprite m_mapIconImage;
    public TUILabel m_mapNameText;
    public TUILabel m_mapDescText;
    public TUILabel m_taskDescText;
    public TUILabel m_taskProgressText;
    public TUILabel m_taskGoldText;
    public TUILabel m_taskExpText;

    public TUIMeshSprite m_userAvatarImgName;
    public TUILabel m_userName;
    public TUILabel m_userKDValue;
    
    public TUIButtonClick m_okButton;
    public TUIButtonClick m_cancelButton;

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        base.Close();
    }

    public void SetTaskData(Hola_UIDataCenter.TaskData data)
    {
        CommonModule_TUIMisc.SetImage(m_mapIconImage, data.mapIcon);
        CommonModule_TUIMisc.SetLabel(m_mapNameText, data.mapName);
        CommonModule_TUIMisc.SetLabel(m_mapDescText, data.mapDesc);
        CommonModule_TUIMisc.SetLabel(m_taskDescText, data.taskDesc);
        CommonModule_TUIMisc.SetLabel(m_taskProgressText, data.taskProgress);
        // The gold and experience counts are numbers in TaskData and are turned into text here.
        CommonModule_TUIMisc.SetLabel(m_taskGoldText, data.goldCount.ToString());
        CommonModule_TUIMisc.SetLabel(m_taskExpText, data.expCount.ToString());
        
        CommonModule_TUIMisc.SetLabel(m_userName, data.userName);
        CommonModule_TUIMisc.SetImage(m_userAvatarImgName, data.userAvatarImgName);
        // The "{0:N2}" format prints the value with two decimals and group separators in the
        // current culture, so a ratio of 1.5 shows as "1.50".
        CommonModule_TUIMisc.SetLabel(m_userKDValue, string.Format("{0:N2}", data.userKDinThisMap));
    }
}
