using UnityEngine;
using System.Collections.Generic;
using BrariVex;
using TNetSdk;

/// <summary>
/// Logic of the battle HUD (Hola_GameUI on the same "GameUI" object): feeds the master player's
/// input controller from the joystick and fire button, refreshes HP, ammo, time, score and skill
/// cooldowns each frame, opens the revive panel on death, and leaves for the end screen when
/// GameSetup reports the battle's end.
/// </summary>
public partial class Hola_GameUI_ForUser : MonoBehaviour, NetworkEventCallBackInterface, IPlayerInterface
{
	const float REVIVE_COUNTDOWN = 5.0f;		// seconds before the free respawn
	const int REVIVE_COST_CRYSTAL = 1;			// paid revive on the spot
	const float END_SCENE_DELAY = 3.0f;			// result text shown before the end screen
	const string DEATH_MSG_SEPARATOR = "[De!ath#Msg%]";

	static readonly Skill.enSkillSlot[] SkillSlots = { Skill.enSkillSlot.Common_First, Skill.enSkillSlot.Common_Second, Skill.enSkillSlot.Individual };

	private Hola_GameUI m_gameUI;
	private GameData m_GameData;
	private InputController m_InputController;
	private Player m_CallbackPlayer;
	private GameSetup m_CallbackSetup;
	private Bomb m_Bomb;
	private TrainEnemyTriggerScript m_TrainTrigger;

	private bool m_bMoveDown;
	private Vector2 m_MovePosition = Vector2.zero;
	private bool m_bFireDown;
	private bool m_bHudBlocked;
	private bool m_bPaused;
	private bool m_bDead;
	private bool m_bNetworkRegistered;
	private bool m_bBattleEnd;
	private float m_fEndSceneTime = -1f;
	private float[] m_SkillCDStart = { -1f, -1f, -1f };

	void Awake()
	{
		m_GameData = GameApp.GetInstance().GetGameData();
		// The view on the same object calls back through its m_gameForUser.
		Hola_GameUI[] views = GetComponents<Hola_GameUI>();
		if (views.Length > 0)
		{
			m_gameUI = views[0];
			m_gameUI.m_gameForUser = this;
		}
	}

	void OnDestroy()
	{
		if (m_bNetworkRegistered && TNetManager.Instance().Connection != null)
		{
			TNetManager.Instance().Connection.RemoveEventListener(TNetEventRoom.OBJECT_MESSAGE, OnNetworkMessage);
		}
	}

	/// <summary>
	/// Called by GameScene.Init before the master player exists.
	/// </summary>
	public void Init()
	{
		m_bBattleEnd = false;
		m_bDead = false;
		m_bHudBlocked = false;
		m_bPaused = false;
		m_CallbackPlayer = null;
		m_CallbackSetup = null;
		// The tutorial map's guide drives this HUD.
		LearnTriggerScript learn = FindObjectOfType<LearnTriggerScript>();
		if (learn != null)
		{
			learn.SetGameUI(m_gameUI);
		}
		if (TNetManager.Instance().Connection != null && !m_bNetworkRegistered)
		{
			TNetManager.Instance().Connection.AddEventListener(TNetEventRoom.OBJECT_MESSAGE, OnNetworkMessage);
			m_bNetworkRegistered = true;
		}
	}

	/// <summary>
	/// The controller the HUD feeds; the master player's own one once it has one.
	/// </summary>
	public InputController CurInputController
	{
		get
		{
			if (m_InputController == null)
			{
				TPSInputController tpsIC = new TPSInputController();
				tpsIC.Init();
				m_InputController = tpsIC;
			}
			return m_InputController;
		}
	}

	private Player GetPlayer()
	{
		GameScene scene = GameApp.GetInstance().GetGameScene();
		return scene != null ? scene.GetPlayer() : null;
	}

	void Update()
	{
		if (m_fEndSceneTime > 0f && Time.time >= m_fEndSceneTime)
		{
			m_fEndSceneTime = -1f;
			LeaveBattle(SceneName.EndUI);
		}
		Player player = GetPlayer();
		if (player == null || m_gameUI == null)
		{
			return;
		}
		if (m_CallbackPlayer != player)
		{
			m_CallbackPlayer = player;
			player.SetPlayerKilledCallBack(this);
			OnPlayerChangeEquip();
		}
		if (GameSetup.Instance != null && m_CallbackSetup != GameSetup.Instance)
		{
			m_CallbackSetup = GameSetup.Instance;
			m_CallbackSetup.SetNetworkEventCallBack(this);
		}
		if (player.InputController != null)
		{
			m_InputController = player.InputController;
		}

		UpdateInput(player);
		UpdateHud(player);
		UpdateSkillCD(player);
		UpdateTrain();
	}

	#region input
	private bool InputAllowed()
	{
		return !m_bHudBlocked && !m_bPaused && !m_bDead && !m_bBattleEnd;
	}

	private void UpdateInput(Player player)
	{
		// While a steered skill object (robot, aircraft) holds the controller, the player has none: the HUD feeds that one.
		InputController ic = player.InputController != null ? player.InputController : m_InputController;
		if (ic == null)
		{
			return;
		}
		ic.SetJoystickDirection(InputAllowed() && m_bMoveDown ? m_MovePosition : Vector2.zero);
		ic.IsFire = InputAllowed() && m_bFireDown;
	}

	public void OnDownMoveButton()
	{
		m_bMoveDown = true;
	}

	public void OnUpMoveButton()
	{
		m_bMoveDown = false;
		m_MovePosition = Vector2.zero;
	}

	public void OnDragMoveButton(Vector2 position)
	{
		m_MovePosition = position;
	}

	public void OnDownFireButton()
	{
		m_bFireDown = true;
	}

	public void OnUpFireButton()
	{
		m_bFireDown = false;
	}

	/// <summary>
	/// Adds the drag, scaled by the sensitivity, to the camera's pending rotation.
	/// </summary>
	public void SetCameraRotation(Vector2 delta, float factor)
	{
		GameScene scene = GameApp.GetInstance().GetGameScene();
		TPSSimpleCameraScript cam = scene != null ? scene.GetCamera() as TPSSimpleCameraScript : null;
		if (cam != null && InputAllowed())
		{
			cam.CameraRotation += delta * factor;
		}
	}

	public void BlockHudUI()
	{
		m_bHudBlocked = true;
		m_gameUI.m_hudPopPanel.m_Block.SetActive(true);
	}

	public void UnBlockHudUI()
	{
		m_bHudBlocked = false;
		m_gameUI.m_hudPopPanel.m_Block.SetActive(false);
	}
	#endregion

	#region weapons
	/// <summary>
	/// Gives the HUD the player's weapons and the index of the one in hand.
	/// </summary>
	public void SetGunData()
	{
		Player player = GetPlayer();
		if (player == null)
		{
			return;
		}
		List<Hola_UIDataCenter.GunData> list = new List<Hola_UIDataCenter.GunData>();
		List<Weapon> weapons = player.GetWeapons();
		int current = 0;
		for (int i = 0; i < weapons.Count; i++)
		{
			Hola_UIDataCenter.GunData data = new Hola_UIDataCenter.GunData();
			data.iconName = weapons[i].GetWeaponInfo().m_IconName;
			list.Add(data);
			if (weapons[i] == player.GetWeapon())
			{
				current = i;
			}
		}
		m_gameUI.m_hudPopPanel.SetGunData(list);
		m_gameUI.m_hudPopPanel.m_iCurrentIndex = current;
		if (list.Count > 0)
		{
			m_gameUI.m_hudPopPanel.SetCurWeaponIcon(list[current].iconName);
		}
	}

	/// <summary>
	/// Switches to the weapon after the one at index; false when switching is not possible now.
	/// </summary>
	public bool OnClickWeaponButton(int index)
	{
		Player player = GetPlayer();
		if (player == null || m_bDead || !InputAllowed() || !player.EnableChangeWeapon())
		{
			return false;
		}
		List<Weapon> weapons = player.GetWeapons();
		if (weapons.Count < 2)
		{
			return false;
		}
		int next = (index + 1) % weapons.Count;
		player.ChangeWeapon(weapons[next].GetWeaponCategory());
		return player.GetWeapon() == weapons[next];
	}

	public void OnUpdateAfterClickWeaponButton(int index)
	{
		UISaveData.Instance().CurrentGunIndex = index;
		Player player = GetPlayer();
		if (player != null)
		{
			UpdateAmmo(player.GetWeapon());
		}
	}

	/// <summary>
	/// The weapon in hand was changed from outside the HUD (a training pickup).
	/// </summary>
	public void OnChangeWeapon()
	{
		SetGunData();
		OnUpdateAfterClickWeaponButton(m_gameUI.m_hudPopPanel.m_iCurrentIndex);
	}

	public void OnClickWeaponReloadButton()
	{
		Player player = GetPlayer();
		if (player == null || !InputAllowed() || !player.EnableReloadAmmo())
		{
			return;
		}
		Weapon weapon = player.GetWeapon();
		if (player.GetState() != player.RELOAD_STATE && weapon.GetAmmoCurrentAmount() < weapon.GetAmmoCapacity() && weapon.GetAmmoTotal() > 0)
		{
			player.SetState(player.RELOAD_STATE);
		}
	}

	public void OnClickLoadButton()
	{
		OnClickWeaponReloadButton();
	}

	public void OnReload()
	{
		m_gameUI.ShowWeaponReloadButton(false);
	}

	private void UpdateAmmo(Weapon weapon)
	{
		if (weapon == null)
		{
			return;
		}
		m_gameUI.m_hudPopPanel.SetBulletCount(weapon.GetAmmoCurrentAmount(), weapon.GetAmmoTotal());
	}
	#endregion

	#region skills
	private int GetSkillIndex(Player player, Skill.enSkillType type)
	{
		for (int i = 0; i < SkillSlots.Length; i++)
		{
			Skill skill = player.GetSkillSlot(SkillSlots[i]);
			if (skill != null && skill.SkillType == type)
			{
				return i + 1;
			}
		}
		return -1;
	}

	private void SetSkillButtons(Player player)
	{
		Halo_HudPopPanel hud = m_gameUI.m_hudPopPanel;
		for (int i = 0; i < SkillSlots.Length; i++)
		{
			Skill skill = player.GetSkillSlot(SkillSlots[i]);
			Skill.SkillInfo info = skill != null ? ConfigManager.Instance().GetDataConfig().GetSkillInfo(skill.SkillType, skill.SkillLevel, true) : null;
			if (info != null)
			{
				hud.SetSkillButton(i + 1, info.m_IconName);
			}
			else
			{
				hud.ShowSkillButton(i + 1, false);
			}
			m_SkillCDStart[i] = -1f;
		}
		hud.ShowSkillStopGroup(false);
		hud.ShowJumpButton(player.GetSkill(Skill.enSkillType.Skill_Roll) != null);
	}

	private void BeginSkillCD(int index)
	{
		m_SkillCDStart[index - 1] = Time.time;
		m_gameUI.m_hudPopPanel.BeginSkillCD(index);
	}

	private void UpdateSkillCD(Player player)
	{
		for (int i = 0; i < SkillSlots.Length; i++)
		{
			if (m_SkillCDStart[i] < 0f)
			{
				continue;
			}
			float interval = player.GetSkillCDInterval(SkillSlots[i]);
			float factor = interval > 0f ? (Time.time - m_SkillCDStart[i]) / interval : 1f;
			m_gameUI.m_hudPopPanel.UpdateSkillCD(i + 1, factor);
			if (factor >= 1f)
			{
				m_SkillCDStart[i] = -1f;
			}
		}
	}

	public void OnClickSkillButton(Skill.enSkillSlot slot)
	{
		Player player = GetPlayer();
		int index = (int)slot;
		if (player == null || !InputAllowed() || m_gameUI.m_hudPopPanel.CheckInSkillCD(index))
		{
			return;
		}
		if (player.UseSkillSlot(slot))
		{
			m_gameUI.m_hudPopPanel.PlaySkillCircleAnimation(index);
			BeginSkillCD(index);
			Skill skill = player.GetSkillSlot(slot);
			Skill.SkillInfo info = ConfigManager.Instance().GetDataConfig().GetSkillInfo(skill.SkillType, skill.SkillLevel, true);
			if (info != null && info.mbManualStop && info.mManualStopIconList != null)
			{
				// The stop buttons let the player end the skill's placed items one by one.
				m_gameUI.m_hudPopPanel.ShowSkillStopGroup(true);
				for (int i = 1; i < m_gameUI.m_hudPopPanel.m_skillStopButtons.Length; i++)
				{
					bool show = i <= info.mManualStopIconList.Count;
					m_gameUI.m_hudPopPanel.ShowSkillStopButton(i, show);
					if (show)
					{
						m_gameUI.m_hudPopPanel.SetSkillStopButton(i, info.mManualStopIconList[i - 1]);
					}
				}
			}
		}
	}

	public void OnClickSkillStopButton(Skill.ItemSkillSlot slot)
	{
		Player player = GetPlayer();
		if (player == null)
		{
			return;
		}
		foreach (Skill skill in player.GetAllSkills())
		{
			if (skill.Started)
			{
				skill.HandleItemSkill(slot);
			}
		}
		m_gameUI.m_hudPopPanel.ShowSkillStopButton((int)slot, false);
	}

	public void OnAutoTriggerSkillCD(Skill.enSkillType type)
	{
		Player player = GetPlayer();
		int index = player != null ? GetSkillIndex(player, type) : -1;
		if (index > 0)
		{
			BeginSkillCD(index);
		}
	}

	public void OnAutoStopSkillCD(Skill.enSkillType type)
	{
		Player player = GetPlayer();
		int index = player != null ? GetSkillIndex(player, type) : -1;
		if (index > 0)
		{
			m_SkillCDStart[index - 1] = -1f;
			m_gameUI.m_hudPopPanel.UpdateSkillCD(index, 1.0f);
		}
	}

	public void OnClickJumpButton()
	{
		Player player = GetPlayer();
		if (player != null && InputAllowed() && player.SkillStart(Skill.enSkillType.Skill_Roll))
		{
			m_gameUI.m_hudPopPanel.m_jumpCircle.PlayCircleAnimation();
		}
	}

	/// <summary>
	/// After an equip set change the HUD shows the new weapons and skills.
	/// </summary>
	public void OnPlayerChangeEquip()
	{
		Player player = GetPlayer();
		if (player == null)
		{
			return;
		}
		SetGunData();
		SetSkillButtons(player);
		m_gameUI.m_hudPopPanel.SetShieldSliderType(player.m_iNGroupID == 2 ? Hola_UIDataCenter.TeamType.TEAM_REDTYPE : Hola_UIDataCenter.TeamType.TEAM_BLUETYPE);
	}
	#endregion

	#region hud refresh
	private void UpdateHud(Player player)
	{
		Halo_HudPopPanel hud = m_gameUI.m_hudPopPanel;
		hud.SetHPSlider(player.GetMaxHp() > 0f ? player.GetHp() / player.GetMaxHp() : 0f);
		hud.SetShieldSlider(player.GetMaxShield() > 0f ? player.GetShield() / player.GetMaxShield() : 0f);
		Weapon weapon = player.GetWeapon();
		UpdateAmmo(weapon);
		if (weapon != null)
		{
			m_gameUI.ShowWeaponReloadButton(!m_bDead && player.GetState() != player.RELOAD_STATE
				&& weapon.GetAmmoCurrentAmount() < weapon.GetAmmoCapacity() && weapon.GetAmmoTotal() > 0);
		}

		GameSetup setup = GameSetup.Instance;
		if (setup == null)
		{
			return;
		}
		float battleTime = setup.GetBattleTime();
		int left = battleTime < 0f ? 0 : Mathf.CeilToInt(setup.m_fCountDownTime - battleTime);
		hud.SetTime(Mathf.Max(0, left));
		hud.SetTimeColor(left <= 30 ? Color.red : Color.white);

		bool blue = player.m_iNGroupID != 2;
		GamePlayMode mode = m_GameData.CurPlayMode;
		if (mode == GamePlayMode.DeathMatch_Team_BOMB)
		{
			hud.SetScore_Bomb(setup.BlueTeamBombScore, setup.RedTeamBombScore, 3);
			// the carrier's team icon (the map's bomb, looked up once)
			if (m_Bomb == null)
			{
				m_Bomb = Object.FindObjectOfType<Bomb>();
			}
			hud.SetScore_BombState(m_Bomb != null && m_Bomb.Owner != null ? m_Bomb.Owner.m_iNGroupID : 0);
		}
		else if (mode == GamePlayMode.DeathMatch_Team_KOH)
		{
			// the hill's holder (R_KOHInfo's state: -1 blue, 1 red, 0 nobody or both) lights its team's icon
			TNetRoom room = TNetManager.Instance().Connection != null ? TNetManager.Instance().Connection.CurRoom : null;
			SFSObject koh = room != null && room.ContainsVariable(TNetRoomVarType.R_KOHInfo) ? room.GetVariable(TNetRoomVarType.R_KOHInfo) : null;
			hud.SetScore_KOH(koh != null ? koh.GetInt("state") : 0, setup.BlueTeamGold, setup.RedTeamGold, KOHMode.VICTORY_SCORE);
		}
		else if (mode == GamePlayMode.DeathMatch_Team_ShaLu || mode == GamePlayMode.DeathMatch_Team_DouNiu)
		{
			hud.SetScore2(blue ? setup.BlueTeamHeadCount : setup.RedTeamHeadCount, blue ? setup.RedTeamHeadCount : setup.BlueTeamHeadCount);
		}
		else if (mode != GamePlayMode.Local)
		{
			hud.SetScore2(blue ? setup.BlueTeamGold : setup.RedTeamGold, blue ? setup.RedTeamGold : setup.BlueTeamGold);
		}
	}
	#endregion

	#region death and revive
	/// <summary>
	/// The master player died: input stops and the revive panel counts down to the respawn.
	/// </summary>
	public void OnKilled(int killerUserId, WeaponHitInfo weaponHitInfo, string killerName, int killerLevel, float killer_KD, string country, int bp)
	{
		m_bDead = true;
		m_bFireDown = false;
		m_gameUI.m_hudPopPanel.HideJoystick();

		Hola_UIDataCenter.ReviveData data = new Hola_UIDataCenter.ReviveData();
		data.countDownTime = (int)REVIVE_COUNTDOWN;
		data.costCrystal = REVIVE_COST_CRYSTAL;
		data.totalCrystal = m_GameData.Crystal;
		data.killerName = killerName;
		data.killerLevel = killerLevel;
		data.kdValue = killer_KD;
		data.country = country;
		data.bp = bp;
		DataConfig config = ConfigManager.Instance().GetDataConfig();
		WeaponInfo weaponInfo = weaponHitInfo != null && weaponHitInfo.weaponCategory != WeaponCategory.NoWeapon
			? config.GetWeaponInfo(weaponHitInfo.weaponCategory, weaponHitInfo.weaponLevel) : null;
		if (weaponInfo != null)
		{
			data.isGunImage = true;
			data.gunName = weaponInfo.m_IconName;
			data.gunLevel = weaponHitInfo.weaponLevel;
		}
		else
		{
			Skill.SkillInfo skillInfo = weaponHitInfo != null ? config.GetSkillInfo(weaponHitInfo.skillType, weaponHitInfo.skillLevel, true) : null;
			data.isSkillImage = true;
			data.gunName = skillInfo != null ? skillInfo.m_IconName : string.Empty;
			data.gunLevel = -1;
		}
		data.equipSelectImages = new Dictionary<EquipSetSlot, string>();
		foreach (EquipSetSlot slot in System.Enum.GetValues(typeof(EquipSetSlot)))
		{
			data.equipSelectImages[slot] = GetEquipSetIcon(config, slot);
		}
		data.curSelectedEquip = m_GameData.CurrentEquipSlot;
		m_gameUI.m_revivePopPanel.SetReviveData(data);
	}

	/// <summary>
	/// The equip set's icon for the revive panel: the avatar's for Normal, the profession's
	/// otherwise, "empty" for a set with nothing equipped.
	/// </summary>
	private string GetEquipSetIcon(DataConfig config, EquipSetSlot slot)
	{
		EquipSet set = m_GameData.GetEquipSet(slot);
		if (slot == EquipSetSlot.Normal)
		{
			Avatar.AvatarInfo info = config.GetAvatarInfo(set.Avatar.eType, set.Avatar.eLevel);
			return info != null && !string.IsNullOrEmpty(info.m_IconName) ? info.m_IconName : "empty";
		}
		Profession.ProfessionInfo prof = set.isEquipped ? config.GetProfessionInfo(set.Profession.eType) : null;
		return prof != null && !string.IsNullOrEmpty(prof.IconImage) ? prof.IconImage : "empty";
	}

	/// <summary>
	/// The revive countdown ended: the chosen equip set applies and the player respawns at a
	/// spawn point.
	/// </summary>
	public void FinishReviveCountDown()
	{
		Player player = GetPlayer();
		if (!m_bDead || player == null)
		{
			return;
		}
		m_gameUI.SelectEquipSet();
		Revive(player, false);
	}

	/// <summary>
	/// Pays the crystal cost and revives on the spot.
	/// </summary>
	public Hola_UIDataCenter.MoneyState OnClickIconButton(int costMoney)
	{
		Player player = GetPlayer();
		if (!m_bDead || player == null)
		{
			return Hola_UIDataCenter.MoneyState.STATE_NONE;
		}
		if (!m_GameData.ReduceCrystal(costMoney))
		{
			return Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL;
		}
		GameApp.GetInstance().Save();
		m_gameUI.m_revivePopPanel.Close();
		Revive(player, true);
		return Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
	}

	private void Revive(Player player, bool bCurrentPos)
	{
		m_bDead = false;
		player.Revival(bCurrentPos);
		m_gameUI.m_hudPopPanel.ShowJoystick();
	}
	#endregion

	#region pause, quit and sound
	public void OnClickPauseButton()
	{
		m_bPaused = true;
		m_bFireDown = false;
		if (m_GameData.CurPlayMode == GamePlayMode.None)
		{
			Time.timeScale = 0;
		}
	}

	public void OnClickResumeButton()
	{
		m_bPaused = false;
		Time.timeScale = 1;
	}

	public Hola_UIDataCenter.EndInfo GetTaskInfo()
	{
		return Hola_EndUI_ForUser.GetTaskInfo(m_GameData);
	}

	/// <summary>
	/// Asks to confirm leaving the battle; the yes button quits. The view closes the pause panel,
	/// so the battle goes on if the answer is no.
	/// </summary>
	public void OnClickQuitButton()
	{
		m_bPaused = false;
		GameCommonPopPanel pop = m_gameUI.m_commonPopPanel;
		pop.Open();
		CommonModule_TUIMisc.SetLabel(pop.m_titleText, "QUIT");
		CommonModule_TUIMisc.SetLabel(pop.m_descText, "Leave the battle? You will get no battle result.");
	}

	public void OnClickYesButton()
	{
		m_GameData.m_bEscapeBattle = true;
		Time.timeScale = 1;
		if (GameSetup.Instance != null)
		{
			GameSetup.Instance.UnsubscribeDelegates();
			GameSetup.Instance.DisConnect();
		}
		GameApp.GetInstance().Save();
		LeaveBattle("MapUI_NGUI");
	}

	public void OnClickSoundButton()
	{
		// The view flips the saved flag after this call.
		AudioListener.volume = UISaveData.Instance().IsSoundOn ? 0f : 1f;
	}

	public void OnClickMusicButton()
	{
		GameObject music = GameObject.Find("BackgroundMusic");
		if (music != null && music.GetComponent<AudioSource>() != null)
		{
			music.GetComponent<AudioSource>().mute = UISaveData.Instance().IsMusicOn;
		}
	}

	public void OnClickViewButton()
	{
		m_bPaused = false;
	}
	#endregion

	#region training
	public void TrainEnemySelectEasy()
	{
		StartTrain(TrainEnemyTriggerScript.enTrainEnemyTriggerDifficultyLevel.Easy);
	}

	public void TrainEnemySelectNormal()
	{
		StartTrain(TrainEnemyTriggerScript.enTrainEnemyTriggerDifficultyLevel.Normal);
	}

	public void TrainEnemySelectHard()
	{
		StartTrain(TrainEnemyTriggerScript.enTrainEnemyTriggerDifficultyLevel.Hard);
	}

	private void StartTrain(TrainEnemyTriggerScript.enTrainEnemyTriggerDifficultyLevel level)
	{
		m_TrainTrigger = FindObjectOfType<TrainEnemyTriggerScript>();
		if (m_TrainTrigger != null)
		{
			m_TrainTrigger.DifficultyLevel = level;
			m_TrainTrigger.SetGameUI(m_gameUI);
			m_TrainTrigger.Init(TrainStages(level));
			m_gameUI.StartCountDown();
		}
	}

	/// <summary>
	/// The 4-3-2-1 count ended: a selected training round starts.
	/// </summary>
	public void FinishCountDown()
	{
		if (m_TrainTrigger != null)
		{
			m_TrainTrigger.Trigger();
		}
	}
	#endregion

	#region network
	private void OnNetworkMessage(TNetEventData evt)
	{
		SFSObject message = evt.data["message"] as SFSObject;
		if (message == null || !message.ContainsKey("Game"))
		{
			return;
		}
		ISFSArray data = message.GetSFSArray("Game");
		if (data.GetInt(0) == (int)NetWorkMessageInfo.E_NetCMD.CMD_StruckInformation)
		{
			string[] names = data.GetUtfString(1).Split(new string[] { DEATH_MSG_SEPARATOR }, System.StringSplitOptions.None);
			m_gameUI.AddDynMessage(names.Length > 1 ? names[0] + " killed " + names[1] : names[0]);
		}
	}

	public void ConnectFailed() {}
	public void LoginFailed() {}
	public void LoginTimeout() {}
	public void JoinRoomError() {}
	public void StartGame(int id) {}

	/// <summary>
	/// GameSetup reports the end: winners and the best killer are marked in the statistics, a
	/// win is counted and saved, the result shows, and the end screen follows.
	/// </summary>
	public void BattleEnd(bool bMyselfWin, bool bTimeUp)
	{
		if (m_bBattleEnd || m_GameData.FinishBattle)
		{
			return;
		}
		m_bBattleEnd = true;
		m_bFireDown = false;
		m_bMoveDown = false;

		Player player = GetPlayer();
		int myGroup = player != null ? player.m_iNGroupID : 0;
		NetworkGameData.NetworkPlayerStatistics best = null;
		foreach (NetworkGameData.NetworkPlayerStatistics st in m_GameData.m_NetworkGameData.m_PlayersStatistics.Values)
		{
			st.m_bIsWinner = (st.m_iNGroup == myGroup) == bMyselfWin;
			st.m_bIsBestKiller = false;
			if (st.m_strDeviceId == m_GameData.DeviceID && !m_GameData.PrivateRoom)
			{
				GameClient.Instance().UpdateBattlePoint(m_GameData.DeviceID, st.bp);		// the battle's BP change
			}
			if (best == null || st.m_iKillCount > best.m_iKillCount)
			{
				best = st;
			}
		}
		if (best != null && best.m_iKillCount > 0)
		{
			best.m_bIsBestKiller = true;
		}
		if (bMyselfWin)
		{
			m_GameData.TotalWinBattleCount.Set(m_GameData.TotalWinBattleCount.Get() + 1);
		}
		if (m_GameData.m_CurDailyTask != null)
		{
			m_GameData.m_CurDailyTask.HandleTaskMessage(DailyTask.enDailyTaskMessageType.DailyTaskMessage_CompleteOneMode);
		}
		Guild.Task task = m_GameData.CurGuildTask;
		if (task != null)
		{
			// A battle of a guild challenge (entered from its Go): one of the player's battles, and his score to his guild's
			// side: his kills, for the kills rule and the glory one (a battle's glory is one a kill, as the end screen shows;
			// the battle keeps no KOH or bomb score per player, so those rules take the kills too).
			m_GameData.AddGuildChallengeCount(task.mTargetId, task.mEndTime);
			foreach (NetworkGameData.NetworkPlayerStatistics st in m_GameData.m_NetworkGameData.m_PlayersStatistics.Values)
			{
				if (st.m_strDeviceId == m_GameData.DeviceID)
				{
					GameClient.Instance().AddChallengeScore(task.mTargetId, st.m_iKillCount);
				}
			}
			m_GameData.CurGuildTask = null;
		}
		m_GameData.FinishBattle = true;
		GameApp.GetInstance().Save();

		m_gameUI.m_revivePopPanel.Close();
		m_gameUI.ShowBattleResultInfo(bMyselfWin ? "VICTORY" : "DEFEAT");
		m_fEndSceneTime = Time.time + END_SCENE_DELAY;
	}

	private void LeaveBattle(string scene)
	{
		GameApp.GetInstance().SetLoadMap(false);
		GameResourcePreloading.Unload();
		Application.LoadLevel(scene);
	}
	#endregion
}
