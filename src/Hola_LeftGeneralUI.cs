/*
 * Fills a left detail panel with either equipment or weapon attribute rows, gold and crystal price
 * icons, update-cost text and countdown text. SetEquipmentAtrribute and SetWeaponAtrribute each
 * clear the scroll list and rebuild it from prefab rows. They store the rows in m_controlList by
 * attribute index and set m_iTimeIndex, the row that SetDurationTime later writes into.
 * SetTextColor, SetWeaponText and SetEquipmentText fill labels in those stored rows, so they work
 * only after a rebuild. The countdown flags need Initialize before they are read or set.
 */
using UnityEngine;
using BrariVex;

public class Hola_LeftGeneralUI : MonoBehaviour
{

  public Hola_TopGeneralUI	m_topGeneralUI;

	public TUIMeshSprite [ ] m_starImage;

  public TUIMeshSprite	m_iconImage;

	public TUIMeshSprite	m_goldImage;

	public TUIMeshSprite	m_crystalImage;

	public TUIMeshSprite	m_lineImage;

	public TUIMeshSprite	m_updateImage;



	

	public TUILabel	m_nameText;

	public TUILabel	m_goldText;

	public TUILabel	m_crystalText;

	public TUILabel	m_rentDayText;

	public TUILabel	m_coldTimeText;

	public TUILabel	m_updateText1;

	public TUILabel	m_updateText2;

  public TUILabel m_specialDesc;


	public TUIControl	m_lineControl;

	public TUILabel	m_descText;

	public TUIButtonClick	m_buyButton;

	public TUIButtonClick	m_equipButton;

	public TUIButtonClick	m_updateButton;

  public TUIButtonClick m_unlockButton;

    public Hola_LeftScrollUI	m_leftScroll;

    public GameObject m_attributePrefab;
    public GameObject m_attributePrefab2;
    public GameObject m_attributePrefab3;

	public TUIRect	m_leftRect;

	public TUIScrollList	m_leftScrollList;




    /// <summary>
    /// Holds one slot per weapon attribute plus four. Equipment uses all of them; weapons use one
    /// per attribute plus one description row.
    /// </summary>
    TUIControl[]	m_controlList = new TUIControl[Hola_UIDataCenter.WeaponAttribute.Length+4];


	/// <summary>
	/// Per-item countdown flags, null until Initialize sizes the array.
	/// </summary>
	bool []	m_bShowCountDown;

    void Awake()
    {
        // Runs Reset on wake so the crystal icon's scene position is cached before SetGoldCrsytal
        // moves it.
        Reset();
    }

    Vector3 m_crystalLocalPostion;
    public void Reset()
    {
        // The cached position is used when both prices show; SetGoldCrsytal moves the icon into
        // the gold icon's place when only crystal shows.
        m_crystalLocalPostion = m_crystalImage.transform.localPosition;
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_goldImage.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_crystalImage.gameObject, false);

        CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftScroll.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_lineImage.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_lineControl.gameObject, false);

        m_buyButton.SetClickAudio("UI_buy");
        m_equipButton.SetClickAudio("UI_weapon_equip");

        CommonModule_TUIMisc.SetLabel(m_specialDesc, string.Empty);

     
       
    }

      /// <summary>
      /// Row in m_controlList that receives duration text; it stays -1 until an attribute setter
      /// runs, so SetDurationTime does nothing before that.
      /// </summary>
      int m_iTimeIndex = -1;
      

      public void ShowUpdateButton(bool show)
      {
          CommonModule_TUIMisc.ShowGameObjectRecursively(m_updateButton.gameObject, show);
          if (show)
          {
              m_updateButton.Show();             
          }
          else
          {
              // Hiding the button also clears its cost text and icon.
              SetUpdateText(0, 0);
          }
      }


      public bool IsShowCountDown(int index)
      {
          // An out-of-range index reads as false instead of failing.
          if (index < 0 || index >= m_bShowCountDown.Length)
          {
              return false;
          }

          return m_bShowCountDown[index];
      }

      public void SetCountDown(int index, bool show)
	{
		// The index must be below the count passed to Initialize.
		m_bShowCountDown[index] = show;
	}



	public void Initialize(int count)
	{
		// Allocates a new array, so every flag starts false.
		m_bShowCountDown = new bool[count]; 
	}



	public void SetCountDownText(int time)
	{        
        if (time > 0)
        {
            // Hours are whole and leftover seconds round up to the next minute: 3725 s gives 1
            // hour and 125 s left, shown as 1 : 3. Zero or a negative time clears the label.
            int hour = time / 3600;
            int subTime = time - hour * 3600;
            int min = subTime % 60 == 0 ? subTime/60 : subTime / 60 + 1;

            CommonModule_TUIMisc.SetLabel(m_coldTimeText, "Cooling Time:    " + hour + " : " + min);
	    }
	    else
	    {
            CommonModule_TUIMisc.SetLabel(m_coldTimeText, string.Empty);
	    }
	}

    public void SetUpdateText(int gold, int crystal)
    {
        // Gold takes precedence, so with both amounts set only the gold amount shows. Both at zero
        // or below clears the icon and both labels.
        if (gold > 0 || crystal > 0)
        {
            CommonModule_TUIMisc.SetLabel(m_updateText1, "Update: ");
            if (gold > 0)
            {
                CommonModule_TUIMisc.SetImage(m_updateImage, "JB");
                CommonModule_TUIMisc.SetLabel(m_updateText2, "x " + gold);
            }
            else
            {
                CommonModule_TUIMisc.SetImage(m_updateImage, "SJ");
                CommonModule_TUIMisc.SetLabel(m_updateText2, "x " + crystal);
            }
        }
        else
        {
            CommonModule_TUIMisc.SetImage(m_updateImage, string.Empty);
            CommonModule_TUIMisc.SetLabel(m_updateText1, string.Empty);
            CommonModule_TUIMisc.SetLabel(m_updateText2, string.Empty);
        }
    }

    public void SetDurationTime(int time)
    {

        if (m_iTimeIndex < 0)
            return;

       


        // Writes into the value text of the stored row, which is row 2 after SetEquipmentAtrribute
        // and row 5 after SetWeaponAtrribute. Uses the same hour and rounded-up minute split as
        // SetCountDownText.
        Hola_AttributeDataUI clildControl = m_controlList[m_iTimeIndex].GetComponent<Hola_AttributeDataUI>();
        if (time > 0)
        {
            int hour = time / 3600;            
            int subTime = time - hour * 3600;           
            int min = subTime % 60 == 0 ? subTime / 60 : subTime / 60 + 1;
            CommonModule_TUIMisc.SetLabel(clildControl.m_valueText, "DURATION ---------" + hour + ":" + min);   
        
            // More than 86400 seconds (one day) shows in teal; a day or less shows in red.
            if(time > 86400)
                clildControl.m_valueText.Color = new Color(0.03529412f, 0.5137255f, 0.5803922f);
            else
                clildControl.m_valueText.Color = new Color(1, 0, 0);
        }
        else
        {
            CommonModule_TUIMisc.SetLabel(clildControl.m_valueText, string.Empty);
        }
    }

    void SetGoldCrsytal(int gold, int crystal)
    {
        // Both icons are hidden first so an icon from an earlier call does not remain when its
        // price is now zero or less. With neither amount positive, both stay hidden.
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_goldImage.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_crystalImage.gameObject, false);

        if (gold > 0 && crystal > 0)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_goldImage.gameObject, true);
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_crystalImage.gameObject, true);


            CommonModule_TUIMisc.SetLabel(m_goldText, "X "+gold);
            CommonModule_TUIMisc.SetLabel(m_crystalText, "X " + crystal);
            
            // Restored because the crystal-only branch below moves the icon onto the gold icon's
            // position.
            m_crystalImage.transform.localPosition = m_crystalLocalPostion;

            
        }
        else if (gold > 0)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_goldImage.gameObject, true);
            CommonModule_TUIMisc.SetLabel(m_goldText, "X " + gold);

        }
        else if (crystal > 0)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_crystalImage.gameObject, true);
            CommonModule_TUIMisc.SetLabel(m_crystalText, "X " + crystal);

           m_crystalImage.transform.localPosition = m_goldImage.transform.localPosition;
        }
    }

    public void SetEquipmentAtrribute(Hola_UIDataCenter.AvatarDataInfo info, string icon, Hola_UIDataCenter.SpecialState state)
    {


        float totalHeight = 0;

        // Duration text for equipment goes into the weakness row.
        m_iTimeIndex = 2;

        CommonModule_TUIMisc.ShowGameObjectRecursively(m_lineImage.gameObject, true);

        // Old rows are cleared before the new ones are instantiated and added.
        m_leftScrollList.Clear(true);

        for (int i = 0; i < Hola_UIDataCenter.WeaponAttribute.Length+4; i++)
        {
            // Rows 0 and 1 use the second prefab and show the shield and hp text under the
            // equipment attribute names.
            if (i == 0 || i == 1)
            {
                GameObject attributePrefab = GameObject.Instantiate(m_attributePrefab2) as GameObject;
                if (attributePrefab != null)
                {
                    m_controlList[i] = attributePrefab.GetComponent<Hola_AttributeDataUI>();
                    m_controlList[i].GetComponent<TUIClipBinder>().SetClipRect(m_leftRect);
                    totalHeight += m_controlList[i].GetComponent<TUIControlImpl>().size.y;
                    m_leftScrollList.Add(m_controlList[i]);
                }
                SetEquipmentText(i, i == 0 ? info.shieldDesc : info.hpDesc);
            }
            else
            {
                GameObject attributePrefab = GameObject.Instantiate(m_attributePrefab) as GameObject;
                if (attributePrefab != null)
                {                    
                    attributePrefab.GetComponent<TUIClipBinder>().SetClipRect(m_leftRect);

                    Hola_AttributeDataUI controlTmp = attributePrefab.GetComponent<Hola_AttributeDataUI>();

                    if (controlTmp != null)
                    {
                        // Row 2 shows the weakness in red color markup, and rows 3–8 show
                        // lvDesc[0] to lvDesc[5]. Any later rows get no text but are still added.
                        if (i == 2)
                        {
                            SetDescritpionData("{color:E62222FF}Weakness: " + info.weakness + "{color}", controlTmp, i);
                   
                        }
                        else if (i >= 3 && i <= 8)
                        {
                            SetDescritpionData(info.lvDesc[i - 3], controlTmp, i);
                     
                        }

                        m_leftScrollList.Add(controlTmp);
                    }

                    m_controlList[i] = attributePrefab.GetComponent<Hola_AttributeDataUI>();
                    // Heights are summed over every stored row, and collapsed rows add zero.
                    totalHeight += m_controlList[i].GetComponent<TUIControlImpl>().size.y;


                }
            }
        }   


        CommonModule_TUIMisc.SetLabel(m_descText, string.Empty);

        SetTextColor(info);

        CommonModule_TUIMisc.SetLabel(m_nameText, info.realName);

        // The scroll control is reset to the top and shown only when the rows are taller than the
        // list.
        if (totalHeight > m_leftScrollList.size.y)
        {
            m_leftScrollList.ScrollListTo(0);


            m_leftScroll.SetScrollList(m_leftScrollList);


            CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftScroll.gameObject, true);


        }
        else
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftScroll.gameObject, false);
        }
    }

    void SetDescritpionData(string text, Hola_AttributeDataUI data, int index)
    {
        // Empty text collapses the row to zero size so it takes no space in the list.
        if (text == string.Empty)
        {
            data.GetComponent<TUIControlImpl>().size = new Vector2(0, 0);
        }
        else
        {
            CommonModule_TUIMisc.SetLabel(data.m_nameText, text);
            int internalInt = 0;
            if (index == 2)
            {
                internalInt = 20;
            }
            // The width is fixed at 140. The height is the label's half-height times 2.3, plus 20
            // for the weakness row, so a half-height of 10 gives 23, or 43 for row 2.
            data.GetComponent<TUIControlImpl>().size = new Vector2(140, data.m_nameText.CalculateBounds(text).extents.y * 2.3f + internalInt);
        }
    }

    public void SetTextColor(Hola_UIDataCenter.AvatarDataInfo info)
    {
        // Rows 3–8 stand for levels 1–6. Levels reached are green and the rest gray, so level 2
        // colors rows 3 and 4 green.
        for (int i = 0; i < 6; i++)
        {
            if (info.level > i) 
            {
                m_controlList[i + 3].GetComponent<Hola_AttributeDataUI>().m_nameText.Color = new Color(0.39215687f, 0.92156863f, 0.6313726f);
            }
            else
            {
                m_controlList[i + 3].GetComponent<Hola_AttributeDataUI>().m_nameText.Color = new Color(0.25882354f, 0.25882354f, 0.25882354f);
            }
        }
    }
    public void SetWeaponAtrribute(Hola_UIDataCenter.WeaponDataInfo info, string icon, Hola_UIDataCenter.SpecialState state)
    {
        float totalHeight = 0;

        // Duration text for weapons goes into row 5.
        m_iTimeIndex = 5;

        CommonModule_TUIMisc.ShowGameObjectRecursively(m_lineImage.gameObject, true);

        m_leftScrollList.Clear(true);
        for (int i = 0; i < Hola_UIDataCenter.WeaponAttribute.Length; i++)
        {
            GameObject attributePrefab = GameObject.Instantiate(m_attributePrefab2) as GameObject;

            if (attributePrefab != null)
            {
                attributePrefab.GetComponent<TUIClipBinder>().SetClipRect(m_leftRect);

                Hola_AttributeDataUI dataTmp = attributePrefab.GetComponent<Hola_AttributeDataUI>();

                if (dataTmp != null)
                {
                    // Rows for attributes with no value collapse to zero height, and a magazine
                    // above 200 is hidden too. The indices 0–7 match the SetWeaponText calls
                    // below.
                    if ((i == 0 && info.damage.Length <= 0)
                        || (i == 1 && info.rpm <= 0)
                        || (i == 2 && (info.magazine <= 0 || info.magazine > 200))
                        || (i == 3 && info.reloadSpeed <= 0)
                        || (i == 4 && info.movementSpeed == 0)
                        || (i == 5 && info.seckill <= 0)
                        || (i == 6 && info.critHitChange <= 0)
                        || (i == 7 && info.critHitDamage <= 0))
                    {
                        dataTmp.GetComponent<TUIControlImpl>().size = new Vector2(0, 0);
                    }
                    totalHeight += dataTmp.GetComponent<TUIControlImpl>().size.y;
                    m_leftScrollList.Add(dataTmp);

                }


                m_controlList[i] = attributePrefab.GetComponent<Hola_AttributeDataUI>();
            }
        }//for    

        // The description row sits after the attribute rows and is sized like SetDescritpionData,
        // but with factor 2.2 and a fixed extra 20.
        int internalTextSpace = 20;
        string description = info.description;
        int index = Hola_UIDataCenter.WeaponAttribute.Length;
        GameObject attributePrefab0 = GameObject.Instantiate(m_attributePrefab2) as GameObject;
        m_controlList[index] = attributePrefab0.GetComponent<Hola_AttributeDataUI>();
        m_controlList[index].GetComponent<TUIControlImpl>().size = new Vector2(140, m_controlList[index].GetComponent<Hola_AttributeDataUI>().m_nameText.CalculateBounds(info.description).extents.y * 2.2f + internalTextSpace);
        CommonModule_TUIMisc.SetLabel(m_controlList[index].GetComponent<Hola_AttributeDataUI>().m_nameText, description);
        m_leftScrollList.Add(m_controlList[index]);
        totalHeight += m_controlList[index].GetComponent<TUIControlImpl>().size.y;

        m_controlList[index].GetComponent<TUIClipBinder>().SetClipRect(m_leftRect);


        int k = 0;
        if (info.damage.Length > 0)
        {
            SetWeaponText(true, 0, info.damage.ToString());
            k++;
        }
        if (info.rpm > 0)
        {
            SetWeaponText(true, 1, info.rpm.ToString());
            k++;
        }
        if (info.magazine > 0)
        {
            // A magazine above 200 gets no text, matching its collapsed row.
            if (info.magazine <= 200)
            {
                SetWeaponText(true, 2, info.magazine.ToString());
            }
            k++;
        }
        if (info.reloadSpeed > 0)
        {
            SetWeaponText(true, 3, info.reloadSpeed.ToString());
            k++;
        }
        if (info.movementSpeed != 0)
        {
            // Ratio values are shown as percentages, so 0.25 becomes 25%.
            SetWeaponText(true, 4, info.movementSpeed * 100 + "%");
            k++;
        }
        if (info.seckill > 0)
        {
            SetWeaponText(true, 5, info.seckill * 100 + "%");
            k++;
        }
        if (info.critHitChange > 0)
        {
            SetWeaponText(true, 6, info.critHitChange*100 + "%");
            k++;
        }
        if (info.critHitDamage > 0)
        {
            SetWeaponText(true, 7, info.critHitDamage * 100 + "%");
            k++;
        }
        CommonModule_TUIMisc.SetLabel(m_nameText, info.realName);

        // Uses the same scroll rule as SetEquipmentAtrribute.
        if (totalHeight > m_leftScrollList.size.y)
        {
            m_leftScrollList.ScrollListTo(0);


            m_leftScroll.SetScrollList(m_leftScrollList);


            CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftScroll.gameObject, true);


        }
        else
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftScroll.gameObject, false);
        }
    }

    void SetWeaponText(bool bShowAttribute, int index, string value)
    {
        // Writes 'Name ------- value' into the middle label, using the weapon attribute name at
        // the same index. The false branch clears the name and value labels instead.
        if (bShowAttribute)
        {
            CommonModule_TUIMisc.SetLabel(m_controlList[index].GetComponent<Hola_AttributeDataUI>().m_middleText, Hola_UIDataCenter.WeaponAttribute[index] + " ------- " + value);
        }
        else
        {
            CommonModule_TUIMisc.SetLabel(m_controlList[index].GetComponent<Hola_AttributeDataUI>().m_nameText, string.Empty);
            CommonModule_TUIMisc.SetLabel(m_controlList[index].GetComponent<Hola_AttributeDataUI>().m_valueText, string.Empty);
        }
    }

    void SetEquipmentText(int index, string value)
    {
        // Uses the equipment attribute name at the same index; SetEquipmentAtrribute calls it only
        // for rows 0 and 1.
        CommonModule_TUIMisc.SetLabel(m_controlList[index].GetComponent<Hola_AttributeDataUI>().m_middleText, Hola_UIDataCenter.EquipmentAttribute[index] + " ------- " + value);
    }

}
