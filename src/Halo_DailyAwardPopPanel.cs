/*
 * Runs a reward popup in two states. Update spins the two background rings in opposite directions
 * every frame. Open sets the closed state: the get button and every reward icon are hidden, only
 * the closed icon shows, and the stars start pulsing. SetAwardData moves the panel to the opened
 * state: it swaps the open button for the get button and shows the gold count, the crystal count,
 * or both.
 */
using UnityEngine;

public class Halo_DailyAwardPopPanel : CommonModule_PopPanel
{
    public TUILabel m_goldText;
    public TUILabel m_crystalText;
    public TUILabel m_goldOrCrystalText;

    public TUIMeshSprite m_bgInsideImage;
    public TUIMeshSprite m_bgOutsideImage;
    public TUIMeshSprite m_goldImage;
    public TUIMeshSprite m_crystalImage;
    public TUIMeshSprite m_goldOrCrystalImage;
    public TUIMeshSprite m_iconClosedImage;
    public TUIMeshSprite m_iconOpenedImage;

    public TUIButtonClick m_openButton;
    public TUIButtonClick m_getButton;

    public GameObject[] m_starGameObject;   

    void Awake()
    {
        // Both separate reward icons start hidden, so only the icons chosen later in SetAwardData
        // appear.
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_goldImage.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_crystalImage.gameObject, false);

        // Each button plays its own click sound, looked up by name.
        m_openButton.SetClickAudio("UI_daily_open");
        m_getButton.SetClickAudio("UI_daily_get");
    }

   

    // Update is called once per frame
    void Update()
    {
        // The two rings get opposite signs, so they turn against each other.
        SetRotate(m_bgInsideImage, true);
        SetRotate(m_bgOutsideImage, false);
    }

    void StartStarAnim()
    {
        for (int i = 0; i < m_starGameObject.Length; ++i)
        {
            // Stars without a CommonModule_CommonAnimation component are skipped.
            CommonModule_CommonAnimation ca = m_starGameObject[i].GetComponent<CommonModule_CommonAnimation>();
            if (ca != null)
            {
                // Each star gets its own random value between 0.7 and 1, so the stars do not
                // animate identically.
                StartCoroutine(ca.ScaleAnimation(m_starGameObject[i],
                Random.Range(0.7f, 1f), 0.05f, 1f, 1f, 0.05f, true));
            }           
        }
    }

    void SetRotate(TUIMeshSprite image, bool positive)
    {
        Vector3 eulerAngles = image.transform.eulerAngles;
        // The rate is 90 degrees per second, scaled by frame time. At 60 fps (deltaTime about
        // 0.0167) the angle moves about 1.5 degrees per frame. It decreases when positive is true
        // and increases otherwise.
        eulerAngles.z -= 90f * (positive ? Time.deltaTime : -Time.deltaTime);

        // transform.transform is the same transform, so this writes the new angle back to the
        // image.
        image.transform.transform.eulerAngles = eulerAngles;
    }

    public override void Open()
    {
        base.Open();

        StartStarAnim();

        // Only the get button is hidden here; the open button's visibility is left unchanged.
        ShowGetButton(false);

        CommonModule_TUIMisc.ShowGameObjectRecursively(m_iconClosedImage.gameObject, true);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_iconOpenedImage.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_goldOrCrystalImage.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_goldImage.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_crystalImage.gameObject, false);
    }

    public void ShowGetButton(bool show)
    {
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_getButton.gameObject, show);
        // Show is only called when making the button visible.
        if (show)
        {
            m_getButton.Show();
        }
        
    }

    public void ShowOpenButton(bool show)
    {
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_openButton.gameObject, show);
        if( show)
        {
            m_openButton.Show();
        }

    }

    public void SetAwardData(Hola_UIDataCenter.DailyAwardInfo info)
    {
        ShowOpenButton(false);
        ShowGetButton(true);

        // All reward icons are reset first, so only the case chosen below stays visible.
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_iconClosedImage.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_iconOpenedImage.gameObject, true);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_goldOrCrystalImage.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_goldImage.gameObject, false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_crystalImage.gameObject, false);
        // Gold and crystal both above zero show two icons with two labels. Gold alone or crystal
        // alone uses the shared icon and label. If both are zero, no reward icon is shown. For
        // example, gold 100 and crystal 0 gives the shared icon with "X 100".
        if (info.goldCount.Get() > 0 )
        {
            if (info.crystalCount.Get() > 0)
            {
                CommonModule_TUIMisc.ShowGameObjectRecursively(m_goldImage.gameObject, true);
                CommonModule_TUIMisc.ShowGameObjectRecursively(m_crystalImage.gameObject, true);
                CommonModule_TUIMisc.SetLabel(m_goldText, "X " + info.goldCount.Get());
                CommonModule_TUIMisc.SetLabel(m_crystalText, "X " + info.crystalCount.Get());
            }
            else
            {
                CommonModule_TUIMisc.ShowGameObjectRecursively(m_goldOrCrystalImage.gameObject, true);
                // The shared icon's sprite is switched by name, "JB" here and "SJ" in the
                // crystal-only case.
                CommonModule_TUIMisc.SetImage(m_goldOrCrystalImage, "JB");
                CommonModule_TUIMisc.SetLabel(m_goldOrCrystalText, "X " + info.goldCount.Get());
            }
          
        }
        else if( info.crystalCount.Get() > 0 )
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_goldOrCrystalImage.gameObject, true);
            CommonModule_TUIMisc.SetImage(m_goldOrCrystalImage, "SJ");
            CommonModule_TUIMisc.SetLabel(m_goldOrCrystalText, "X " + info.crystalCount.Get());
        }
    }

   

}
