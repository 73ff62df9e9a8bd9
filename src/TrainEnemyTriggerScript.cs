/*
 * Runs one timed training combat round. Init supplies the per-stage data, and Trigger starts the
 * clock. Update then moves through a stage every stage-interval seconds: it clears the previous
 * stage's enemies and weapon pickups, places new spinning weapon models at the two groups of
 * weapon points, and spawns enemies on random near, middle or far strips up to the stage's cap.
 * Enemies report back through EnemyKilled and EnemyAutoDisappear, which keep the live count and
 * fill a draining meter whose level multiplies kill scores. The round completes once the total
 * time has elapsed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BrariVex;
using static BrariVex.DataConfig;


public class TrainEnemyTriggerScript : MonoBehaviour, ITrainEnemyCallback
{
	/// <summary>
	/// Score draining is paused for this many seconds after each kill, measured in Update against
	/// m_fLastKillTime.
	/// </summary>
	const float m_fDecreaseScoreFromLastKill = 0.5f;	//这个时间段里击破建筑的真实分数有效

	//这个触发器的难度
	public enum enTrainEnemyTriggerDifficultyLevel
	{
		Easy = 1,	//简单
		Normal,		//一般
		Hard,		//难
	}

	/// <summary>
	/// Chooses which config block Trigger and EnemyKilled read, so it must be set before Trigger is
	/// called.
	/// </summary>
	private enTrainEnemyTriggerDifficultyLevel m_DifficultyLevel;
	public enTrainEnemyTriggerDifficultyLevel DifficultyLevel
	{
		get{return m_DifficultyLevel;}
		set {m_DifficultyLevel = value;}
	}


	//分数加成
	public void AddEnergyAddPercent(float percent_add)
	{
		// The bonus is additive: from the starting 1.0, two calls with 0.2 give 1.4, which scales
		// the energy part of every later kill in EnemyKilled.
		m_energyAddPercent += percent_add;
	}

	//设置最大分数差（步长）
	public void SetMaxScoreLevel(int max_level)
	{
		// Caps m_iCurScoreLevel; once this level is reached, an overflowing meter is clamped
		// instead of promoted.
		m_MaxScoreLevel = max_level;
	}


	//时间
	private float m_fSpawnStageTime = 120.0f;
	/// <summary>
	/// Defaults that apply until Trigger replaces both with the chosen difficulty's total time and
	/// stage time; Update derives the stage index by dividing elapsed time by this interval.
	/// </summary>
	private float m_fSpawnStageInterval = 20.0f;


	//控制球
	private Hola_GameUI m_gameUI;
	/// <summary>
	/// Fetched in Start one frame after the scene begins; Update uses it for weapon pickup distance
	/// and weapon changes.
	/// </summary>
	private Player m_player;

	//计分系统
	float m_fCurScorePercent;
	/// <summary>
	/// Meter value kept between 0 and m_fMaxScore: kill energy fills it, Update drains it, and when
	/// it overflows into the next level it restarts at 30% of the maximum.
	/// </summary>
	private float m_fCurScore = 0.0f;		//结构，满了后自动增加下一级的分数
	/// <summary>
	/// Running kill score, where each kill adds delta_score times the level at that moment; it
	/// never drains and Trigger does not reset it.
	/// </summary>
	private float m_fCurTotalScore = 0.0f;	//显示的分数
	private float m_energyAddPercent = 1.0f;	//所有击破获得的分数加成
	private float m_fMaxScore = 100.0f;
	private int m_iCurScoreLevel = 1;			//分数级别
	private int m_MaxScoreLevel = 3;		//最大分数等级（之间差距的步长）
	/// <summary>
	/// Drain rate in meter units per second; after each kill it becomes the per-level rate from the
	/// difficulty's list, or 5 if the list is too short.
	/// </summary>
	private float m_fDecreaseScoreSpeed = 5.0f;	//掉分速度
	/// <summary>
	/// Trigger sets this to the start time, so the drain grace period also covers the first half
	/// second of a round.
	/// </summary>
	private float m_fLastKillTime = -1.0f;		//最后一次击破时间

	//自己生成的怪物
	private List<TrainEnemyScript> m_lsTrainEnemies = new List<TrainEnemyScript>();
	//同时生成的怪物数量
	private int m_MaxTrainEnemyCount = 5;
	/// <summary>
	/// Live enemy count, compared with m_MaxTrainEnemyCount before each spawn; SpawnTrainEnemy
	/// raises it and both enemy callbacks lower it.
	/// </summary>
	private int m_CurEnemyCount = 0;
	/// <summary>
	/// Once set, Update returns early on every later frame; only Start clears it, not Trigger.
	/// </summary>
	private bool m_bComplete = false;

	/// <summary>
	/// 武器生成点
	/// </summary>
	public Transform[] m_transWeaponSpawnPoint1;
	/// <summary>
	/// Each stage with weapons puts one copy at every point in each group, so the group sizes set
	/// the number of pickups.
	/// </summary>
	public Transform[] m_transWeaponSpawnPoint2;

	//已经生成的武器（这样可以使一个时间内只出现一个武器）
	private List<KeyValuePair<GameObject, WeaponCategory>> m_lsWeapons = new List<KeyValuePair<GameObject, WeaponCategory>>();

	//生成点
	public Transform m_v3SpawnPositionNearDisRoot;			//近距离生成点的root
	/// <summary>
	/// Filled in Start from the children of the matching root and left null when the root is
	/// unassigned; each point's x plus or minus half its m_fWidth bounds the spawn strip.
	/// </summary>
	private TrainEnemySpawnScript[] m_v3SpawnPositionNearDisList;	//近距离生成点列表
	public Transform m_v3SpawnPositionListMiddleDisRoot;	//中距离生成点列表
	private TrainEnemySpawnScript[] m_v3SpawnPositionMiddleDisList;	//中距离生成点列表
	public Transform m_v3SpawnPositionListFarDisRoot;		//远距离生成点列表
	private TrainEnemySpawnScript[] m_v3SpawnPositionFarDisList;	//远距离生成点列表


	//主要数据
	private bool m_bTrigger = false;
	/// <summary>
	/// Stays at -1 until Trigger zeroes it; it then counts total elapsed round time.
	/// </summary>
	private float m_triggerTimer = -1.0f;
	/// <summary>
	/// Time since the last successful spawn, reset only when an enemy is actually spawned.
	/// </summary>
	private float m_triggerStageTimer = -1.0f;

	//out stage
	private List<DataConfig.TrainEnemyTriggerStageInfo> m_stageInfoList;
	/// <summary>
	/// Starts at -1 so that the first Update after Trigger treats stage 0 as new and runs the stage
	/// setup.
	/// </summary>
	private int m_stageIndex = -1;

	// Use this for initialization
	void Awake () {
		m_bTrigger = false;
		m_fCurScore = 0;
		m_lsTrainEnemies = new List<TrainEnemyScript>();
	}

	// Use this for initialization
	IEnumerator Start () {
		// Waits one frame before the game scene and its player are queried.
		yield return 0;
		m_player = GameApp.GetInstance().GetGameScene().GetPlayer();

		//设置武器列表
		List<WeaponInfo> weaponsForUse = new List<WeaponInfo>();
		// Begins with the weapons the player owns, then adds the first level-0 config weapon of
		// each category the player lacks, so each configured category appears once.
		List<WeaponInfo> weaponsHave = GameApp.GetInstance().GetGameData().GetWeapons();
		for(int i = 0; i < weaponsHave.Count; i++) {
			weaponsForUse.Add(weaponsHave[i]);
		}
		//测试
		List<WeaponInfo> weaponListOfDiffType = new List<WeaponInfo>();
		for(int i = 0; i < ConfigManager.Instance().GetDataConfig().m_listWeaponInfo.Count; i++) {
			WeaponInfo weaponCfg = ConfigManager.Instance().GetDataConfig().m_listWeaponInfo[i];
			if(weaponCfg.m_WeaponLevel == 0)
			{
				weaponListOfDiffType.Add(weaponCfg);
			}
		}
		for(int i = 0; i < weaponListOfDiffType.Count; i++) {
			bool bHave = false;
			for(int j = 0; j < weaponsForUse.Count; j++) {
				if(weaponsForUse[j].category == weaponListOfDiffType[i].category)
				{
					bHave = true;
					break;
				}
			}
			if(!bHave)
			{
				weaponsForUse.Add(weaponListOfDiffType[i]);
			}
		}

		m_player.SetWeapons(weaponsForUse);
		// Starts the round on Weapon_001 and refreshes the gun HUD to match the new weapon list.
		m_player.ChangeWeapon(WeaponCategory.Weapon_001);
		GameApp.GetInstance().GetGameScene().GameUI.SetGunData();
//测试结束


		//获取生成点
		if(m_v3SpawnPositionNearDisRoot!=null) {
			// GetComponentsInChildren also returns a spawn script on the root itself, if it has
			// one.
			m_v3SpawnPositionNearDisList = m_v3SpawnPositionNearDisRoot.GetComponentsInChildren<TrainEnemySpawnScript>();
		}
		if(m_v3SpawnPositionListMiddleDisRoot!=null) {
			m_v3SpawnPositionMiddleDisList = m_v3SpawnPositionListMiddleDisRoot.GetComponentsInChildren<TrainEnemySpawnScript>();
		}
		if(m_v3SpawnPositionListFarDisRoot!=null) {
			m_v3SpawnPositionFarDisList = m_v3SpawnPositionListFarDisRoot.GetComponentsInChildren<TrainEnemySpawnScript>();
		}
		m_CurEnemyCount = 0;
		m_bComplete = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing runs until Trigger has been called.
		if(!m_bTrigger) {
			return;
		}
		if(m_bComplete) {
			return;
		}

		m_triggerTimer += Time.deltaTime;
		m_triggerStageTimer += Time.deltaTime;

		// Once elapsed time reaches the total, the round is marked complete and every later frame
		// is skipped; the last stage's enemies and pickups stay in the scene.
		if(m_triggerTimer >= m_fSpawnStageTime) {
			//结束这个trigger
			m_bComplete = true;
			return;
		}

		//每帧减少分数
		if(Time.time - m_fLastKillTime > m_fDecreaseScoreFromLastKill) {
			// Example: at speed 5 and 60 frames per second, the meter loses about 0.083 per frame,
			// or 5 per second; reaching zero also drops the level back to 1.
			m_fCurScore -= m_fDecreaseScoreSpeed * Time.deltaTime;
			if(m_fCurScore <= 0){
				m_fCurScore = 0;
				m_iCurScoreLevel = 1;
			}
		}

		// Example: with a 20-second interval, 45 seconds elapsed gives stage 2; the block below
		// runs once, on the first frame the index rises.
		int curStageIndex = Mathf.FloorToInt(m_triggerTimer / m_fSpawnStageInterval);
		if(curStageIndex > m_stageIndex) {
			m_stageIndex = curStageIndex;

			//stage 更新，清除必要的
			//删除上一stage的weapon
			for(int i = 0; i < m_lsWeapons.Count; i++){
				// Unity's overloaded null check skips pickup objects that were already destroyed.
				if(m_lsWeapons[i].Key!=null) {
					Destroy(m_lsWeapons[i].Key);
				}
			}
			m_lsWeapons.Clear();

			//number
			CurEnemyCount = 0;
			// The counter is zeroed and every living enemy is destroyed, so the new stage starts
			// with an empty field.
			for(int i = 0; i < m_lsTrainEnemies.Count; i++) {
				if( m_lsTrainEnemies[i]!=null && m_lsTrainEnemies[i].gameObject!=null) {
					Destroy(m_lsTrainEnemies[i].gameObject);
				}
			}
			m_lsTrainEnemies = new List<TrainEnemyScript>();


			//刷新weapon
			DataConfig.TrainEnemyTriggerStageInfo info = m_stageInfoList[m_stageIndex];
			m_MaxTrainEnemyCount = info.m_MaxCount;

			// A stage with an empty weapon list gets no pickups.
			if(info.m_weapons.Count > 0) {
				// With a single configured weapon, the same model is placed at every point in both
				// groups.
				if(info.m_weapons.Count == 1) {
					//1：生成指定武器1*2
					WeaponInfo weaponCfg = ConfigManager.Instance().GetDataConfig().GetWeaponInfo( info.m_weapons[0] );
					//有可能找不到对应的武器
					if(weaponCfg!=null) {
						for(int i = 0; i < m_transWeaponSpawnPoint1.Length; i++) {
							// The model is loaded from the prefab cache under "Weapons/" plus the
							// config's model name and placed without rotation.
							GameObject weapon_go = (GameObject)Instantiate(PrefabCache.Load<GameObject>("Weapons/"+weaponCfg.model), m_transWeaponSpawnPoint1[i].position, Quaternion.identity);
							//设置隐藏
							Transform[] trans = weapon_go.GetComponentsInChildren<Transform>();
							for(int j = 0; j < trans.Length; j++) {
								// Hides every descendant whose name differs, ignoring case, from
								// the model name, leaving the root and the matching child active.
								if(trans[j].gameObject!=weapon_go && trans[j].name.ToLower()!=weaponCfg.model.ToLower()) {
									trans[j].gameObject.SetActive(false);
								}
							}

							//设置自动转圈圈
							iTween.RotateBy(weapon_go, iTween.Hash(
								"y",1f,
								"space", Space.Self,
								"islocal", true,
								"easetype", iTween.EaseType.linear,
								"looptype", iTween.LoopType.loop
								));

							// The category is stored with the object so that collecting the pickup
							// can switch to that weapon.
							m_lsWeapons.Add( new KeyValuePair<GameObject, WeaponCategory>(weapon_go, weaponCfg.category) );
						}
						// Repeats the same placement for the second group of points.
						for(int i = 0; i < m_transWeaponSpawnPoint2.Length; i++) {
							GameObject weapon_go = (GameObject)Instantiate(PrefabCache.Load<GameObject>("Weapons/"+weaponCfg.model), m_transWeaponSpawnPoint2[i].position, Quaternion.identity);
							//设置隐藏
							Transform[] trans = weapon_go.GetComponentsInChildren<Transform>();
							for(int j = 0; j < trans.Length; j++) {
								if(trans[j].gameObject!=weapon_go && trans[j].name.ToLower()!=weaponCfg.model.ToLower()) {
									trans[j].gameObject.SetActive(false);
								}
							}

							//设置自动转圈圈
							iTween.RotateBy(weapon_go, iTween.Hash(
								"y",1f,
								"space", Space.Self,
								"islocal", true,
								"easetype", iTween.EaseType.linear,
								"looptype", iTween.LoopType.loop
								));

							m_lsWeapons.Add( new KeyValuePair<GameObject, WeaponCategory>(weapon_go, weaponCfg.category));
						}
					}
				} else {
					//2：生成至少1*2个武器各1个
					List<WeaponCategory> tempList = new List<WeaponCategory>();
					// The categories are copied so that removing them during the random draw
					// leaves the stage data unchanged.
					for(int i = 0; i < info.m_weapons.Count; i++) {
						tempList.Add(info.m_weapons[i]);
					}

					//随机生成list，至少有1*2个
					List<WeaponCategory> randomWeaponList = new List<WeaponCategory>();
					// Draws categories at random without replacement; with two or more configured,
					// at least two are drawn, the first going to group 1 and the second to group
					// 2.
					for(int i = 0; i < tempList.Count; i++) {
						int index = Random.Range(0, tempList.Count);
						randomWeaponList.Add(tempList[index]);
						tempList.RemoveAt(index);
					}
					for(int i = 0; i < tempList.Count; i++) {
						int index = Random.Range(0, tempList.Count);
						randomWeaponList.Add(tempList[index]);
						tempList.RemoveAt(index);
					}

					WeaponInfo weaponCfg = ConfigManager.Instance().GetDataConfig().GetWeaponInfo( randomWeaponList[0] );
					// If the category has no config entry, the null check in the loop condition
					// skips that whole group.
					for(int i = 0; weaponCfg!=null && i < m_transWeaponSpawnPoint1.Length; i++) {
						GameObject weapon_go = (GameObject)Instantiate(PrefabCache.Load<GameObject>("Weapons/"+weaponCfg.model), m_transWeaponSpawnPoint1[i].position, Quaternion.identity);
						//设置隐藏
						Transform[] trans = weapon_go.GetComponentsInChildren<Transform>();
						for(int j = 0; j < trans.Length; j++) {
							if(trans[j].gameObject!=weapon_go && trans[j].name.ToLower()!=weaponCfg.model.ToLower()) {
								trans[j].gameObject.SetActive(false);
							}
						}

						//设置自动转圈圈
						iTween.RotateBy(weapon_go, iTween.Hash(
							"y",1f,
							"space", Space.Self,
							"islocal", true,
							"easetype", iTween.EaseType.linear,
							"looptype", iTween.LoopType.loop
							));

						m_lsWeapons.Add( new KeyValuePair<GameObject, WeaponCategory>(weapon_go, weaponCfg.category) );
					}
					// The second drawn category supplies the models for the second group.
					weaponCfg = ConfigManager.Instance().GetDataConfig().GetWeaponInfo( randomWeaponList[1] );
					for(int i = 0; weaponCfg!=null && i < m_transWeaponSpawnPoint2.Length; i++) {
						GameObject weapon_go = (GameObject)Instantiate(PrefabCache.Load<GameObject>("Weapons/"+weaponCfg.model), m_transWeaponSpawnPoint2[i].position, Quaternion.identity);
						//设置隐藏
						Transform[] trans = weapon_go.GetComponentsInChildren<Transform>();
						for(int j = 0; j < trans.Length; j++) {
							if(trans[j].gameObject!=weapon_go && trans[j].name.ToLower()!=weaponCfg.model.ToLower()) {
								trans[j].gameObject.SetActive(false);
							}
						}

						//设置自动转圈圈
						iTween.RotateBy(weapon_go, iTween.Hash(
							"y",1f,
							"space", Space.Self,
							"islocal", true,
							"easetype", iTween.EaseType.linear,
							"looptype", iTween.LoopType.loop
							));

						m_lsWeapons.Add( new KeyValuePair<GameObject, WeaponCategory>(weapon_go, weaponCfg.category));
					}
				}//end if else
			}//end weapons

		}

		//stage下spawn enemy
		if(m_stageInfoList.Count > m_stageIndex) {
			// Spawning keeps using the current stage's data every frame, not only on the frame the
			// stage changes.
			DataConfig.TrainEnemyTriggerStageInfo info = m_stageInfoList[m_stageIndex];


			// A spawn is tried only once the stage's interval has passed since the last spawn; at
			// the cap the timer keeps running, so a spawn follows on the first frame there is
			// room.
			if(m_triggerStageTimer > info.m_fSpawnInterval) {
				// The enemy type is picked at random from the stage's list, and its config is
				// looked up for the current difficulty.
				TrainEnemyCfg.enTrainEnemyType enemyType = info.m_SpawnEnemyTypeList[Random.Range(0, info.m_SpawnEnemyTypeList.Count)];
				TrainEnemyCfg enemyCfg = ConfigManager.Instance().GetDataConfig().GetTrainEnemyCfg(enemyType, DifficultyLevel);
				// The distance band is also picked at random from the stage's list.
				TrainEnemyCfg.enTrainEnemyPositionType positionType = info.m_SpawnPositionTypeList[Random.Range(0, info.m_SpawnPositionTypeList.Count)];

				//获取攻击位置
				Vector3 v3SpawnPosition = Vector3.zero;
				Vector2 v2SpawnBound = Vector2.zero;
				// Each band picks a random point from its list; a position type with no case falls
				// back to the near band.
				switch(positionType) {
				case TrainEnemyCfg.enTrainEnemyPositionType.TrainEnemyPosition_1:
					int near_index = Random.Range(0, m_v3SpawnPositionNearDisList.Length);
					v3SpawnPosition = m_v3SpawnPositionNearDisList[near_index].transform.position;
					// The bound is the strip's x range: a point at x=10 with width 4 gives (8,
					// 12), which the enemy also receives through Init.
					v2SpawnBound = new Vector2(m_v3SpawnPositionNearDisList[near_index].transform.position.x - m_v3SpawnPositionNearDisList[near_index].m_fWidth/2, m_v3SpawnPositionNearDisList[near_index].transform.position.x + m_v3SpawnPositionNearDisList[near_index].m_fWidth/2);
					break;
				case TrainEnemyCfg.enTrainEnemyPositionType.TrainEnemyPosition_2:
					int middle_index = Random.Range(0, m_v3SpawnPositionMiddleDisList.Length);
					v3SpawnPosition = m_v3SpawnPositionMiddleDisList[middle_index].transform.position;
					v2SpawnBound = new Vector2(m_v3SpawnPositionMiddleDisList[middle_index].transform.position.x - m_v3SpawnPositionMiddleDisList[middle_index].m_fWidth/2, m_v3SpawnPositionMiddleDisList[middle_index].transform.position.x + m_v3SpawnPositionMiddleDisList[middle_index].m_fWidth/2);
					break;
				case TrainEnemyCfg.enTrainEnemyPositionType.TrainEnemyPosition_3:
					int far_index = Random.Range(0, m_v3SpawnPositionFarDisList.Length);
					v3SpawnPosition = m_v3SpawnPositionFarDisList[far_index].transform.position;
					v2SpawnBound = new Vector2(m_v3SpawnPositionFarDisList[far_index].transform.position.x - m_v3SpawnPositionFarDisList[far_index].m_fWidth/2, m_v3SpawnPositionFarDisList[far_index].transform.position.x + m_v3SpawnPositionFarDisList[far_index].m_fWidth/2);
					break;
				default:
					int def_index = Random.Range(0, m_v3SpawnPositionNearDisList.Length);
					v3SpawnPosition = m_v3SpawnPositionNearDisList[def_index].transform.position;
					v2SpawnBound = new Vector2(m_v3SpawnPositionNearDisList[def_index].transform.position.x - m_v3SpawnPositionNearDisList[def_index].m_fWidth/2, m_v3SpawnPositionNearDisList[def_index].transform.position.x + m_v3SpawnPositionNearDisList[def_index].m_fWidth/2);
					break;
				}
				// The x value is random within the strip, while y and z come from the chosen
				// point.
				Vector3 position = new Vector3(Random.Range(v2SpawnBound.x, v2SpawnBound.y), v3SpawnPosition.y, v3SpawnPosition.z);

				if(CurEnemyCount < m_MaxTrainEnemyCount) {
					SpawnTrainEnemy(enemyCfg, position, v2SpawnBound);
					m_triggerStageTimer = 0.0f;//update(reset) the timer
				}
			}
		}

		//根据路程判断武器消失
		for(int i = 0; i < m_lsWeapons.Count; i++){
			// Pickups already destroyed are skipped.
			if(m_lsWeapons[i].Key!=null) {
				// The pickup radius is 2.5 units; the break below limits collection to one pickup
				// per frame.
				if(Vector3.Distance(m_player.GetTransform().position, m_lsWeapons[i].Key.transform.position)<2.5f) {
					WeaponCategory category = m_lsWeapons[i].Value;

					//MainPlayer中更换武器
					m_player.ChangeWeapon(category);

					if(m_gameUI!=null) {
						WeaponInfo winfo = ConfigManager.Instance().GetDataConfig().GetWeaponInfo(category);
						if(winfo!=null) {
							// The popup shows the config level unless the player owns that
							// category, in which case it shows the owned level.
							int level = winfo.m_WeaponLevel;
							//供玩家自己查看
							List<WeaponInfo> weaponsHave = GameApp.GetInstance().GetGameData().GetWeapons();
							for(int j = 0; j < weaponsHave.Count; j++) {
								if(winfo.category == weaponsHave[j].category) {
									level = weaponsHave[j].m_WeaponLevel;
									break;
								}
							}

							m_gameUI.ShowTrainWeaponPopPanel(winfo.m_IconName, level);

							//武器的图标更改
							m_gameUI.m_hudPopPanel.SetCurWeaponIcon(winfo.m_IconName);
							m_gameUI.m_gameForUser.OnChangeWeapon();

							//狙击状态的隐藏
							if(winfo.type != WeaponType.Snipe) {
								// Non-sniper weapons set the camera back to normal FOV and hide
								// the sniper HUD element.
								TPSSimpleCameraScript cam = (TPSSimpleCameraScript)GameApp.GetInstance().GetGameScene().GetCamera();
								cam.SetFOVType(TPSSimpleCameraScript.enTPSCameraFOVType.NormalFOVType);

								m_gameUI.m_hudPopPanel.ShowSniperGameObject(false);
							}

						}
					}

					//销毁 武器
					Destroy(m_lsWeapons[i].Key);
					// The item is removed just before the break, so the loop never reads a shifted
					// index.
					m_lsWeapons.RemoveAt(i);

					break;
				}
			}
		}

	}

	//初始化trigger，分配stage数据
	public void Init(List<DataConfig.TrainEnemyTriggerStageInfo> info_list){
		// Must be called before Trigger, because Update indexes this list as soon as the round
		// starts.
		m_stageInfoList = info_list;
	}



	//外部接口
	//获得按钮接触后开始触发combat
	public void Trigger() {
		// Restarts the timers and stage index, loads the total time, stage time and meter maximum
		// for the difficulty (any other value falls back to Easy), and empties the meter; the
		// level and total score keep their values.
		m_bTrigger = true;
		m_triggerTimer = 0.0f;
		m_triggerStageTimer = 0.0f;

		m_stageIndex = -1;
	
		m_fLastKillTime = Time.time;

		switch(DifficultyLevel){
		case enTrainEnemyTriggerDifficultyLevel.Easy:
		{
			m_fSpawnStageTime = ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Easy.m_TrainEnemyTriggerTotalTime;
			m_fSpawnStageInterval = ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Easy.m_TrainEnemyTriggerStageTime;
			m_fMaxScore = ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Easy.m_TrainEnemyTriggerTotalScore;
		}
			break;
		case enTrainEnemyTriggerDifficultyLevel.Normal:
		{
			m_fSpawnStageTime = ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Normal.m_TrainEnemyTriggerTotalTime;
			m_fSpawnStageInterval = ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Normal.m_TrainEnemyTriggerStageTime;
			m_fMaxScore = ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Normal.m_TrainEnemyTriggerTotalScore;
		}
			break;
		case enTrainEnemyTriggerDifficultyLevel.Hard:
		{
			m_fSpawnStageTime = ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Hard.m_TrainEnemyTriggerTotalTime;
			m_fSpawnStageInterval = ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Hard.m_TrainEnemyTriggerStageTime;
			m_fMaxScore = ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Hard.m_TrainEnemyTriggerTotalScore;
		}
			break;
		default:
		{
			m_fSpawnStageTime = ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Easy.m_TrainEnemyTriggerTotalTime;
			m_fSpawnStageInterval = ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Easy.m_TrainEnemyTriggerStageTime;
			m_fMaxScore = ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Easy.m_TrainEnemyTriggerTotalScore;
		}
			break;
		}

		m_fCurScore = 0;
	}

	//获得剩余时间
	public float GetTimeLeft() {
		// Returns the full duration before Trigger; after completion the timer stops, so the value
		// can end slightly below zero.
		float timeLeft = m_fSpawnStageTime;
		if(m_bTrigger) {
			timeLeft = m_fSpawnStageTime - m_triggerTimer;
		}
		return timeLeft;
	}

	//判断是否完成
	public bool IsComplete() {
		return m_bComplete;
	}





	//获得场景内怪物数量
	int GetCurEnemyCount() {
		return CurEnemyCount;
	}

	/// <summary>
	/// Written directly by Update at a stage change and by SpawnTrainEnemy and the callbacks.
	/// </summary>
	public int CurEnemyCount{
		set { m_CurEnemyCount = value; }
		get { return m_CurEnemyCount; }
	}

	
	//生成敌人逻辑
	void SpawnTrainEnemy(TrainEnemyCfg cfg, Vector3 position, Vector2 v2SpawnBound)
	{
		//首先根据类型生成相应的游戏物体
		GameObject go = null;
		// Picks a prefab from Resources according to the enemy type; types 2 and 3 share one
		// prefab, as do types 4 and 5.
		switch(cfg.m_TrainEnemyType)
		{
		case TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type1:
			{
				go = (GameObject)Instantiate(Resources.Load("Enemy/TrainEnemy01"), position, Quaternion.identity);
			}
			break;
		case TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type2:
			{
				go = (GameObject)Instantiate(Resources.Load("Enemy/TrainEnemy02"), position, Quaternion.identity);
			}
			break;
		case TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type3:
			{
				go = (GameObject)Instantiate(Resources.Load("Enemy/TrainEnemy02"), position, Quaternion.identity);
			}
			break;
		case TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type4:
			{
				go = (GameObject)Instantiate(Resources.Load("Enemy/TrainEnemy03"), position, Quaternion.identity);
			}
			break;
		case TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type5:
			{
				go = (GameObject)Instantiate(Resources.Load("Enemy/TrainEnemy03"), position, Quaternion.identity);
			}
			break;
		default:
			break;
		}
		
		// The name uses the count before it is raised, so names can repeat after kills lower the
		// count.
		go.name = "_TrainEnemy_" + CurEnemyCount;
		
		TrainEnemyScript trainEnemyScript = go.GetComponent<TrainEnemyScript>();
		// Gives the enemy its config, this script as its callback and the x range of its strip.
		trainEnemyScript.Init(cfg, this, v2SpawnBound);
		
		m_lsTrainEnemies.Add(trainEnemyScript);
		
		CurEnemyCount++;
	}
	

	//call back from ITrainEnemyCallback 击杀
	public void EnemyKilled(TrainEnemyScript tes, float delta_score, float delta_energy)
	{
		//删除
		for(int i = 0; i < m_lsTrainEnemies.Count; i++) {
			// The enemy is removed by reference, and only the first match.
			if(tes == m_lsTrainEnemies[i]) {
				m_lsTrainEnemies.RemoveAt(i);
				break;
			}
		}
		// The count drops even if the enemy was not found in the list.
		CurEnemyCount--;
		
		//更新分数
		m_fLastKillTime = Time.time;
		
		// Example: energy 10 with a bonus of 1.5 adds 15 to the meter.
		m_fCurScore += delta_energy * m_energyAddPercent;

		// The level is read before the promotion below, so the kill that fills the meter is scored
		// at the old level; delta_score 100 at level 2 adds 200.
		int iCurLevel = GetCurrentScoreLevel();
		m_fCurTotalScore += delta_score * iCurLevel;

		// The drain rate resets to 5, then takes the difficulty's list entry whose index equals
		// the level itself, when the list is long enough.
		m_fDecreaseScoreSpeed = 5.0f;
		switch(DifficultyLevel) {
		case enTrainEnemyTriggerDifficultyLevel.Easy:
			if(ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Easy.m_lsTrainEnemyLevelDecreaseSpeed.Count > iCurLevel) {
				m_fDecreaseScoreSpeed = ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Easy.m_lsTrainEnemyLevelDecreaseSpeed[iCurLevel];
			}
			break;
		case enTrainEnemyTriggerDifficultyLevel.Normal:
			if(ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Normal.m_lsTrainEnemyLevelDecreaseSpeed.Count > iCurLevel) {
				m_fDecreaseScoreSpeed = ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Normal.m_lsTrainEnemyLevelDecreaseSpeed[iCurLevel];
			}
			break;
		case enTrainEnemyTriggerDifficultyLevel.Hard:
			if(ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Hard.m_lsTrainEnemyLevelDecreaseSpeed.Count > iCurLevel) {
				m_fDecreaseScoreSpeed = ConfigManager.Instance().GetDataConfig().m_TrainEnemyTriggerInfo_Hard.m_lsTrainEnemyLevelDecreaseSpeed[iCurLevel];
			}
			break;
		default:
			break;
		}
		
		
		// Example: maximum 100, level 1 of 3: a meter at 110 moves to level 2 and restarts at 30;
		// at level 3 it is clamped to 100.
		if(m_fCurScore >= m_fMaxScore) {
			if(m_iCurScoreLevel >= m_MaxScoreLevel) {
				//该级满了
				m_fCurScore = m_fMaxScore;
			} else {
				m_iCurScoreLevel++;
				//该级满了，分数给次级一部分
				m_fCurScore = m_fMaxScore * 0.3f;
			}
		}
	}
	//call back from ITrainEnemyCallback 自动消失
	public void EnemyAutoDisappear() {
		//删除
		CurEnemyCount--;
	}


	//获取击破累计的分数
	public float GetCurrentTotalScore()
	{
		return m_fCurTotalScore;
	}

	//获取现在的级别
	public int GetCurrentScoreLevel()
	{
		return m_iCurScoreLevel;
	}

	//获取击破的分数0-1
	public float GetCurrentScorePercent()
	{
		// Also caches the fraction in m_fCurScorePercent; a meter of 45 against a maximum of 100
		// gives 0.45.
		m_fCurScorePercent = Mathf.Clamp01(m_fCurScore/m_fMaxScore);
		return m_fCurScorePercent;
	}


	public void SetGameUI(Hola_GameUI game_ui)
	{
		// Without this, collecting a pickup still changes the weapon, but no popup or HUD update
		// happens.
		m_gameUI = game_ui;
	}

}
