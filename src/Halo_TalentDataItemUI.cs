/*
 * Shows one talent entry: callers pass image names and text, which CommonModule_TUIMisc forwards
 * to the icon, its background, and the level description background and label, and SetIconState
 * tints the three sprites with one of two colors.
 */
using UnityEngine;

public class Halo_TalentDataItemUI : MonoBehaviour
{
	public TUIMeshSprite m_iconImage;
    public TUIMeshSprite m_iconBg;
    public TUIMeshSprite m_levelDescBg;
    public TUILabel m_levelDescText;

    public enum IconState
    {
        LanSe = 0,
        LvSe
    };
    void Awake()
    {

    }

    void Start()
    {

    }

   
    void Update()
    {
      
    }

	public void SetIcon(string image)
	{
		CommonModule_TUIMisc.SetImage(m_iconImage, image);
	}

    public void SetIconBg(string image)
    {
        CommonModule_TUIMisc.SetImage(m_iconBg, image);
    }

    /// <summary>
    /// When bBig is true, the description background and label both move to local x 4 while keeping
    /// their y and z; a later call with false leaves them at that x.
    /// </summary>
    public void SetDescriptionInfo(string image,string text,bool bBig)
    {
        CommonModule_TUIMisc.SetLabel(m_levelDescText, text);
        CommonModule_TUIMisc.SetImage(m_levelDescBg, image);

        if(bBig)
        {
            m_levelDescBg.transform.localPosition = new Vector3(4, m_levelDescBg.transform.localPosition.y, m_levelDescBg.transform.localPosition.z);
            m_levelDescText.transform.localPosition = new Vector3(4, m_levelDescText.transform.localPosition.y, m_levelDescText.transform.localPosition.z); 
        }
    }

    /// <summary>
    /// The description label is never tinted, and a state other than the two listed changes
    /// nothing.
    /// </summary>
    public void SetIconState(IconState state)
    {
        if (state == IconState.LanSe)
        {
            Color color = new Color(0.39607844f, 0.68235296f, 0.99215686f);
            CommonModule_TUIMisc.SetImageColor(m_iconImage, color);
            CommonModule_TUIMisc.SetImageColor(m_iconBg, color);
            CommonModule_TUIMisc.SetImageColor(m_levelDescBg, color);
        }
        else if (state == IconState.LvSe)
        {
            Color color = new Color(0.39215687f, 0.92156863f, 0.6313726f);
            CommonModule_TUIMisc.SetImageColor(m_iconImage, color);
            CommonModule_TUIMisc.SetImageColor(m_iconBg, color);
            CommonModule_TUIMisc.SetImageColor(m_levelDescBg, color);
        }

    }
}
