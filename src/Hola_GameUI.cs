/*
 * Connects the in-game HUD to the game logic. NGUI button clicks and joystick press and drag
 * events are sent on to Hola_GameUI_ForUser, and the pause, revive, unlock, common and training
 * pop panels are opened and closed here. Messages that arrive close together are stacked downward,
 * and a countdown runs by chaining animation end events. The escape-key handler is the pause
 * button after Awake, becomes Click_ResumeButton while paused, and goes back to the pause button
 * on resume. The equipment set slots used during the match are also recorded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BrariVex;
using BrariVex.Gun;

public class Hola_GameUI : MonoBehaviour 
{
	/// <summary>
	/// Dynamic messages start at y 0 and move down 20 units for each message that follows quickly.
	/// </summary>
	const float 					m_FirstDynMessageStartYPos = 0.0f;
	const float 					m_DynMessageDeltaY = 20.0f;

	/// <summary>
	/// Achievement messages start at y 200 and move down 40 units for each one that follows
	/// quickly.
	/// </summary>
	const float						m_FirstDynLoopTaskMessageStartYPos = 200.0f;
	const float						m_DynLoopTaskMessageDeltaY = 40.0f;

	public Hola_EquipUnlockPopPanel	m_unlockPopPanel;
	public Halo_GetAchivementPopPanel	m_finishTaskPopPanel;
	public Halo_PausePopPanel 		m_pausePopPanel;
	public Halo_HudPopPanel			m_hudPopPanel;
	public Halo_RevivePopPanel 		m_revivePopPanel;
	public GameCommonPopPanel		m_commonPopPanel;
	public Hola_GameUI_ForUser 		m_gameForUser;
	/// <summary>
	/// Number of countdown steps. The label shows this value before each decrement.
	/// </summary>
	int   m_iCountDown = 4;
	
	public GameObject 				m_trainEnemyHardLevelSelectObj;
	
	public UIImageButton 			m_trainEnemyEasyLevel;	
	public UIImageButton 			m_trainEnemyNormalLevel;
	public UIImageButton 			m_trainEnemyHardLevel;
	
	public Halo_TrainWeaponPopPanel m_trainWeaponPopPanel;
	
	public BombGuidePanel bombGuidePanel;
	public BombBuff bombBuff;

	public UILabel m_battleResultInfo;
	public BoxCollider m_battleResultBlock;

	public UISprite m_battleNetworkIndicator;
	public FPS 		m_FPS;
	
	public UIButton mKamcordStateBtn;
	public UIRoot 	root;
	public Camera mUICamera;

	/// <summary>
	/// Time and y position of the last message, used to decide whether the next one stacks below it
	/// or starts over.
	/// </summary>
	private float 						m_LastDynMessageStartTime = 0.0f;
	private float 						m_CurDynMessageStartYPos = 0.0f;
	private float 						m_LastDynLoopTaskMessageStartTime = 0.0f;
	private float 						m_CurDynLoopTaskMessageStartYPos = 0.0f;
	/// <summary>
	/// Slots used in this match. Start adds the current slot, and SelectEquipSet adds new ones.
	/// </summary>
	public List<BrariVex.EquipSetSlot> used_equip_set_slots_;
	
	/// <summary>
	/// Camera rotation factor, replaced in Awake by MiscData.JoystickSensitivity.
	/// </summary>
	private float speedFac = 3f;
	
	
	public void AddDynMessage(string message)
	{
		// Messages at 10.0 s, 10.3 s and 10.6 s land at y 0, -20 and -40. A message at 11.5 s
		// resets to y 0.
		if(Time.time - m_LastDynMessageStartTime < 0.5f)
		{
			m_CurDynMessageStartYPos -= m_DynMessageDeltaY;
		}
		else
		{
			m_CurDynMessageStartYPos = m_FirstDynMessageStartYPos;
		}
		m_LastDynMessageStartTime = Time.time;
		
		// Width of the UI in UI units. The message is placed 15 units in from the left edge.
		float screenx = root.activeHeight * mUICamera.aspect;
		m_hudPopPanel.SetDamageData(message, new Vector3(-screenx/2 + 15, m_CurDynMessageStartYPos, -30.0f), Halo_DamageDataUI.BloodType.TYPE_DYNMESSAGE, true, true);
	}
	
	public void AddScoreKOHMessage(string score)
	{
		m_hudPopPanel.SetUIData_KOH(score, new Vector3(-80, -5, -30.0f));
	}
	
	public void SetAchievementText(string text)
	{
		// Same stacking as AddDynMessage, but within 2.5 s. Texts at 0 s and 1 s go to y 200 and
		// 160.
		if(Time.time - m_LastDynLoopTaskMessageStartTime < 2.5f)
		{
			m_CurDynLoopTaskMessageStartYPos -= m_DynLoopTaskMessageDeltaY;
		}
		else
		{
			m_CurDynLoopTaskMessageStartYPos = m_FirstDynLoopTaskMessageStartYPos;
		}
		m_LastDynLoopTaskMessageStartTime = Time.time;

		m_hudPopPanel.SetDamageData_LoopTask(text, new Vector3(0.0f, m_CurDynLoopTaskMessageStartYPos, -30.0f));
	}
	
	private void Awake () {
        mKamcordStateBtn.gameObject.SetActive(false);
		speedFac = MiscData.JoystickSensitivity;
		// All pop panels start closed, and the pause button is registered as the escape-key
		// action.
		m_pausePopPanel.Close();
        HandleEscapeScript.Push(EventClosureFactory.CreateNGUIButtonCllickEventHashCode(this.GetHashCode(), m_hudPopPanel.m_pauseButton.gameObject));
		m_finishTaskPopPanel.Close();
		m_unlockPopPanel.Close();
		m_revivePopPanel.Close();
		m_commonPopPanel.Close();
		// When the revive countdown ends, FinishReviveCountDown closes the panel and tells the
		// game.
		m_revivePopPanel.AddFinishEvent(FinishReviveCountDown);
		ShowTrainEnemyLevelSelectPopPanel(false);
		m_trainWeaponPopPanel.Close();
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_battleResultBlock.gameObject, false);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_battleResultInfo.gameObject, false);
		
		CommonModule_TUIMisc.AddButtonInvokeEvent(m_commonPopPanel.m_yesButton.gameObject, this.gameObject, "Click_YesButton");
		CommonModule_TUIMisc.AddButtonInvokeEvent(m_commonPopPanel.m_noButton.gameObject, this.gameObject, "Click_NoButton");
		
		// Joystick callbacks are assigned as delegates, not sent as messages.
		m_hudPopPanel.m_moveJoyStick.onPress = OnMoveJoystickPress;
		m_hudPopPanel.m_moveJoyStick.onDrag = OnMoveJoystickDrag;
		
		used_equip_set_slots_ = new List<BrariVex.EquipSetSlot>();
	}
	
	IEnumerator Start()
	{
		//等待几帧让其他系统如UIHandle_InGame都初始化完成
		yield return 0;
		yield return 0;

        if (GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_BOMB)
            bombGuidePanel.Open();

		// The list is reset to hold only the slot in use when the match starts.
		used_equip_set_slots_.Clear();
		used_equip_set_slots_.Add (GameApp.GetInstance().GetGameData().CurrentEquipSlot);
	}

    private void Update()
    {

        if (m_battleResultInfo.gameObject.activeInHierarchy)
        {
            // Moves 20% of the way to normal scale each frame. From scale 20, the next frame gives
            // 20 + (1 - 20) * 0.2 = 16.2.
            m_battleResultInfo.gameObject.transform.localScale = Vector3.Lerp(m_battleResultInfo.gameObject.transform.localScale, Vector3.one, 0.2f);
        }
    }
    public void StartCountDown()
    {
        m_iCountDown = 4;
        CountDownAnimation();
    }

    public void ShowNetworkIndicator(bool bShow)
    {
        
        Utils.ObjectSetActiveRecursively(m_battleNetworkIndicator.gameObject, bShow);
    }

    public void SetNetworkIndicatorColor(Color color)
    {
        m_battleNetworkIndicator.color = color;
    }

    public void ShowBattleResultInfo(string result_info)
    {
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_battleResultBlock.gameObject, true);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_battleResultInfo.gameObject, true);
        m_battleResultInfo.text = result_info;
        
        // The result text starts at 20 times its size, and Update shrinks it toward 1.
        m_battleResultInfo.gameObject.transform.localScale = Vector3.one * m_DynMessageDeltaY;
    }
    
    private void Click_SoundButton()
    {
        m_gameForUser.OnClickSoundButton();
        // The flag is flipped before SetSoundButton so the button reads the new state.
        UISaveData.Instance().IsSoundOn = !UISaveData.Instance().IsSoundOn;
        m_pausePopPanel.SetSoundButton();
    }
    
    private void Click_MusicButton()
    {
        m_gameForUser.OnClickMusicButton();
        UISaveData.Instance().IsMusicOn = !UISaveData.Instance().IsMusicOn;
        m_pausePopPanel.SetMusicButton();
    }
    
    private void Click_QuitButton()
    {
        m_gameForUser.OnClickQuitButton();
        m_pausePopPanel.Close();
    }
    
    private void Click_ResumeButton()
    {
        // Puts the pause button back as the escape action, undoing the swap made in
        // Click_PauseButton.
        HandleEscapeScript.Push(EventClosureFactory.CreateNGUIButtonCllickEventHashCode(this.GetHashCode(), m_hudPopPanel.m_pauseButton.gameObject));
        m_hudPopPanel.ShowJoystick();
		m_pausePopPanel.Close();
		m_gameForUser.OnClickResumeButton();
    }
    
    private void Click_EquipOKButton()
    {
		m_gameForUser.OnClickViewButton();
		m_unlockPopPanel.Close();
    }
    
    private void Click_LoadButton()
    {
		m_gameForUser.OnClickLoadButton();
		m_hudPopPanel.ShowLoadButton(false);
    }
    
    public void Click_PauseButton()
    {
        m_gameForUser.OnClickPauseButton();

		m_hudPopPanel.m_pauseCircle.PlayCircleAnimation();
		m_hudPopPanel.HideJoystick();
		
		m_pausePopPanel.Open();
		// Reloads the sensitivity from PlayerPrefs after opening.
		m_pausePopPanel.SetSensitivityInfo();
		m_pausePopPanel.SetSoundButton();
		m_pausePopPanel.SetMusicButton();
		m_pausePopPanel.SetTaskInfo(m_gameForUser.GetTaskInfo());
        // While paused, the escape key sends Click_ResumeButton instead of pressing pause again.
        HandleEscapeScript.Remove(EventClosureFactory.CreateNGUIButtonCllickEventHashCode(this.GetHashCode(), m_hudPopPanel.m_pauseButton.gameObject));
        HandleEscapeScript.Push(EventClosureFactory.CreateSendMessageEventHashCode(this.GetHashCode(), gameObject, "Click_ResumeButton", SendMessageOptions.RequireReceiver, null));
    }
    
    void OnMoveJoystickPress(bool isPressed)
    {
        if (isPressed)
        {
            m_gameForUser.OnDownMoveButton();
        }
        else
        {
            m_gameForUser.OnUpMoveButton();
        }
    }
    
    void OnMoveJoystickDrag(Vector2 position)
    {
        m_gameForUser.OnDragMoveButton(position);
    }
    
    public void ShowWeaponReloadButton(bool bShow)
    {
        m_hudPopPanel.m_weaponReloadButton.gameObject.SetActive(bShow);
    }
    
    private void Click_WeaponReloadButton()
    {
        m_gameForUser.OnClickWeaponReloadButton();
    }
    
    public void Click_SkillStopButton1()
    {
        m_gameForUser.OnClickSkillStopButton(BrariVex.Skill.ItemSkillSlot.Slot1);
    }
    
    public void Click_SkillStopButton2()
    { 
        m_gameForUser.OnClickSkillStopButton(BrariVex.Skill.ItemSkillSlot.Slot2);
    }
    
    public void Click_Skill1Button()
    {
		m_gameForUser.OnClickSkillButton(BrariVex.Skill.enSkillSlot.Common_First);
    }
    public void Click_Skill2Button()
    {
		m_gameForUser.OnClickSkillButton(BrariVex.Skill.enSkillSlot.Common_Second);
    }
	public void Click_Skill3Button()
	{
		m_gameForUser.OnClickSkillButton(BrariVex.Skill.enSkillSlot.Individual);
	}

    public void Click_JumpButton()
    {
        m_gameForUser.OnClickJumpButton();
    }
    
    public void Click_GunData()
    {
        // Ignored while the gun list is scrolling. The index moves only if the game accepts the
        // selection.
        if (!m_hudPopPanel.m_isScrollGun)
        {
            bool bIsSelectOkay = m_gameForUser.OnClickWeaponButton(m_hudPopPanel.m_iCurrentIndex);
            if (bIsSelectOkay)
            {
                m_hudPopPanel.m_iCurrentIndex++;
                // The index runs from 0 up to m_totalGunCount inclusive, then wraps. With a total
                // of 2 it goes 0, 1, 2, 0.
                if (m_hudPopPanel.m_iCurrentIndex > m_hudPopPanel.m_totalGunCount)
                {
                    m_hudPopPanel.m_iCurrentIndex = 0;
                }
				m_gameForUser.OnUpdateAfterClickWeaponButton(m_hudPopPanel.m_iCurrentIndex);
                m_hudPopPanel.SetGunAnimation();//枪械动画播放
            }
        }
    }
    
    void Drag_RightMove(UnityEngine.Vector2 delta)
    {
		// The drag delta is scaled by speedFac times the saved sensitivity. For example, 3 * 1.5 =
		// 4.5.
		m_gameForUser.SetCameraRotation(delta, speedFac * PlayerPrefs.GetFloat("BattleSensitivity", 1.0f));
    }
    
    void HandleFireButton(bool isPressed)
    {
        if(isPressed)
        {
            m_gameForUser.OnDownFireButton();
        }
        else
        {
            m_gameForUser.OnUpFireButton();
        }
    }
    
    void Click_UseButton()
    {
		// Passes the revive cost to the game. The state it returns goes to ReviveAction.
		ReviveAction(m_gameForUser.OnClickIconButton(m_revivePopPanel.CostMoney));
    }
    
    void Click_YesButton()
    {
        m_commonPopPanel.Close();
		m_gameForUser.OnClickYesButton();
    }
    
    void Click_NoButton()
    {
        m_commonPopPanel.Close();
    }
    
    void ReviveAction(Hola_UIDataCenter.MoneyState state)
    {
    }
    
    void FinishReviveCountDown()
    {
		m_revivePopPanel.Close();
		m_gameForUser.FinishReviveCountDown();
    }
    
    public void CountDownAnimation()
    {
        // The animation component is taken from the first countdown text. Without it, no end event
        // is registered, so FinishCountDown is not reached from here.
        CommonModule_CommonAnimation scale = m_hudPopPanel.m_countDownText[0].GetComponent<CommonModule_CommonAnimation>();
        if (scale != null)
        {
            CommonModule_TUIMisc.SetLabel(m_hudPopPanel.m_countDownText[0].GetComponent<UILabel>(), m_iCountDown.ToString());
            StartCoroutine(scale.ScaleAndChangeAlphaTextAnimation(m_hudPopPanel.m_countDownText, 1.0f, 10.0f, 1.0f, 1.0f, 1.0f));

            scale.AddTextEndAnimationEvent(EndCountDownAnimation);
        }
    }
    
    void EndCountDownAnimation()
    {
        // Starting from 4, the labels read 4, 3, 2 and 1. When the count reaches 0, the text is
        // hidden and FinishCountDown is called.
        m_iCountDown--;
        if (m_iCountDown == 0)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_hudPopPanel.m_countDownText[0], false);
            m_gameForUser.FinishCountDown();
        }
        else
        {
            CountDownAnimation();
        }
    }
    
    public void ShowTrainEnemyLevelSelectPopPanel(bool bShow)
    {
        // The HUD block is hidden whether the panel is shown or hidden.
        m_hudPopPanel.m_Block.SetActive(false);
        Utils.ObjectSetActiveRecursively(m_trainEnemyHardLevelSelectObj, bShow);
    }

    void Click_TrainEasyLevelButton()
    {
        ShowTrainEnemyLevelSelectPopPanel(false);
        m_gameForUser.TrainEnemySelectEasy();
    }
    void Click_TrainNormalLevelButton()
    {
        ShowTrainEnemyLevelSelectPopPanel(false);
        m_gameForUser.TrainEnemySelectNormal();
    }
    void Click_TrainHardLevelButton()
    {
		ShowTrainEnemyLevelSelectPopPanel(false);
        m_gameForUser.TrainEnemySelectHard();
    }
	//弹出训练模式枪械图标
	public void ShowTrainWeaponPopPanel(string strWeaponIcon, int iWeaponLevel)
	{
		m_trainWeaponPopPanel.ShowTrainWeapon(strWeaponIcon, iWeaponLevel);
	}
	
	public void SelectEquipSet()
	{
		// Only the first selected toggle is used. Its index is cast to EquipSetSlot.
		for(int i = 0 ; i < m_revivePopPanel.m_equipSelectButtons.Length ; i ++)
		{
			if(m_revivePopPanel.m_equipSelectButtons[i].value)
			{
				BrariVex.EquipSetSlot e = (BrariVex.EquipSetSlot)i;
				// The slot is recorded once, and only if it differs from the slot current at this
				// call. The set is switched either way.
				if(e != BrariVex.GameApp.GetInstance().GetGameData().CurrentEquipSlot
				   && !used_equip_set_slots_.Contains(e) ){
					used_equip_set_slots_.Add(e);
				}
				BrariVex.GameApp.GetInstance().GetGameScene().ChangeEquipSet((BrariVex.EquipSetSlot)i);
				break;
			}
		}
	}
	
	public void OnClickKamcordBtn(){
	}
	
	private void UpdateKamcordStateUI(){
	}
}
