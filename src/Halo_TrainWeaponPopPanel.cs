/*
 * Opens a panel showing a weapon icon with a row of level stars, then closes it again.
 * ShowTrainWeapon records a start time, and Update closes the panel once more than m_cntShowTime
 * seconds have passed.
 */
using UnityEngine;

public class Halo_TrainWeaponPopPanel : CommonModule_PopPanel
{
    const float m_cntShowTime = 2; //★显示持续时间

    public UISprite m_gunImage;
    public UISprite[] m_levelStarImages;

    /// <summary>
    /// A value of -1 means no timer is running, so Update only counts while this is zero or more.
    /// </summary>
    float m_fShowStartTime = -1;

    // Use this for initialization
    void Awake()
    {
        Close();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_fShowStartTime >= 0 && Time.time - m_fShowStartTime > m_cntShowTime)
        {
            m_fShowStartTime = -1;
            Close();
        }
    }

    public void ShowTrainWeapon(string weapon_icon, int weapon_level)
    {
        Open();

        m_fShowStartTime = Time.time;

        CommonModule_TUIMisc.SetImage(m_gunImage, "g_" + weapon_icon);

        for (int i = 0; i < m_levelStarImages.Length; ++i)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_levelStarImages[i].gameObject, false);
        }

        // Stars are lit from the first one onward, so level 3 shows elements 0, 1 and 2. A level
        // of zero or less leaves every star hidden.
        for (int i = 1; i <= weapon_level; ++i)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_levelStarImages[i - 1].gameObject, true);
        }
    }
}
