/*
 * Drives the in-match heads-up display built on CommonModule_PopPanel: outside callers push game
 * state (ammo, health, shield, energy, scores, timer, skills, aim, sniper scope, team info)
 * through public setters, and each setter toggles or restyles serialized UI widgets. Awake hides
 * everything through Reset and raises a blocking overlay, which Update lowers once
 * GameSetup.Instance exists. Some widget groups are mutually exclusive, such as the four ammo
 * displays and the three top-center score panels, and each setter hides the others in its group
 * before showing its own. Achievement text plays as a queue held in UISaveData. A king-of-the-hill
 * banner, shown on each ChangePositionEvent, hides itself after one second of Update ticks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Halo_HudPopPanel : CommonModule_PopPanel 
{
	const float SMALLMAPWIDTH = 30.0f;
	const float SMALLMAPHEIGHT = 30.0f;
	
	[SerializeField]
	public Camera m_rootCamera;
	
	//special UI
	public UISprite guideBlock;
	public GameObject moveJoystick;
	public GameObject fireButton;
	public GameObject gunSwitchButton;
	
	public Halo_CircleAnimation m_pauseCircle;
	public Halo_CircleAnimation m_jumpCircle;

	public UISprite m_gunImage;
	public UISprite m_aimCenterImage;
	public UISprite m_lackEnergyImage;
	public UISprite m_shieldLeftImage;
	public UISprite m_shieldFGImage;
	public UISprite m_shieldBGImage;
	public UISprite m_leftArrowImage;
	public UISprite m_rightArrowImage;
	public UISprite m_scoreSliderCoin;
	public UISprite m_bulletImage;
	public UISprite m_vsImage;
	public UISprite m_blueGoldIconImage;
	public UISprite m_redGoldIconImage;
	
	public UISprite[] m_shieldImage;
	public UISprite[] m_teamDeadImage;
	
	public UILabel m_bulletText;
	public UILabel m_timeText;
	public UILabel m_leftScoreText;
	public UILabel m_rightScoreText;
	public UILabel m_blueScoreKOHText;
	public UILabel m_redScoreKOHText;
	public UILabel m_trainScoreLevelText;
	public UILabel m_trainTotalScoreText;
	
	public UILabel m_teamFlagText;
	
	public UIImageButton m_pauseButton;
	public UIImageButton m_jumpButton;
	public UIImageButton m_weaponReloadButton;
	
	public GameObject mSkillGroupRoot;
	public Halo_CircleAnimation[] m_skillCircles;
	public UIImageButton[] m_skillButtons;
	public UISprite[] m_SkillIcons;
	public UISprite[] m_SkillCDs;

	public GameObject mSkillStopGroupRoot;
	public UIImageButton[] m_skillStopButtons;
	public UISprite[] m_SkillStopIcons;

	public UISprite sniper_gather_root_;
	public UISprite sniper_old_center_;
	public UISprite[] sniper_gather_sprites_;

	public GameObject[] m_achievementText;
	public GameObject[] m_countDownText;

	public GameObject m_gunPrefab;
	public GameObject m_gunGameObject;
	public GameObject m_sniperGameObject;
	public GameObject m_damageGameObject;
	public GameObject m_damageLeftGameObject;
	public GameObject m_damageLoopTaskGameObject;
	public GameObject m_addScoreKOHGameObject;
	public GameObject m_shieldGameObject;
	public GameObject m_playerNameGameObject;
	public GameObject m_MapTeamInfo;
	public GameObject m_teamFlagGO;
	
	public UISlider m_hpSlider;
	public UISlider m_energySlider;
	public UISlider m_scoreSlider;
	public UISlider m_scoreBlueSliderKOH;
	public UISlider m_scoreRedSliderKOH;
	public UISlider m_trainScoreSlider;
	public UISlider m_bulletSlider;
	public UISlider m_shieldSlider;
	
	//play topcentreinfo gameobject
	public GameObject m_TopCenterInfo;
	public GameObject m_TopCenterInfo_KOH;
	public GameObject m_TopCenterInfo_Train;
	public GameObject m_Block;
	public UIJoystick m_moveJoyStick;
	
	private int m_iLeftScore;
	private int m_iRightScore;
	private int m_iDeltaScore;
	
	//gun relative
	public bool m_isScrollGun;
	/// <summary>
	/// Weapon entries given by SetGunData; SetGunAnimation reads the entry at m_iCurrentIndex.
	/// </summary>
	private List<Hola_UIDataCenter.GunData> m_gunDataList;
	/// <summary>
	/// Set by SetGunData to the list count minus one, so it holds the last valid index rather than
	/// the count: three guns give 2, and an empty list gives -1.
	/// </summary>
	public int m_totalGunCount;
	/// <summary>
	/// Not changed in this class; SetGunAnimation uses it to index m_gunDataList, so callers keep
	/// it between 0 and m_totalGunCount.
	/// </summary>
	public int m_iCurrentIndex;
	public CommonModule_CommonAnimation gunImageAnimation;
	public Transform dynMessageParentTransform;
	
	/// <summary>
	/// Becomes true on the first frame GameSetup.Instance exists, so Update lowers m_Block only
	/// once.
	/// </summary>
	private bool isStart;
	public Animation koh;
	/// <summary>
	/// While true, Update subtracts frame time from kohTimer and hides the banner when the timer
	/// reaches zero; ShowKOH and HideKOH both reset the timer to one second.
	/// </summary>
	private bool showKoH;
	private float kohTimer = 1;

	public GameObject m_aimCenterFrame_Protoss;

	/// <summary>
	/// Ammo pips for the Protoss and arrow styles; only element 0's parent is used as the group
	/// root, so each array needs at least one entry.
	/// </summary>
	public GameObject[] m_bulletCountProtoss;
	public GameObject[] m_bulletCountArrow;

	#region System Logic

	/// <summary>
	/// Hides all widgets and raises m_Block before the first frame. This subscription is paired
	/// with the Unregister in OnDestroy, so a destroyed panel no longer receives
	/// ChangePositionEvent.
	/// </summary>
	void Awake()
	{
		Reset();
		m_Block.SetActive(true);
		EventCenter.Instance.Register<ChangePositionEvent>(OnKOHChangePosition);
	}
	
	void OnDestroy()
	{
		EventCenter.Instance.Unregister<ChangePositionEvent>(OnKOHChangePosition);
	}
	
	/// <summary>
	/// Any position change replays the banner and restarts its one-second countdown; the event's
	/// contents are not read.
	/// </summary>
	void OnKOHChangePosition(object sender, ChangePositionEvent evt)
	{
		ShowKOH();
	}

	/// <summary>
	/// Hides the banner and blanks the first countdown label; m_countDownText must hold at least
	/// one element, or the index throws.
	/// </summary>
	public override void Start()
	{
		base.Start();
		HideKOH();

		UILabel l = m_countDownText[0].GetComponent<UILabel>();

		if(l != null)
			l.text = string.Empty;
	}
	
	void SetMoveSize()
	{
	}
	
	/// <summary>
	/// Returns the panel to its all-hidden state. Awake calls it, and it can be called again to
	/// clear the HUD; score panels, team flag and arrows are hidden directly rather than through
	/// their setters.
	/// </summary>
	public void Reset()	
	{
		ShowInGameObject(false);
		ShowOutGameObject(false);
		ShowSniperGameObject(false);
		ShowSkillSlider(false);		
		ShowLoadButton(false);
		ShowTeamImage(false);
		ShowAttackImage(false);
		ShowEnergyImage(false);					
		ShowAchivement(false);
		ShowEnergySlider(false);
		ShowShieldGameObject(false);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_leftArrowImage.gameObject, false);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_rightArrowImage.gameObject, false);	
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_MapTeamInfo, false);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_teamFlagGO, false);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo, false);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo_KOH, false);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo_Train, false);
		guideBlock.gameObject.SetActive(false);
	}	
	#endregion
	
	#region Internal Logic
	/// <summary>
	/// The null check on GameSetup.Instance polls every frame until setup exists, and the isStart
	/// flag keeps the overlay from being touched again afterwards.
	/// </summary>
	private void Update()
	{
		if(!isStart && null != GameSetup.Instance)
		{
			m_Block.SetActive(false);
			isStart = true;
		}

		if(showKoH)
		{
			// Example: at 60 fps the timer drops about 0.0167 per frame, so the banner hides after
			// roughly 60 frames.
			kohTimer -= Time.deltaTime;
			if (kohTimer <= 0f) {
				HideKOH();
			}
		}
	}

	#endregion
	
	#region Common UI
	#region gun UI
	/// <summary>
	/// Shows the first gun's icon straight away; an empty list leaves the icon unchanged.
	/// </summary>
	public void SetGunData(List<Hola_UIDataCenter.GunData> list)
	{
		m_totalGunCount = list.Count-1;
		m_gunDataList = list;
		if(m_gunDataList.Count > 0)
		{
			SetCurWeaponIcon(m_gunDataList[0].iconName);
		}
	}
	
	/// <summary>
	/// Switches the icon to the current gun, places it 50 units right of its local origin, and
	/// starts LocalMoveAnimation with a 0.5 duration and a -50 horizontal offset. SetGunData must
	/// run first, since m_gunDataList is null before it.
	/// </summary>
	public void SetGunAnimation()
	{
		m_gunImage.spriteName = "g_" + m_gunDataList[m_iCurrentIndex].iconName;
		m_gunImage.MakePixelPerfect();
		gunImageAnimation.transform.localPosition = new Vector3(50.0f, 0.0f);
		StartCoroutine(gunImageAnimation.LocalMoveAnimation(gunImageAnimation.gameObject, 0.5f, -50.0f, CommonModule_TUIMisc.Arrangement.Horizontal));
	}
	
	/// <summary>
	/// Sprite names get the 'g_' prefix, so icon 'rifle' maps to sprite 'g_rifle'; MakePixelPerfect
	/// then resizes the sprite to its native size.
	/// </summary>
	public void SetCurWeaponIcon(string weapon_icon)
	{
		m_gunImage.spriteName = "g_" + weapon_icon;
		m_gunImage.MakePixelPerfect();
	}
	/// <summary>
	/// Uses the same prefix as SetCurWeaponIcon, but assigns through CommonModule_TUIMisc.SetImage
	/// instead of setting spriteName directly.
	/// </summary>
	public void SetGunImage(string image)
	{
		CommonModule_TUIMisc.SetImage(m_gunImage, "g_" + image);
		m_gunImage.MakePixelPerfect();
	}
	#endregion
	
	#region aim center
	public void ShowAttackImage(bool show)
	{	
	
	}
	public void SetAttackPostion(int index, float angle)	
	{
	}
	#endregion
	
	#region energy
	/// <summary>
	/// The fade coroutine starts only when showing, and only when the sprite carries a
	/// CommonModule_CommonAnimation.
	/// </summary>
	public void ShowEnergyImage(bool show)
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_lackEnergyImage.gameObject, show);
		
		if(show)
		{
			CommonModule_CommonAnimation texAnimation = m_lackEnergyImage.GetComponent<CommonModule_CommonAnimation>();
			if(texAnimation != null)
			{
				StartCoroutine(texAnimation.ChangeAlphaAnimation(m_lackEnergyImage, 0.2f, 1.0f, 0.1f, true));	
			}
		}
	}
	#endregion
	
	#region radar
	public void HideEnemyPositionOnRadar(int index)	
	{	
	}
	
	public void SetEnemyPostionOnRadar(int index, Vector2 position, bool isOutCamera, float angle)
	{	
	}
	public void SetSelfToward(float angle)
	{
	}	
	
	#endregion
	
	#region team info		
	/// <summary>
	/// Toggles every team icon at once; the indexed overload below toggles a single one.
	/// </summary>
	public void ShowTeamImage(bool show)
	{
		for(int i=0; i<m_teamDeadImage.Length; i++)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_teamDeadImage[i].gameObject, show);
		}
	}
	
	public void ShowTeamImage(int index, bool show)
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_teamDeadImage[index].gameObject, show);
	}
	/// <summary>
	/// The three KULOU sprites mark red, blue and gray icons, and SetTeamImage picks among them.
	/// </summary>
	public void SetTeamImageRed(int index)
	{
		CommonModule_TUIMisc.SetImage(m_teamDeadImage[index], "KULOU-1");		
	}
	public void SetTeamImageBlue(int index)
	{
		CommonModule_TUIMisc.SetImage(m_teamDeadImage[index], "KULOU-2");
	}
	
	public void SetTeamImageGray(int index)
	{
		CommonModule_TUIMisc.SetImage(m_teamDeadImage[index], "KULOU");
	}
	
	/// <summary>
	/// Acts only while the flag is inactive in the hierarchy. The first call therefore fixes the
	/// team text and color, and later calls for another team change nothing until the flag is
	/// hidden again, as Reset does.
	/// </summary>
	public void SetTeamFlag(bool bBlueTeam)
	{
		if(!m_teamFlagGO.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_teamFlagGO, true);
			if(bBlueTeam)
			{
				// Color components are written as 0-255 values divided by 255 to fit Unity's 0-1
				// range.
				m_teamFlagText.color = new Color(101/255.0f, 174/255.0f, 253/255.0f, 255/255.0f);
				m_teamFlagText.text = "BLUE TEAM";
			}
			else
			{
				m_teamFlagText.color = new Color(191/255.0f, 1/255.0f, 1/255.0f, 255/255.0f);
				m_teamFlagText.text = "RED TEAM";
			}
		}
	}
	/// <summary>
	/// Colors the first curCount icons in the team color and grays the rest. Example: five icons,
	/// curCount 3 and blue team give KULOU-2 on icons 0-2 and KULOU on 3-4. A curCount of 0 grays
	/// all icons, and a count above the array length colors all of them.
	/// </summary>
	public void SetTeamImage(bool bBlueTeam, int curCount)
	{
		for(int i=0; i<m_teamDeadImage.Length; i++)
		{
			if(i < curCount)
			{
				if(bBlueTeam)
				{
					SetTeamImageBlue(i);
				}
				else
				{
					SetTeamImageRed(i);
				}
			}
			else
			{
				SetTeamImageGray(i);
			}
		}		
	}
	
	public void SetTeamPostion(int index, Vector2 position)
	{
	}	
	#endregion

	#region aim
	public void SetAimCenterPosition(Vector2 position)	
	{
	}
	
	/// <summary>
	/// Scaling is skipped while the crosshair is inactive, so a scale set during that time is not
	/// kept.
	/// </summary>
	public void SetAimScale(float xScale, float yScaleY)
	{
		if(m_aimCenterImage.gameObject.activeInHierarchy)
		{
			m_aimCenterImage.transform.localScale = new Vector3(xScale, yScaleY, 1.0f);
		}
		
	}

	/// <summary>
	/// The Protoss crosshair uses a separate frame and shows the center image only on an enemy
	/// target. Every other name hides that frame, recenters the image while keeping its z, and
	/// builds a sprite name from a suffix.
	/// </summary>
	public void SetAimCenter(string name, Hola_UIDataCenter.AimType type)
	{
		if(name == "ProtossZhunXin")
		{
			m_aimCenterFrame_Protoss.SetActive(true);
			
			if(type == Hola_UIDataCenter.AimType.AimType_Enemy)
			{
				m_aimCenterImage.gameObject.SetActive(true);
				CommonModule_TUIMisc.SetImage(m_aimCenterImage, "ProtossZhunXin-2");
			}
			else
			{
				m_aimCenterImage.gameObject.SetActive(false);
			}

		}
		else
		{
			m_aimCenterFrame_Protoss.SetActive(false);
			m_aimCenterImage.gameObject.SetActive(true);
			m_aimCenterImage.transform.localPosition = new Vector3(0.0f, 0.0f, m_aimCenterImage.transform.localPosition.z);
			bool isCN = false;
			if(name == "BAOYUJIPAO")
			{
				isCN = true;
			}
			
			// Suffix trace: a name other than BAOYUJIPAO starts at '-0'; an enemy aim type
			// overrides it to '-1' and a team aim type to '-2'. BAOYUJIPAO starts empty and also
			// inserts '-A'. So with an enemy type it becomes 'BAOYUJIPAO-A-1', and with any other
			// non-team type 'BAOYUJIPAO-A', while 'X' with that type becomes 'X-0'.
			string index = string.Empty;
			if(!isCN)
			{
				index = "-0";
			}
			if(type == Hola_UIDataCenter.AimType.AimType_Enemy)
			{
				index = "-1";
			}
			else if(type == Hola_UIDataCenter.AimType.AimType_Team)
			{
				index = "-2";
			}
			if(isCN)
			{
				CommonModule_TUIMisc.SetImage(m_aimCenterImage, name + "-A" + index);
			}
			else
			{
				CommonModule_TUIMisc.SetImage(m_aimCenterImage, name + index);
			}
		}
	}
	/// <summary>
	/// Runs only in Protoss mode with a visible image. The world point goes through Camera.main to
	/// screen pixels, then through m_rootCamera back to a world point in UI space. The image keeps
	/// its own z, so its draw depth does not change.
	/// </summary>
	public void SetAimTargetPos(Vector3 worldPosition)
	{
		if(m_aimCenterFrame_Protoss.activeInHierarchy && m_aimCenterImage.gameObject.activeInHierarchy)
		{
			Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPosition);
			Vector3 currectScreenToUICamPos = m_rootCamera.ScreenToWorldPoint(screenPos);
			m_aimCenterImage.transform.position = new Vector3(currectScreenToUICamPos.x, currectScreenToUICamPos.y, m_aimCenterImage.transform.position.z);
		}
	}
	#endregion
	
	#region achievement
	private void ShowAchivement(bool show)
	{
		for(int i=0; i<m_achievementText.Length; i++)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_achievementText[0].gameObject, false);
		}
	}
	
	/// <summary>
	/// Achievements queue in UISaveData. After adding, a count of 1 means nothing was playing, so
	/// the animation starts; a larger count means one is already on screen, and this entry waits
	/// for EndAchievementAnimation to reach it.
	/// </summary>
	public void SetAchievementText(Hola_UIDataCenter.AchievementData text)
	{
		UISaveData.Instance().AddAchievement(text);
		if(UISaveData.Instance().AchievementCount() <= 1)
		{
			AchievementAnimation();
		}
	}
	
	/// <summary>
	/// Displays the queue's front entry without removing it; yellow-type entries use an
	/// orange-yellow color and all others white. The end callback chains the next step.
	/// </summary>
	private void AchievementAnimation()
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_achievementText[0].gameObject, true);
		CommonModule_TUIMisc.SetLabel(m_achievementText[0].GetComponent<UILabel>(), UISaveData.Instance().GetFirstAchievement().name);
		if(UISaveData.Instance().GetFirstAchievement().type == Hola_UIDataCenter.TextType.TYPE_YELLOW)
		{
			m_achievementText[0].GetComponent<UILabel>().color = new Color(255 / 255.0f, 178 / 255.0f, 31 / 255.0f);
		}
		else
		{
			m_achievementText[0].GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
		}
		CommonModule_CommonAnimation texAnimation = m_achievementText[0].GetComponent<CommonModule_CommonAnimation>();
		if(texAnimation != null)
		{
			StartCoroutine(texAnimation.ScaleAndChangeAlphaTextAnimation(m_achievementText, 1.0f, 0.1f, 1.0f, 0.1f, 1.0f));
			texAnimation.AddTextEndAnimationEvent(EndAchievementAnimation);
		}			
	}
	
	/// <summary>
	/// Called when the scale-and-fade ends. With more entries waiting, it drops the shown front and
	/// restarts with the next one. With only the shown one left, it runs a final label fade, and
	/// EndShowAchievement then removes that entry.
	/// </summary>
	private void EndAchievementAnimation()
	{
		if(UISaveData.Instance().AchievementCount() > 1)
		{
			UISaveData.Instance().DeleteAchievement();
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_achievementText[0].gameObject, false);
			AchievementAnimation();
		}
		else{
			CommonModule_CommonAnimation texAnimation = m_achievementText[0].GetComponent<CommonModule_CommonAnimation>();
			if(texAnimation != null)
			{
				StartCoroutine(texAnimation.ChangeLabelAlphaAnimation(m_achievementText[0].GetComponent<UILabel>(), 1.0f, 1.0f, 1.0f, false));
				texAnimation.AddEndAnimationEvent(EndShowAchievement);
			}	
		}
	}
	
	/// <summary>
	/// Removes the last queue entry and hides the label, so the next SetAchievementText sees a
	/// count of 1 and starts afresh.
	/// </summary>
	private void EndShowAchievement()
	{
		UISaveData.Instance().DeleteAchievement();
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_achievementText[0].gameObject, false);
	}
	#endregion

	#region bullet
	/// <summary>
	/// Four ammo displays share one slot: text with icon, a fill slider, Protoss pips and arrow
	/// pips. Each bullet setter hides the other three before showing its own. Here a positive total
	/// shows counts padded to two digits: 7 of 30 gives '07/30', and 120 of 150 gives '120/150'. A
	/// total of zero or less hides the text and icon and clears the label.
	/// </summary>
	public void SetBulletCount(int current, int total)
	{
		if(m_bulletSlider.gameObject.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_bulletSlider.gameObject, false);
		}
		if(m_bulletCountProtoss[0].transform.parent.gameObject.activeInHierarchy)
		{
			m_bulletCountProtoss[0].transform.parent.gameObject.SetActive(false);
		}
		if(m_bulletCountArrow[0].transform.parent.gameObject.activeInHierarchy)
		{
			m_bulletCountArrow[0].transform.parent.gameObject.SetActive(false);
		}

		if(total > 0)
		{
			if(!m_bulletText.gameObject.activeInHierarchy)
			{
				CommonModule_TUIMisc.ShowGameObjectRecursively(m_bulletImage.gameObject, true);
				CommonModule_TUIMisc.ShowGameObjectRecursively(m_bulletText.gameObject, true);
			}

			CommonModule_TUIMisc.SetLabel(m_bulletText, string.Format("{0:D2}", current) + "/" + string.Format("{0:D2}", total));
		}
		else
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_bulletImage.gameObject, false);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_bulletText.gameObject, false);
			CommonModule_TUIMisc.SetLabel(m_bulletText, string.Empty);
		}		
	}
	/// <summary>
	/// Slider form; percent goes to the slider without clamping, unlike the health and energy
	/// setters.
	/// </summary>
	public void SetBulletSlider(float percent)
	{
		if(m_bulletText.gameObject.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_bulletImage.gameObject, false);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_bulletText.gameObject, false);
		}
		if(m_bulletCountProtoss[0].transform.parent.gameObject.activeInHierarchy)
		{
			m_bulletCountProtoss[0].transform.parent.gameObject.SetActive(false);
		}
		if(m_bulletCountArrow[0].transform.parent.gameObject.activeInHierarchy)
		{
			m_bulletCountArrow[0].transform.parent.gameObject.SetActive(false);
		}

		if(!m_bulletSlider.gameObject.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_bulletSlider.gameObject, true);
		}

		m_bulletSlider.value = percent;
	}

	/// <summary>
	/// Pip form: pip i is lit when i is below count. Example: capacity 5 with count 2 lights pips 0
	/// and 1 and darkens 2-4. Pips at or past capacity, or past the array's length, keep their
	/// previous state.
	/// </summary>
	public void SetBulletSlider_Protoss(int count, int capacity)
	{
		if (m_bulletText.gameObject.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_bulletImage.gameObject, false);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_bulletText.gameObject, false);
		}
		if(m_bulletSlider.gameObject.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_bulletSlider.gameObject, false);
		}
		if(!m_bulletCountProtoss[0].transform.parent.gameObject.activeInHierarchy)
		{
			m_bulletCountProtoss[0].transform.parent.gameObject.SetActive(true);
		}
		if(m_bulletCountArrow[0].transform.parent.gameObject.activeInHierarchy)
		{
			m_bulletCountArrow[0].transform.parent.gameObject.SetActive(false);
		}
		for(int i = 0; i < capacity; ++i)
		{
			if(m_bulletCountProtoss.Length > i)
			{
				m_bulletCountProtoss[i].SetActive(i < count);
			}
		}
	}

	/// <summary>
	/// Same pip logic as SetBulletSlider_Protoss, applied to the arrow set.
	/// </summary>
	public void SetBulletSlider_Arrow(int count, int capacity)
	{
		if (m_bulletText.gameObject.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_bulletImage.gameObject, false);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_bulletText.gameObject, false);
		}
		if(m_bulletSlider.gameObject.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_bulletSlider.gameObject, false);
		}
		if(m_bulletCountProtoss[0].transform.parent.gameObject.activeInHierarchy)
		{
			m_bulletCountProtoss[0].transform.parent.gameObject.SetActive(false);
		}
		if(!m_bulletCountArrow[0].transform.parent.gameObject.activeInHierarchy)
		{
			m_bulletCountArrow[0].transform.parent.gameObject.SetActive(true);
		}
		for(int i = 0; i < capacity; ++i)
		{
			if(m_bulletCountArrow.Length > i)
			{
				m_bulletCountArrow[i].SetActive(i < count);
			}
		}
	}
	#endregion

	#region Team Score
	/// <summary>
	/// The three top-center panels are exclusive: SetScore and SetScore2 use the standard one, the
	/// bomb and KOH setters the KOH one, and SetScore4_Train the training one. Here the slider
	/// shows the left side's share of all points, e.g. 30 to 10 gives 0.75. Whether leftDeltaScore
	/// is positive goes to ShowLeftRightArrow.
	/// </summary>
	public void SetScore(int leftScore, int rightScore, int leftDeltaScore)
	{
		if(!m_TopCenterInfo.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo, true);
		}

		if(m_TopCenterInfo_KOH.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo_KOH, false);
		}
		if(m_TopCenterInfo_Train.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo_Train, false);
		}

		CommonModule_TUIMisc.ShowGameObjectRecursively(m_scoreSliderCoin.gameObject, true);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_vsImage.gameObject, false);
		m_iLeftScore = leftScore;
		m_iRightScore = rightScore;
		
		CommonModule_TUIMisc.SetLabel(m_leftScoreText,leftScore+ "");
		CommonModule_TUIMisc.SetLabel(m_rightScoreText, "" + rightScore);
		m_scoreSlider.value = (float)leftScore / (leftScore + rightScore);
		if(leftDeltaScore > 0)
		{
			ShowLeftRightArrow(true);
		}
		else
		{
			ShowLeftRightArrow(false);
		}
	}

	/// <summary>
	/// Score variant without the ratio: it hides the slider and shows the VS image in its place.
	/// </summary>
	public void SetScore2(int leftScore, int rightScore)
	{
		if(!m_TopCenterInfo.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo, true);
		}

		if(m_TopCenterInfo_KOH.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo_KOH, false);
		}
		if(m_TopCenterInfo_Train.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo_Train, false);
		}


		CommonModule_TUIMisc.ShowGameObjectRecursively(m_scoreSlider.gameObject, false);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_vsImage.gameObject, true);

		CommonModule_TUIMisc.SetLabel(m_leftScoreText, leftScore + "");
		CommonModule_TUIMisc.SetLabel(m_rightScoreText, "" + rightScore);
	}

	/// <summary>
	/// Each side's bar is its score over totalScore, e.g. blue 40 of 100 gives 0.4; the labels show
	/// the raw scores.
	/// </summary>
	public void SetScore_Bomb(int blueScore, int redScore, int totalScore)
	{
		if(!m_TopCenterInfo_KOH.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo_KOH, true);
		}
		if(m_TopCenterInfo.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo, false);
		}
		if(m_TopCenterInfo_Train.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo_Train, false);
		}
		
		CommonModule_TUIMisc.SetLabel(m_blueScoreKOHText, blueScore.ToString());
		CommonModule_TUIMisc.SetLabel (m_redScoreKOHText, redScore.ToString());
		m_scoreBlueSliderKOH.value = (float)blueScore / (float)totalScore;
		m_scoreRedSliderKOH.value = (float)redScore / (float)totalScore;
	}
	/// <summary>
	/// Both icons get the bomb sprite. groupId 1 enables only the blue one, 2 only the red one, and
	/// any other value hides both.
	/// </summary>
	public void SetScore_BombState(int groupId)
	{
		m_blueGoldIconImage.spriteName = "zhadan_icon";
		m_redGoldIconImage.spriteName = "zhadan_icon";
		m_blueGoldIconImage.enabled = (groupId == 1);
		m_redGoldIconImage.enabled = (groupId == 2);
	}
	
	/// <summary>
	/// Bars work as in SetScore_Bomb. status picks which side's gold icon shows: zero hides both, a
	/// negative value shows blue, and a positive value shows red.
	/// </summary>
	public void SetScore_KOH( int status, int blueScore, int redScore, int totalScore)
	{
		if(!m_TopCenterInfo_KOH.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo_KOH, true);
		}
		if(m_TopCenterInfo.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo, false);
		}
		if(m_TopCenterInfo_Train.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo_Train, false);
		}
		
		CommonModule_TUIMisc.SetLabel(m_blueScoreKOHText, blueScore.ToString());
		CommonModule_TUIMisc.SetLabel (m_redScoreKOHText, redScore.ToString());
		m_scoreBlueSliderKOH.value = (float)blueScore / (float)totalScore;
		m_scoreRedSliderKOH.value = (float)redScore / (float)totalScore;
		
		if(status == 0)
		{
			m_blueGoldIconImage.enabled = false;
			m_redGoldIconImage.enabled = false;
		}
		else if(status < 0)
		{
			m_redGoldIconImage.enabled = false;
			m_blueGoldIconImage.enabled = true;
		}
		else if(status > 0)
		{
			m_redGoldIconImage.enabled = true;
			m_blueGoldIconImage.enabled = false;
		}
	}

	/// <summary>
	/// The level label gets an 'x' prefix, so level 3 reads 'x3'; score_percent goes to the slider
	/// as given.
	/// </summary>
	public void SetScore4_Train ( int score_level, int total_score, float score_percent )
	{
		if(m_TopCenterInfo.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo, false);
		}
		if(m_TopCenterInfo_KOH.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo_KOH, false);
		}
		if(!m_TopCenterInfo_Train.activeInHierarchy)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_TopCenterInfo_Train, true);
		}
		
		CommonModule_TUIMisc.SetLabel(m_trainScoreLevelText, "x" + score_level);
		CommonModule_TUIMisc.SetLabel (m_trainTotalScoreText, total_score.ToString());
		m_trainScoreSlider.value = score_percent;
	}

	public void ShowLeftRightArrow(bool show)
	{

	}		
	#endregion
	
	#region others
	/// <summary>
	/// Splits seconds into minutes and seconds, each padded to two digits: 125 gives '02:05', 59
	/// gives '00:59', and 6000 gives '100:00', since D2 only sets a minimum width.
	/// </summary>
	public void SetTime(int time)
	{
		int min = time / 60;
		int sec = time % 60;
		CommonModule_TUIMisc.SetLabel(m_timeText, string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", sec));
	}
	
	public void SetTimeColor(Color color)
	{
		m_timeText.color = color;
	}
	#endregion
	#endregion
	
	#region Normal Mode
	public void ShowInGameObject(bool show)
	{
	}		
	#endregion
	
	#region OutGame Mode
	public void ShowOutGameObject(bool show)
	{
	}
	#endregion
	
	#region Sniper Mode
	public void ShowSniperGameObject(bool show)
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_sniperGameObject, show);
	}
	#endregion

	#region ShieldUI
	public void ShowShieldGameObject(bool show)
	{	
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_shieldGameObject.gameObject, show);	
	}
	
	public void ShowSkillSlider(bool show)
	{
	}
	
	/// <summary>
	/// Hides the shield and sets every shield sprite to 'L' for blue, 'H' for red, or an empty name
	/// for any other type. It then starts the coroutine that shows the shield again.
	/// </summary>
	public void SetShield(Hola_UIDataCenter.ShieldType type)
	{
		ShowShieldGameObject(false);	
		string firstLetter = string.Empty;
		if(type == Hola_UIDataCenter.ShieldType.TYPE_BLUE)
		{
			firstLetter = "L";
		}
		else if(type == Hola_UIDataCenter.ShieldType.TYPE_RED)
		{
			firstLetter = "H";
		}
		
		for(int i=0; i<m_shieldImage.Length; i++)
		{
			CommonModule_TUIMisc.SetImage(m_shieldImage[i], firstLetter);
		}
		StartCoroutine(PlayShieldAnimation());	
	}
	
	/// <summary>
	/// Waits 0.1 seconds before showing the shield, then starts an alpha animation on each piece
	/// that has a CommonModule_CommonAnimation.
	/// </summary>
	IEnumerator PlayShieldAnimation()
	{
		yield return new WaitForSeconds(0.1f);
		
		ShowShieldGameObject(true);	
		for(int i=0; i<m_shieldImage.Length; i++)
		{
			CommonModule_CommonAnimation animation = m_shieldImage[i].GetComponent<CommonModule_CommonAnimation>();
			
			if(animation != null)
			{
				StartCoroutine(animation.ChangeAlphaAnimation(m_shieldImage[i], 0.5f, 1.0f, 0.01f, false));		
			}	
		}	
	}
	#endregion
	
	#region sniper
	/// <summary>
	/// type is not read here; only with_gather matters. With gathering, the gather UI replaces the
	/// old center sprite, and without it the reverse.
	/// </summary>
	public void SetSniperMask(Hola_UIDataCenter.SniperType type, bool with_gather = false)		
	{
		ShowSniperGameObject(true);

		
		if (with_gather)
		{
			sniper_old_center_.gameObject.SetActive(false);
			ShowSniperGatherUI(true);
		}
		else
		{
			sniper_old_center_.gameObject.SetActive(true);
			ShowSniperGatherUI(false);
		}
	}

	public void ShowSniperGatherUI(bool bShow)
	{
		sniper_gather_root_.gameObject.SetActive(bShow);
	}
	
	/// <summary>
	/// Rounds percent down to a fixed step before filling all gather sprites. FindLast returns the
	/// largest step not above percent: 0.5 gives 0.42, 0.82 gives 0.82, and 1.2 gives 1.0. A
	/// negative percent matches nothing, so FindLast returns float's default of 0. The list is
	/// rebuilt on every call.
	/// </summary>
	public void SetSniperGatherSlider(float percent)
	{
		List<float> liSegments = new List<float>();
		liSegments.Add(0.0f);
		liSegments.Add(0.13f);
		liSegments.Add(0.25f);
		liSegments.Add(0.42f);
		liSegments.Add(0.61f);
		liSegments.Add(0.82f);
		liSegments.Add(1.0f);

		float segment = liSegments.FindLast(delegate(float f){ return (f <= percent); });
		foreach(var sprite in sniper_gather_sprites_)
		{
			sprite.fillAmount = segment;
		}
	}
	#endregion

	/// <summary>
	/// Spawns a copy of the name prefab without parenting it and passes the text, position and
	/// color to SetData. It returns the copy's Halo_PlayerNameDataUI, or null when the copy has
	/// none.
	/// </summary>
	public Halo_PlayerNameDataUI SetPlayerNameData(string text, Vector3 position, Color color)
	{
		GameObject go = (GameObject) Instantiate(m_playerNameGameObject);
		if(go != null)
		{
			Halo_PlayerNameDataUI data = go.GetComponent<Halo_PlayerNameDataUI>();
			if(data != null)
			{
				data.SetData(text, position, color);
			}
			return data;
		}
		return null;
	}
	
	/// <summary>
	/// Spawns a floating damage label under dynMessageParentTransform, using the left-hand prefab
	/// when bLeft is set. Assigning transform.parent keeps world scale, so the local scale is reset
	/// to 1 afterwards to match the parent's space.
	/// </summary>
	public void SetDamageData(string text, Vector3 position, Halo_DamageDataUI.BloodType type, bool bLeft = false, bool isWorldPosition = true)
	{
		GameObject prefab = m_damageGameObject;
		if(bLeft)
		{
			prefab = m_damageLeftGameObject;	
		}
		GameObject go = (GameObject) GameObject.Instantiate(prefab);
		go.transform.parent = dynMessageParentTransform;
		go.transform.localScale = new Vector3(1f, 1f, 1f);
		if(go != null)
		{
			Halo_DamageDataUI data = go.GetComponent<Halo_DamageDataUI>();
			if(data != null)
			{
				data.SetData(text, position, type, isWorldPosition);	
			}
		}
	}

	/// <summary>
	/// Same spawn path as SetDamageData, with the loop-task prefab and blood type; position is
	/// always treated as a world position.
	/// </summary>
	public void SetDamageData_LoopTask(string text, Vector3 position)
	{
		GameObject prefab = m_damageLoopTaskGameObject;
		Halo_DamageDataUI.BloodType type = Halo_DamageDataUI.BloodType.TYPE_LOOPTASK;

		GameObject go = (GameObject) GameObject.Instantiate(prefab);
		go.transform.parent = dynMessageParentTransform;
		go.transform.localScale = new Vector3(1f, 1f, 1f);
		if(go != null)
		{
			Halo_DamageDataUI data = go.GetComponent<Halo_DamageDataUI>();
			if(data != null)
			{
				data.SetData(text, position, type, isWorldPosition: true);	
			}
		}
	}

	/// <summary>
	/// KOH score popups follow the same spawn path but end at double local scale on x and y.
	/// </summary>
	public void SetUIData_KOH(string text, Vector3 position)
	{
		GameObject prefab = m_addScoreKOHGameObject;
		Halo_DamageDataUI.BloodType type = Halo_DamageDataUI.BloodType.TYPE_ADDSCORE_KOH;
		
		GameObject go = (GameObject) GameObject.Instantiate(prefab);
		go.transform.parent = dynMessageParentTransform;
		go.transform.localScale = new Vector3(1f, 1f, 1f);

		if(go != null)
		{
			go.transform.localScale = new Vector3(2f,2f,1f);
			Halo_DamageDataUI data = go.GetComponent<Halo_DamageDataUI>();
			if(data != null)
			{
				data.SetData(text, position, type, isWorldPosition: true);	
			}
		}
	}
	
	/// <summary>
	/// Clamps to the 0-1 range before writing, e.g. 1.3 becomes 1 and -0.2 becomes 0.
	/// </summary>
	public void SetHPSlider(float value)
	{
		if(value > 1.0f)
		{
			value = 1.0f;
		}
		else if(value < 0.0f)
		{
			value = 0.0f;
		}
		m_hpSlider.value = value;
	}
	
	public void ShowEnergySlider(bool show)
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_energySlider.gameObject, show);	
	}
	
	/// <summary>
	/// Same 0-1 clamp as SetHPSlider.
	/// </summary>
	public void SetEnergySlider(float value)
	{
		if(value > 1.0f)
		{
			value = 1.0f;
		}
		else if(value < 0.0f)
		{
			value = 0.0f;
		}
		m_energySlider.value = value;
	}
	
	/// <summary>
	/// The blue team gets the XUECAO-2 and XUECAO-1 bar sprites and the DUN icon; every other team
	/// type gets XUECAO-4, XUECAO-3 and DUN-2.
	/// </summary>
	public void SetShieldSliderType(Hola_UIDataCenter.TeamType type)
	{
		if(type == Hola_UIDataCenter.TeamType.TEAM_BLUETYPE)
		{
			CommonModule_TUIMisc.SetImage(m_shieldFGImage, "XUECAO-2");
			CommonModule_TUIMisc.SetImage(m_shieldBGImage, "XUECAO-1");
			CommonModule_TUIMisc.SetImage(m_shieldLeftImage, "DUN");
		}
		else
		{
			CommonModule_TUIMisc.SetImage(m_shieldFGImage, "XUECAO-4");
			CommonModule_TUIMisc.SetImage(m_shieldBGImage, "XUECAO-3");
			CommonModule_TUIMisc.SetImage(m_shieldLeftImage, "DUN-2");
		}
	}

	/// <summary>
	/// Same 0-1 clamp as SetHPSlider.
	/// </summary>
	public void SetShieldSlider(float value)
	{
		if(value > 1.0f)
		{
			value = 1.0f;
		}
		else if(value < 0.0f)
		{
			value = 0.0f;
		}
		m_shieldSlider.value = value;
	}
	
	public void ShowLoadButton(bool show)
	{
	}
	
	public void ShowJumpButton(bool show)
	{
		m_jumpButton.gameObject.SetActive(show);	
	}		
	
	/// <summary>
	/// Skill stop arrays are indexed from 0, unlike the skill button methods below, which subtract
	/// 1 from index.
	/// </summary>
	public void ShowSkillStopGroup(bool bShow)
	{
		mSkillStopGroupRoot.SetActive(bShow);
	}
	
	public void ShowSkillStopButton(int index, bool show)
	{
		m_skillStopButtons[index].gameObject.SetActive(show);
	}	

	public void SetSkillStopButton(int index, string image)
	{
		m_SkillStopIcons[index].spriteName = image;
	}
	
	public void ShowSkillGroup(bool bShow)
	{
		mSkillGroupRoot.SetActive(bShow);
	}
	
	/// <summary>
	/// Skill indices start at 1: index 1 addresses element 0, and 0 is out of range.
	/// </summary>
	public void ShowSkillButton(int index, bool show)
	{
		m_skillButtons[index - 1].gameObject.SetActive(show);
	}	

	public void ShowSkillCD(int index, bool show)
	{
		m_SkillCDs[index - 1].gameObject.SetActive(show);
	}	
	
	/// <summary>
	/// Cooldown state lives in the button's isEnabled flag: SetSkillCD clears it, and UpdateSkillCD
	/// sets it again when the cooldown ends.
	/// </summary>
	public bool CheckInSkillCD(int index)
	{
		return !m_skillButtons[index - 1].isEnabled; 
	}
	
	/// <summary>
	/// Assigning an icon also shows the button and hides any cooldown overlay, but leaves isEnabled
	/// unchanged.
	/// </summary>
	public void SetSkillButton(int index, string image)
	{
		m_SkillIcons[index - 1].spriteName = image;
		ShowSkillButton(index, true);
		ShowSkillCD(index, false);
	}
	
	/// <summary>
	/// Sets the overlay to full fill with the 'Disable' sprite and disables the button.
	/// </summary>
	public void SetSkillCD(int index)
	{
		m_SkillCDs[index - 1].spriteName = "Disable";
		m_SkillCDs[index - 1].fillAmount = 1.0f ;
		m_skillButtons[index - 1].isEnabled = false;
	}
	
	/// <summary>
	/// factor is cooldown progress from 0 to 1, and the overlay fill shows what remains: 0.25 fills
	/// 0.75. At 1 or above the fill is 0, the overlay hides and the button is enabled again. A
	/// negative factor gives a fill above 1.
	/// </summary>
	public void UpdateSkillCD(int index, float factor)
	{
		if(factor >= 1.0f)
		{
			factor = 1.0f;
		}

		factor = 1.0f - factor;
		if(factor <= 0.0f)
		{
			ShowSkillCD(index, false);
			m_skillButtons[index - 1].isEnabled = true;
		}

		m_SkillCDs[index - 1].fillAmount = factor;
	}
	
	/// <summary>
	/// Uses the same 1-based index as the skill buttons.
	/// </summary>
	public void PlaySkillCircleAnimation(int index)
	{
		m_skillCircles[index - 1].PlayCircleAnimation();
	}
	
	/// <summary>
	/// Shows the overlay, disables the button and starts at full fill; callers then feed progress
	/// through UpdateSkillCD.
	/// </summary>
	public void BeginSkillCD(int index)
	{
		ShowSkillCD(index, true);
		SetSkillCD(index);
		UpdateSkillCD(index, 0.0f);
	}
	
	public void ShowJoystick()
	{
	}
	public void HideJoystick()
	{
	}

	/// <summary>
	/// Shows and plays the banner and restarts the one-second countdown that Update runs.
	/// </summary>
	public void ShowKOH()
	{
		koh.gameObject.SetActive(true);
		koh.Play();
		kohTimer = 1f;
		showKoH = true;
	}

	/// <summary>
	/// Hides the banner and stops Update's countdown.
	/// </summary>
	public void HideKOH()
	{
		koh.gameObject.SetActive(false);
		kohTimer= 1f;
		showKoH = false;
	}
}
