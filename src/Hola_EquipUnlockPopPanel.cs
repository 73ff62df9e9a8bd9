/*
 * Shows a popup for a newly unlocked item: SetUnlockData opens the panel, then fills one sprite
 * and eight labels from the strings it is given.
 */
using UnityEngine;

public class Hola_EquipUnlockPopPanel : CommonModule_PopPanel
{
    public UISprite m_iconImage;
    public UILabel m_titleText;
    public UILabel m_descText;
    public UILabel m_nameText;

    public UILabel m_weaponPara1;
    public UILabel m_weaponPara2;
    public UILabel m_weaponPara3;
    public UILabel m_weaponPara4;
    public UILabel m_weaponPara5;

    // Use this for initialization
    void Awake()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Arguments map to widgets by position: icon to the sprite, then title, desc and name, then
    /// desc1 to desc5 onto m_weaponPara1 to m_weaponPara5.
    /// </summary>
    public void SetUnlockData(string icon, string title, string desc, string name, string desc1, string desc2, string desc3, string desc4, string desc5)
    {
        Open();

        CommonModule_TUIMisc.SetImage(m_iconImage, icon);
        CommonModule_TUIMisc.SetLabel(m_titleText, title);
        CommonModule_TUIMisc.SetLabel(m_descText, desc);
        CommonModule_TUIMisc.SetLabel(m_nameText, name);
        CommonModule_TUIMisc.SetLabel(m_weaponPara1, desc1);
        CommonModule_TUIMisc.SetLabel(m_weaponPara2, desc2);
        CommonModule_TUIMisc.SetLabel(m_weaponPara3, desc3);
        CommonModule_TUIMisc.SetLabel(m_weaponPara4, desc4);
        CommonModule_TUIMisc.SetLabel(m_weaponPara5, desc5);
    }
}
