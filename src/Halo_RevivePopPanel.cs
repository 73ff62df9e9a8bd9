/*
 * Fills a revive popup from a ReviveData with the killer's details, the weapon image, level stars
 * and the equipment slot toggles, then counts down while drawing the remaining seconds as two
 * digit sprites. SetReviveData seeds the timer and the cost, and Update lowers m_fCurrentTime each
 * frame and redraws it through SetTime. At zero, the callback stored by AddFinishEvent runs on
 * each frame while the time stays at or below zero. Awake records the ones digit's starting x so
 * it can be put back after a single-digit display has moved it.
 */
using System;
using UnityEngine;

public class Halo_RevivePopPanel : CommonModule_PopPanel {

    public UISprite     		m_gunImage;
    public UISprite             m_gunImage_BG;
    public UISprite             timeImage1;
    public UISprite             timeImage2;
    public UISprite             m_countryImage;
    public UISprite             bpLevel;
    public UILabel              m_descText;
    public UILabel              m_nameText;
    public UILabel              m_descText2;
    public UISprite[]           m_levelStarImages;
    public UIToggle[]           m_equipSelectButtons;

    private int                 m_iCostMoney;
    private float               m_fCurrentTime;
    private float               m_fXPosition;
    /// <summary>
    /// Holds a single callback, so each AddFinishEvent call replaces the one before it.
    /// </summary>
    private Action              finishCountDownEvent;

    /// <summary>
    /// Exposes data.costCrystal as copied in SetReviveData.
    /// </summary>
    public int CostMoney { get { return m_iCostMoney; } }

    // ------------------------------------------------------------
    public void AddFinishEvent( Action finishEvent ) {
        finishCountDownEvent = finishEvent;
    }

    // ------------------------------------------------------------
    void Awake () {
        // The captured world x is used in UpdateTime to put the ones digit back after SetTime has
        // moved it to local x 0.
        m_fXPosition = timeImage1.transform.position.x;
    }

    // ------------------------------------------------------------
    void Update () {
        UpdateTime();
    }
    
    // ------------------------------------------------------------
    public void SetReviveData ( Hola_UIDataCenter.ReviveData data ) {
        Open();
        SyrolorAdAndroidPlugin.Instance().isadshow = true;
        SyrolorAdAndroidPlugin.Instance().showAd(1f);
        // An exception at any step skips the rest of the filling without notice, so later widgets
        // keep their previous state.
        try
        {
            CommonModule_TUIMisc.SetImage(m_countryImage, data.country);

            SetTime(data.countDownTime);
            m_iCostMoney = data.costCrystal;

            // The timer starts as a float copy of the same whole-second value that SetTime has
            // just drawn.
            m_fCurrentTime = data.countDownTime;

            CommonModule_TUIMisc.SetLabel(m_descText, "[FFA800]You were killed by [-]" + data.killerName + ".");
            CommonModule_TUIMisc.SetLabel(m_nameText, data.killerName);
            // N2 gives two decimals, so a kdValue of 1.5 shows as "1.50".
            CommonModule_TUIMisc.SetLabel(m_descText2, "[FFA800]LV " + data.killerLevel + ". K/D " + string.Format("{0:N2}", data.kdValue));

            this.bpLevel.spriteName = BattlePoint.GetCurrentLevelByBP(data.bp).icon;

            // Skill images use a different background sprite, and it sits 10.5 units higher than
            // the weapon frame.
            if (data.isSkillImage)
            {
                m_gunImage_BG.spriteName = "jineng_di";
                m_gunImage_BG.MakePixelPerfect();
                m_gunImage_BG.transform.localPosition = new Vector3(0, -4.5f, 0);
            }
            else
            {
                m_gunImage_BG.spriteName = "BEISIKUANG";
                m_gunImage_BG.MakePixelPerfect();
                m_gunImage_BG.transform.localPosition = new Vector3(0, -15, 0);
            }

            if (data.isGunImage)
                CommonModule_TUIMisc.SetImage(m_gunImage, "g_"+data.gunName);
            else
                CommonModule_TUIMisc.SetImage(m_gunImage, data.gunName);

            // A negative level hides the whole star row. Otherwise stars from index gunLevel
            // upward are hidden, so a level of 3 with five stars hides stars 3 and 4. Stars below
            // gunLevel are not shown again here.
            if (data.gunLevel < 0) {
                CommonModule_TUIMisc.ShowGameObjectRecursively(m_levelStarImages [0].transform.parent.gameObject, false);
            }
            else {
                CommonModule_TUIMisc.ShowGameObjectRecursively(m_levelStarImages [0].transform.parent.gameObject, true);
                for(int i = data.gunLevel; i < m_levelStarImages.Length; i++) {
                    CommonModule_TUIMisc.ShowGameObjectRecursively(m_levelStarImages[i].gameObject, false);
                }
            }

            // The slot enum value indexes m_equipSelectButtons. A null or empty string shows only
            // the Lock sprite, the text "empty" shows an unlocked slot with a blank icon, and any
            // other value is an icon sprite name. Only that last case keeps the slot clickable.
            foreach (BrariVex.EquipSetSlot slot in data.equipSelectImages.Keys)
            {

                if (string.IsNullOrEmpty(data.equipSelectImages[slot]))
                {
                    // 미보유중
                    var sprites = m_equipSelectButtons[(int)slot].transform.GetComponentsInChildren<UISprite>();
                    foreach (var sprite in sprites)
                    {
                        sprite.gameObject.SetActive(sprite.gameObject.name == "Lock");
                    }
                    m_equipSelectButtons[(int)slot].GetComponent<BoxCollider>().enabled = false;
                }
                else if (data.equipSelectImages[slot] == "empty")
                {
                    // 빈 슬롯
                    var sprites = m_equipSelectButtons[(int)slot].transform.GetComponentsInChildren<UISprite>();
                    foreach (var sprite in sprites)
                    {
                        sprite.gameObject.SetActive(sprite.gameObject.name != "Lock");

                        if (sprite.gameObject.name == "IconImage")
                        {
                            sprite.spriteName = string.Empty;
                        }
                    }
                    m_equipSelectButtons[(int)slot].GetComponent<BoxCollider>().enabled = false;
                }
                else
                {
                    // 정상적으로 장비 가지고있음.
                    var sprites = m_equipSelectButtons[(int)slot].transform.GetComponentsInChildren<UISprite>();
                    foreach (var sprite in sprites)
                    {
                        sprite.gameObject.SetActive(sprite.gameObject.name != "Lock");

                        if (sprite.gameObject.name == "IconImage")
                        {
                            sprite.spriteName = data.equipSelectImages[slot];
                        }
                    }
                    m_equipSelectButtons[(int)slot].GetComponent<BoxCollider>().enabled = true;
                }
            }

            for (int i = 0; i < m_equipSelectButtons.Length; ++i)
            {
                // Turns on the toggle of the current equipment only and turns all others off.
                m_equipSelectButtons[i].value = i == (int)data.curSelectedEquip;
            }

            // A daily-task profession limit overrides the choice above. Slots whose equipped
            // profession matches become clickable and selected, even if they were locked or empty,
            // and every other slot is disabled and deselected.
            var lockedProfession = BrariVex.GameApp.GetInstance().GetGameData().GetDailyTaskLimitProfession();
            if (lockedProfession != BrariVex.Profession.ProfessionType.None)
            {
                foreach (BrariVex.EquipSetSlot slot in Enum.GetValues(typeof(BrariVex.EquipSetSlot)))
                {
                    var equippedItem = BrariVex.GameApp.GetInstance().GetGameData().GetEquippedProfession(slot);

                    if (equippedItem == lockedProfession)
                    {
                        m_equipSelectButtons[(int)slot].GetComponent<BoxCollider>().enabled = true;
                        m_equipSelectButtons[(int)slot].value = true;
                    }
                    else
                    {
                        m_equipSelectButtons[(int)slot].GetComponent<BoxCollider>().enabled = false;
                        m_equipSelectButtons[(int)slot].value = false;
                    }
                }
            }
            else
            {
                // With a weapon limit and no profession limit, only slot 0 stays clickable and it
                // is selected.
                if (BrariVex.GameApp.GetInstance().GetGameData().GetDailyTaskLimitWeapons().Count > 0) {
                    for (int i = 1; i < m_equipSelectButtons.Length; ++i)
                    {
                        m_equipSelectButtons[i].GetComponent<BoxCollider>().enabled = false;
                    }            
                    m_equipSelectButtons[0].value = true;
                }
            }
        }
        catch (Exception)
        {
        }
    }

    // ------------------------------------------------------------
    private void UpdateTime()
    {        
        m_fCurrentTime -= Time.deltaTime;
        if ( m_fCurrentTime <= 0.0f ) {
            if ( null != finishCountDownEvent ) {
                finishCountDownEvent();
            }
            CommonModule_TUIMisc.SetPosition(timeImage1.gameObject, m_fXPosition, CommonModule_TUIMisc.Arrangement.Horizontal);
        }
        else {
            // Rounds up, so 4.3 seconds shows 5 and 0.2 shows 1, and 0 is never drawn while time
            // remains.
            SetTime((int)m_fCurrentTime+1);

            // During the last second every slot loses its collider, so the selection cannot change
            // right before the countdown ends.
            if (m_fCurrentTime <= 1f)
            {
                for (int i = 0; i < m_equipSelectButtons.Length; ++i)
                {
                    m_equipSelectButtons[i].GetComponent<BoxCollider>().enabled = false;
                }
            }
        }
    }

    // ------------------------------------------------------------
    private void SetTime(int time) {
        // Splits the value into tens and ones, so 27 gives the sprites "2" and "7".
        int imageID1 = time/10;
        int imageID2 = time%10;
        if (imageID1 > 0) {
            timeImage2.enabled = true;
            CommonModule_TUIMisc.SetImage(timeImage2, imageID1.ToString());
        }
        else {
            // Below 10 the tens sprite is hidden and the ones digit is moved to local x 0.
            timeImage2.enabled = false;

            CommonModule_TUIMisc.SetLocalPosition(timeImage1.gameObject, 0, CommonModule_TUIMisc.Arrangement.Horizontal);
        }

        CommonModule_TUIMisc.SetImage(timeImage1, imageID2.ToString());
    }
}
