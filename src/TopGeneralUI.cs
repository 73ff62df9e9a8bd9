/*
 * Drives the shared top bar of the menu scenes. It shows the level, experience, gold, crystal and
 * obsidian values that other components push in, flashes a highlight circle on the back, bank and
 * option buttons, and leaves the current scene through a fade. Scene changes that should be
 * undoable first push the current scene name onto the UISaveData stack, and FadeOutLastScene or
 * the back button pop it again. Awake hides the circles before Start fades in and registers the
 * back button with the escape handler.
 */
using UnityEngine;
using Hello.Base;
using BrariVex;

public class TopGeneralUI : MonoBehaviour
{
    /// <summary>
    /// Empty marker type; EventCenter subscribers listen for this type to learn that the back
    /// button was clicked.
    /// </summary>
    public class ClickBackEvent
    {}

    public MainShopUI m_mainShopUI = null;
    
    public UIFadeEx m_Fade;

    public UIProgressBar m_ExpSlider;

    public GameObject   m_bankCircle;
    public GameObject   m_optionCircle;
    public GameObject   m_backCircle;

    public UIImageButton m_btnBack;
    public UIImageButton m_btnOption;
    public UIImageButton m_btnBank;

    public UILabel      m_levelText;
    public UILabel      m_goldText;
    public UILabel      m_crystalText;
    public UILabel      m_obsidian;

    public UISprite  bpIcon;
    public PlayerInfoSelfPanel selfPanel;
    void Awake()
    {
        ShowBankCircle(false);
        ShowBackCircle(false);
        ShowOptionCircle(false);

        // A panel assigned in the inspector wins; otherwise the first PlayerInfoSelfPanel in the
        // scene is used, and both Start and Click_BpButton need one to exist.
        if(selfPanel == null)
        {
            selfPanel = GameObject.FindObjectOfType<PlayerInfoSelfPanel>();
        }
    }

    void Start()
    {
        FadeIn();

        selfPanel.Close();

		// Registers the back button with the escape handler, keyed by this component's hash code,
		// so escape acts as a back click.
		HandleEscapeScript.Push(EventClosureFactory.CreateNGUIButtonCllickEventHashCode(GetHashCode(), m_btnBack.gameObject));
    }

    /// <summary>
    /// Scale and colour are reset on show because the click tween leaves the circle at 1.5 scale
    /// and 0.05 alpha; without the reset a later press would show a faded, enlarged circle. The
    /// other two Show methods do the same.
    /// </summary>
    void ShowBankCircle(bool show)
    {
        m_bankCircle.SetActive(show);
        if (show)
        {
            m_bankCircle.transform.localScale = Vector3.one;
            m_bankCircle.GetComponent<UISprite>().color = Color.white;
        }
    }

    void ShowBackCircle(bool show)
    {
        m_backCircle.SetActive(show);
        if (show)
        {
            m_backCircle.transform.localScale = Vector3.one;
            m_backCircle.GetComponent<UISprite>().color = Color.white;
        }
    }

    void ShowOptionCircle(bool show)
    {
        m_optionCircle.SetActive(show);
        if (show)
        {
            m_optionCircle.transform.localScale = Vector3.one;
            m_optionCircle.GetComponent<UISprite>().color = Color.white;
        }
    }

    /// <summary>
    /// Clamps to the slider range, e.g. 1.3 becomes 1.0 and -0.2 becomes 0.
    /// </summary>
    public void SetExpSlider(float percent)
    {
        if (percent > 1.0f)
        {
            percent = 1.0f;
        }
        else if (percent < 0.0f)
        {
            percent = 0.0f;
        }
        m_ExpSlider.value = percent;
    }

    public void SetLevelText(string level)
    {
        m_levelText.text = level;
    }

    public void SetGoldText(string gold)
    {
        m_goldText.text = gold;
    }

    public void SetCrystalText(string crystal)
    {
        m_crystalText.text = crystal;
    }

    public void SetObsidianText(string obsidian)
    {
        m_obsidian.text = obsidian;
    }
     
    void FadeIn()
    {
        m_Fade.FadeIn();
    }

    /// <summary>
    /// With isSave the current scene is pushed even when scene is empty and no fade runs;
    /// FadeOutLastScene passes false so returning does not push again.
    /// </summary>
    public void FadeOut(string scene, bool isSave)
    {
        if(isSave)
        {
            UISaveData.Instance().PushScene(Application.loadedLevelName);
        }

        if (scene != string.Empty)
        {
            m_Fade.FadeOut(scene);
        }
    }

    public void FadeOutLastScene()
    {
        string scene = UISaveData.Instance().PopScene();
        if (!string.IsNullOrEmpty(scene))
        {
            FadeOut(scene, false);
        }
    }

    /// <summary>
    /// Called by name through the EventDelegate built in PlayCircleAnimation when the alpha tween
    /// ends, so renaming these three methods silently stops the circle from hiding.
    /// </summary>
    public void EndBackCircleAnim()
    {
        ShowBackCircle(false);
    }

    public void EndBankCircleAnim()
    {
        ShowBankCircle(false);
    }

    public void EndOptionCircleAnim()
    {
        ShowOptionCircle(false);
    }

    /// <summary>
    /// Each click tween runs 0.15 seconds, growing the circle from 1.05 to 1.5 scale while its
    /// alpha falls from 0.95 to 0.05.
    /// </summary>
    const float m_AnimDelayTime = 0.15f;
    const float m_AnimStartSca  = 1.05f;
    const float m_AnimEndSca    = 1.5f;
    const float m_AnimStartAlp  = 0.95f;
    const float m_AnimEndAlp    = 0.05f;
    /// <summary>
    /// 0 selects the back circle, 1 the bank circle and any other value the option circle; only the
    /// alpha tween carries the hide callback, while the scale tween runs alongside for the same
    /// time.
    /// </summary>
    public void PlayCircleAnimation(int current)
    {
        if (current == 0)
        {
            ShowBackCircle(true);
            EventDelegate back = new EventDelegate(this, "EndBackCircleAnim");
            TweenAnimationManager.Scale(m_backCircle, m_AnimDelayTime, m_AnimStartSca, m_AnimEndSca, null);
            TweenAnimationManager.Alpha(m_backCircle, m_AnimDelayTime, m_AnimStartAlp, m_AnimEndAlp, back);
        }
        else if (current == 1)
        {
            ShowBankCircle(true);
            EventDelegate bank = new EventDelegate(this, "EndBankCircleAnim");
            TweenAnimationManager.Scale(m_bankCircle, m_AnimDelayTime, m_AnimStartSca, m_AnimEndSca, null);
            TweenAnimationManager.Alpha(m_bankCircle, m_AnimDelayTime, m_AnimStartAlp, m_AnimEndAlp, bank);
        }
        else
        {
            ShowOptionCircle(true);
            EventDelegate option = new EventDelegate(this, "EndOptionCircleAnim");
            TweenAnimationManager.Scale(m_optionCircle, m_AnimDelayTime, m_AnimStartSca, m_AnimEndSca, null);
            TweenAnimationManager.Alpha(m_optionCircle, m_AnimDelayTime, m_AnimStartAlp, m_AnimEndAlp, option);
        }
    }

    public void SetBackButton(bool bEnable)
    {
        m_btnBack.isEnabled = bEnable;
    }

    public void SetOptionButton(bool bEnable)
    {
        m_btnOption.isEnabled = bEnable;
    }

    public void SetBankButton(bool bEnable)
    {
        m_btnBank.isEnabled = bEnable;
    }

    public void Click_BackButton()
    {
        PlayCircleAnimation(0);

        // Published with a null payload on every click, whatever the scene; the TeamBattleUI
        // branch publishes again with an instance.
        EventCenter.Instance.Publish<ClickBackEvent>(this, null);

        // The outcome depends on the loaded scene name; other scenes get only the animation and
        // the event.
        if (Application.loadedLevelName == "ShopUI_NGUI")
        {
            if (m_mainShopUI.CurShopType == MainShopUI.ShopType.MainShop)
            {
                // Drops the top stack entry because the shop is left by a direct jump rather than
                // through FadeOutLastScene.
                UISaveData.Instance().PopScene();
                // try to switch back to Menu Scene when possible
                if (SceneSwitchManager.IsValid)
                {
                    FadeOut(SceneSwitchManager.GetInstance().FromScene, false);
                    SceneSwitchManager.DestroySceneSwitch();
                }
                else
                {
                    // With no scene switch to return to, the whole scene stack is cleared before
                    // going to the map.
                    UISaveData.Instance().ClearScene();
                    FadeOut("MapUI_NGUI", false);
                }
            }
            else
            {
                bool backToMainShopUI = true;
                // On the profession page an open skill preview is closed and the click stops
                // there, so a second click is needed to leave the page.
                if(m_mainShopUI.CurShopType == MainShopUI.ShopType.Profession)
                {
                    if( m_mainShopUI.m_professionUI.skill_preview_panel_.gameObject.activeSelf )
                    {
                        backToMainShopUI = false;
                        m_mainShopUI.m_professionUI.skill_preview_panel_.ClosePanel();
                    }
                }

                if(backToMainShopUI)
                {
                    m_mainShopUI.BackToShop();

                    // After returning to the main shop page, the back button is pushed onto the
                    // escape handler again, as in Start.
                    HandleEscapeScript.Push(EventClosureFactory.CreateNGUIButtonCllickEventHashCode(GetHashCode(), m_btnBack.gameObject));
                }
            }
        }
        else if(Application.loadedLevelName == "TeamBattleUI")
        {
            EventCenter.Instance.Publish<ClickBackEvent>(this, new ClickBackEvent());
            FadeOut("MapUI_NGUI", false);
        }
    }

    public void Press_BackButton()
    {
        ShowBackCircle(true);
    }

    public void Release_BackButton()
    {
        ShowBackCircle(false);
    }

    public void Click_BankButton()
    {
	// Ignored while already in BankUI, so the bank never fades to itself or pushes itself onto the
	// scene stack.
	if(Application.loadedLevelName != "BankUI"){
		PlayCircleAnimation(1);
		FadeOut("BankUI", true);
	}
    }

    public void Press_BankButton()
    {
        ShowBankCircle(true);
    }

    public void Release_BankButton()
    {
        ShowBankCircle(false);
    }

    public void Click_OptionButton()
    {
        PlayCircleAnimation(2);
        // The current scene is saved so FadeOutLastScene can return here.
        FadeOut("OptionUI_NGUI", true);
    }

    public void Press_OptionButton()
    {
        ShowOptionCircle(true);
    }

    public void Release_OptionButton()
    {
        ShowOptionCircle(false);
    }

    public void Click_BpButton()
    {
        selfPanel.Open(GameApp.GetInstance().GetGameData());
    }
}
