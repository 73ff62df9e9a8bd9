/*
 * Fills a purchase confirmation popup with a main icon, a description and a price, and lists the
 * weapon icons it includes in one of two ways. SetParam clones a hidden prefab into a clipped
 * scroll list and starts the back-and-forth auto-scroll that Update drives. SetParam1 instead
 * places icons into the fixed m_otherIconImages sprites at x positions centred on zero. Both first
 * blank every fixed sprite. Awake gives the OK button its buy sound and hides the prefab, so only
 * the clones are shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class Halo_WeaponBuyAllPopPanel : CommonModule_PopPanel
{
    public TUIMeshSprite m_iconImage;
    public Halo_IconAndStringCenter m_iconAndStringCenter;
    public TUILabel m_descText;
    public TUIMeshSprite[] m_otherIconImages;

    public TUIButtonClick m_okButton;
    public TUIButtonClick m_cancelButton;

    public TUIScrollList m_weaponIconScrollList;
    public TUIRect m_weaponIconRect;
    public TUIMeshSprite m_weaponIconPrefab;


    /// <summary>
    /// Scroll fraction, kept between 0 and 1, that Update passes to ScrollListTo each frame.
    /// </summary>
    float m_curScrollAutoPer = 0;

    /// <summary>
    /// Auto-scroll direction: positive moves the fraction toward 1, negative moves it toward 0, and
    /// zero holds it still.
    /// </summary>
    int m_curScrollAutoDirRight = 0;

    void Awake()
    {
        m_okButton.SetClickAudio("UI_buy");

        CommonModule_TUIMisc.ShowGameObjectRecursively(m_weaponIconPrefab.gameObject, false);
    }

    void Update()
    {
        if (m_curScrollAutoDirRight > 0)
        {
            // Adding half of deltaTime means a full sweep from 0 to 1 takes about two seconds,
            // after which the direction flips.
            m_curScrollAutoPer += Time.deltaTime / 2;
            if (m_curScrollAutoPer >= 1)
            {
                m_curScrollAutoPer = 1;
                m_curScrollAutoDirRight = -1;
            }
        }
        else if(m_curScrollAutoDirRight < 0)
        {
            m_curScrollAutoPer -= Time.deltaTime / 2;
            if (m_curScrollAutoPer <= 0)
            {
                m_curScrollAutoPer = 0;
                m_curScrollAutoDirRight = 1;
            }
        }

        // Runs every frame, even when the direction is zero, so the list is held at the current
        // fraction.
        m_weaponIconScrollList.ScrollListTo(m_curScrollAutoPer);
    }

    public void SetParam(string icon, string desc, int price, List<string> listImages)
    {
        CommonModule_TUIMisc.SetImage(m_iconImage, icon);
        CommonModule_TUIMisc.SetLabel(m_descText, desc);

        m_iconAndStringCenter.Reset();
        m_iconAndStringCenter.SetIconAndString("SJ", price.ToString());

        for (int i = 0; i < m_otherIconImages.Length; ++i)
        {
            // Blanks the fixed sprites so icons from an earlier call don't stay visible. SetParam
            // leaves them blank and shows its icons only in the scroll list.
            CommonModule_TUIMisc.SetImage(m_otherIconImages[i], string.Empty);
        }

        // Removes entries from a previous call so repeated calls don't pile up icons.
        m_weaponIconScrollList.Clear(true);

        for (int i = 0; i < listImages.Count; ++i)
        {
            // Each clone is clipped to m_weaponIconRect and given a 30 by 20 control size. Its
            // scale is set to one first and then to 0.4 before it is added.
            TUIMeshSprite iconImage = GameObject.Instantiate(m_weaponIconPrefab);
            iconImage.enabled = true;
            iconImage.transform.localScale = Vector3.one;
            iconImage.m_texture = listImages[i];
            iconImage.GetComponent<TUIClipBinder>().SetClipRect(m_weaponIconRect);

            TUIControlImpl userInfo = iconImage.GetComponent<TUIControlImpl>();
            userInfo.size = new Vector2(30.0f, 20.0f);

            iconImage.transform.localScale = 0.4f * Vector3.one;

            m_weaponIconScrollList.Add(userInfo);
        }

        // Restarts the auto-scroll from the start of the list, moving toward the end.
        m_weaponIconScrollList.ScrollListTo(0);
        m_curScrollAutoDirRight = 1;
        m_curScrollAutoPer = 0;
    }


    public void SetParam1(string icon, string desc, int price, List<string> listImages)
    {
        CommonModule_TUIMisc.SetImage(m_iconImage, icon);
        CommonModule_TUIMisc.SetLabel(m_descText, desc);

        m_iconAndStringCenter.Reset();
        m_iconAndStringCenter.SetIconAndString("SJ", price.ToString());

        for (int i = 0; i < m_otherIconImages.Length; ++i)
        {
            CommonModule_TUIMisc.SetImage(m_otherIconImages[i], string.Empty);
        }

        // Positions for 1 to 7 icons are 70 apart and centred on zero; for example, 4 icons sit at
        // -105, -35, 35 and 105. A count outside 1 to 8 adds no positions.
        List<float> listPos = new List<float>();
        if (listImages.Count == 1)
        {
            listPos.Add(0);
        }
        else if (listImages.Count == 2)
        {
            listPos.Add(-35);
            listPos.Add(35);
        }
        else if (listImages.Count == 3)
        {
            listPos.Add(-70);
            listPos.Add(0);
            listPos.Add(70);
        }
        else if (listImages.Count == 4)
        {
            listPos.Add(-105);
            listPos.Add(-35);
            listPos.Add(35);
            listPos.Add(105);
        }
        else if (listImages.Count == 5)
        {
            listPos.Add(-140);
            listPos.Add(-70);
            listPos.Add(0);
            listPos.Add(70);
            listPos.Add(140);
        }
        else if (listImages.Count == 6)
        {
            listPos.Add(-175);
            listPos.Add(-105);
            listPos.Add(-35);
            listPos.Add(35);
            listPos.Add(105);
            listPos.Add(175);
        }
        else if (listImages.Count == 7)
        {
            listPos.Add(-210);
            listPos.Add(-140);
            listPos.Add(-70);
            listPos.Add(0);
            listPos.Add(70);
            listPos.Add(140);
            listPos.Add(210);
        }
        else if (listImages.Count == 8)
        {
            listPos.Add(-235);
            listPos.Add(-175);
            listPos.Add(-105);
            listPos.Add(-35);
            listPos.Add(35);
            listPos.Add(105);
            listPos.Add(175);
            listPos.Add(235);
        }

        for (int i = 0; i < listImages.Count; ++i)
        {
            // Icons beyond the number of fixed sprites are skipped. Only x is moved, and y and z
            // keep their current values.
            if (m_otherIconImages.Length > i)
            {
                m_otherIconImages[i].transform.localPosition = new Vector3(listPos[i], m_otherIconImages[i].transform.localPosition.y, m_otherIconImages[i].transform.localPosition.z);
                CommonModule_TUIMisc.SetImage(m_otherIconImages[i], listImages[i]);
            }
        }
    }
}
