/*
 * Runs a step-by-step tutorial: after a short pause the player walks to a marker, clears two waves
 * of practice targets, taps the gun-switch button to spawn and clear a third wave, then gets a
 * popup whose OK button loads the room screen. Progress is held in mCurStage plus one-shot mbGoto
 * flags. Update handles only the timed start and the distance check. EnemyKilled and TweenAlpha
 * finish callbacks, which name methods by string, drive the later stages. HUD controls are
 * highlighted by raising their sprite depths, with old depths kept in mSpritesDepthMap so click
 * handlers can put them back, and SetGameUI must be called before the first stage switch because
 * nearly every step reads m_gameUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BrariVex;

public class LearnTriggerScript : MonoBehaviour,ITrainEnemyCallback {
	
	/// <summary>
	/// Stages in the order they are played; Stage_ShowOtherFunc is the last one and nothing leaves
	/// it.
	/// </summary>
	public enum enLearnStage
	{
		Stage_Start,
		Stage_Move,
		Stage_Shoot1,
		Stage_Shoot2,
		Stage_ChangeWeapon,
		Stage_ShowOtherFunc,
	}


	/// <summary>
	/// Seconds Stage_Start lasts once Trigger has started mfStageStartTimer.
	/// </summary>
	private const float mfStageStartTime = 1f;
	
	public UIRoot mLearnUIRoot;
	public UIPanel mStartPanel;
	public UIPanel mMovePanel;
	public GameObject mGoMoveIndicatorRoot;

	public UIPanel mShootPanel;
	public GameObject mGoShootIndicatorRoot;

	public UIPanel mChangeWeaponPanel;
	public GameObject mGoChangeWeaponIndicatorRoot;

	public UIPanel mShowOtherPanel;
	public GameCommonPopPanel mCommonPopPanel;

	public UILabel mStageResult;
	public UILabel mStageKillInfo;

	/// <summary>
	/// Update acts only on Stage_Start and Stage_Move; every later value is set by callbacks and
	/// click handlers.
	/// </summary>
	enLearnStage mCurStage = enLearnStage.Stage_Start;
	/// <summary>
	/// Each mbGoto flag is set once when its stage is cleared, so the "Well Done" tween and its
	/// next-stage callback are queued only once even though the clearing condition stays true on
	/// later frames or kills.
	/// </summary>
	private bool mbGotoShoot1 = false;
	private bool mbGotoShoot2 = false;
	private bool mbGotoChangeWeapon = false;
	private bool mbGotoOtherFunc = false;

	private Hola_GameUI m_gameUI = null;
	private Player m_player = null;

	/// <summary>
	/// Update does nothing until Trigger sets this.
	/// </summary>
	private bool m_bTrigger = false;

	private List<DataConfig.TrainEnemyTriggerStageInfo> m_stageInfoList = null;

	public Transform m_transStage1MoveTarget;
	
	/// <summary>
	/// Depth each highlighted sprite had before it was raised; the restore loops look sprites up by
	/// key, so a sprite must be stored here before its depth can be restored.
	/// </summary>
	private Dictionary<UISprite,int> mSpritesDepthMap = new Dictionary<UISprite, int>();

	public Transform[] m_transWeaponSpawnPoint1;
	public Transform[] m_transWeaponSpawnPoint2;
	public Transform m_v3SpawnPositionShootRoot = null;
	private TrainEnemySpawnScript[] m_v3SpawnPositionShootList;
	public Transform m_v3SpawnPositionShoot2Root = null;
	private TrainEnemySpawnScript[] m_v3SpawnPositionShoot2List;
	public Transform m_v3SpawnPositionChangeWeaponRoot = null;
	private TrainEnemySpawnScript[] m_v3SpawnPositionChangeWeaponList;

	/// <summary>
	/// Negative means the start timer is stopped; Trigger sets it to 0 to start counting.
	/// </summary>
	private float mfStageStartTimer = -1f;
	/// <summary>
	/// Denominator of the "Shoot these targets [killed/total]" text, reset to the size of each wave
	/// right after it spawns.
	/// </summary>
	private float miStageShootEnemyTotalCount = 4f;



	/// <summary>
	/// Live targets of the current wave; an empty list is what marks a shooting stage as cleared.
	/// </summary>
	private List<TrainEnemyScript> m_lsTrainEnemies =  new List<TrainEnemyScript>();

	private List<KeyValuePair<GameObject, WeaponCategory>> m_lsWeapons = new List<KeyValuePair<GameObject, WeaponCategory>>();
	
	/// <summary>
	/// Resets every panel to the start state, hides the move marker, counts this tutorial run and
	/// saves, then starts the flow at once.
	/// </summary>
	void Awake()
	{
		m_bTrigger = false;
		mStartPanel.gameObject.SetActive(true);
		mMovePanel.gameObject.SetActive(false);
		mShootPanel.gameObject.SetActive(false);
		mChangeWeaponPanel.gameObject.SetActive(false);
		mShowOtherPanel.gameObject.SetActive(false);

		mStageResult.text = string.Empty;
		mStageKillInfo.text = string.Empty;

		m_transStage1MoveTarget.gameObject.SetActive(false);
		// The move marker must have at least one child; that child is the arrow that bobs.
		GameObject objMoveTarget = m_transStage1MoveTarget.GetChild(0).gameObject;
		if(objMoveTarget != null)
		{
			// The arrow moves between points 0.2 units above and below where it sits at Awake.
			ArrowMoveAnim anim = objMoveTarget.AddComponent<ArrowMoveAnim>();
			anim.time = 0.5f;
			anim.mMovePos1 = objMoveTarget.transform.position + new Vector3(0f,0.2f,0f);
			anim.mMovePos2 = objMoveTarget.transform.position - new Vector3(0f,0.2f,0f);
		}

		GameApp.GetInstance().GetGameData().mLearnStageRecordCount++;
		GameCollectionInfo.Instance().Learn_MoveEnd();
		GameApp.GetInstance().Save(true);

		// Starts Stage_Start's timer, so the move stage opens about one second later.
		Trigger();
	}

	/// <summary>
	/// Waits one frame, then reads the player from the game scene, gives it the two-weapon tutorial
	/// loadout and collects the spawn points under each root.
	/// </summary>
	IEnumerator Start()
	{
		yield return 0;

		m_player = GameApp.GetInstance().GetGameScene().GetPlayer();
		
		List<WeaponInfo> weaponsForUse = new List<WeaponInfo>();
		
		WeaponInfo wInfo1 = ConfigManager.Instance().GetDataConfig().GetWeaponInfo(WeaponCategory.Weapon_001, 0);
		weaponsForUse.Add(wInfo1);
		
		WeaponInfo wInfo2 = ConfigManager.Instance().GetDataConfig().GetWeaponInfo(WeaponCategory.Weapon_060, 0);
		weaponsForUse.Add(wInfo2);
		
		// Two weapons are loaded so the gun-switch step has a second one to switch to.
		m_player.SetWeapons(weaponsForUse);
		      
		m_player.ChangeWeapon(wInfo1.category);
		
		GameApp.GetInstance().GetGameScene().GameUI.SetGunData();


		// A root left unassigned leaves its list null, and the stage that spawns from that list
		// loops over its Length.
		if(m_v3SpawnPositionShootRoot != null)
		{
			m_v3SpawnPositionShootList= m_v3SpawnPositionShootRoot.GetComponentsInChildren<TrainEnemySpawnScript>();
		}


		if(m_v3SpawnPositionShoot2Root != null)
		{
			m_v3SpawnPositionShoot2List= m_v3SpawnPositionShoot2Root.GetComponentsInChildren<TrainEnemySpawnScript>();
		}


		if(m_v3SpawnPositionChangeWeaponRoot != null)
		{
			m_v3SpawnPositionChangeWeaponList= m_v3SpawnPositionChangeWeaponRoot.GetComponentsInChildren<TrainEnemySpawnScript>();
		}

		
	}

	void Update()
	{
		if(!m_bTrigger)
			return;

		switch(mCurStage)
		{

		case enLearnStage.Stage_Start:
            // The timer climbs by frame time from 0; once it passes 1 second (about 61 frames at
            // 60 fps) it stops at -1 and the move stage opens.
            if (mfStageStartTimer >= 0)
            {
                mfStageStartTimer += Time.deltaTime;
                if (mfStageStartTimer > mfStageStartTime)
                {
                    mfStageStartTimer = -1;

                    mCurStage = enLearnStage.Stage_Move;
                    mStartPanel.gameObject.SetActive(false);
                    mMovePanel.gameObject.SetActive(true);
                    mShootPanel.gameObject.SetActive(false);
                    mChangeWeaponPanel.gameObject.SetActive(false);

                    // The guide block is shown and pause is disabled, and the joystick sprites are
                    // lifted to depth 51 with their old depths saved, so only the joystick shows
                    // above the block.
                    m_gameUI.m_hudPopPanel.guideBlock.gameObject.SetActive(true);
					m_gameUI.m_hudPopPanel.m_Block.gameObject.SetActive(false);
					m_gameUI.m_hudPopPanel.m_pauseButton.isEnabled = false;

	                UISprite[] sprites = m_gameUI.m_hudPopPanel.moveJoystick.GetComponentsInChildren<UISprite>();
	                if(sprites != null)
	                {
	                    for(int i = 0;i < sprites.Length;i++)
	                    {
	                        mSpritesDepthMap[sprites[i]] = sprites[i].depth;
	                        sprites[i].depth = 51;
	                    }
	                }
                }
            }
            break;
		case enLearnStage.Stage_Move:
			
			// The move stage is cleared once the player is within 1 unit of the marker;
			// mbGotoShoot1 keeps this from firing again on each frame while the fade-out runs.
			if(Vector3.Distance(m_player.GetTransform().position,m_transStage1MoveTarget.position) < 1f && !mbGotoShoot1)
			{
				GameCollectionInfo.Instance().Learn_MoveEnd();

				// Max keeps the saved tutorial progress from going down when an earlier stage is
				// cleared again.
				GameApp.GetInstance().GetGameData().mLearnMaxStage = Mathf.Max(GameApp.GetInstance().GetGameData().mLearnMaxStage,1);
				GameApp.GetInstance().Save(true);

				m_transStage1MoveTarget.gameObject.SetActive(false);

				mbGotoShoot1 = true;
				
				mStageResult.text = "Well Done";

				// Fades "Well Done" from opaque to clear after a 1 second delay; the finish
				// callback names Shoot1Start as a string, so renaming that method breaks this link
				// without a compile error.
				TweenAlpha tAlpha = mStageResult.gameObject.AddComponent<TweenAlpha>();
				tAlpha.from = 1f;
				tAlpha.to = 0f;
				tAlpha.delay = 1f;
				tAlpha.PlayForward();
				
				List<EventDelegate> list = new List<EventDelegate>();
				EventDelegate dele = new EventDelegate(this,"Shoot1Start");
				list.Add(dele);
				tAlpha.onFinished = list;
			}

			break;
		case enLearnStage.Stage_Shoot1:
			break;
		case enLearnStage.Stage_Shoot2:
			break;
		case enLearnStage.Stage_ChangeWeapon:
			break;
		}
		
		
	}

	public void Init()
	{
		
	}

	public void SetGameUI(Hola_GameUI game_ui)
	{
		m_gameUI = game_ui;
	}

	public void Trigger()
	{
        m_bTrigger = true;
        mCurStage = enLearnStage.Stage_Start;
        mfStageStartTimer = 0;
		
		GameCollectionInfo.Instance().Learn_MoveStart();
	}


	/// <summary>
	/// Picks a prefab by target type: Type1 uses TrainEnemy01, Type2 and Type3 use TrainEnemy02,
	/// and Type4 and Type5 use TrainEnemy03. The new target gets this script as its callback and
	/// the x range it is bounded to, and it is tracked for kill counting.
	/// </summary>
	void SpawnTrainEnemy(DataConfig.TrainEnemyCfg cfg,Vector3 position,Vector2 v2SpawnBound)
	{
		GameObject trainEnemyGo = null;
		switch(cfg.m_TrainEnemyType)
		{
		case DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type1:
			trainEnemyGo = Object.Instantiate(Resources.Load("Enemy/TrainEnemy01"), position, Quaternion.identity) as GameObject;
			break;
		case DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type2:
			trainEnemyGo = Object.Instantiate(Resources.Load("Enemy/TrainEnemy02"), position, Quaternion.identity) as GameObject;

			break;
		case DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type3:
			trainEnemyGo = Object.Instantiate(Resources.Load("Enemy/TrainEnemy02"), position, Quaternion.identity) as GameObject;

			break;

		case DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type4:
			trainEnemyGo = Object.Instantiate(Resources.Load("Enemy/TrainEnemy03"), position, Quaternion.identity) as GameObject;


			break;
		case DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type5:
			trainEnemyGo = Object.Instantiate(Resources.Load("Enemy/TrainEnemy03"), position, Quaternion.identity) as GameObject;
			break;
		default:
			break;
		}

		trainEnemyGo.name = "_TrainEnemy_";
		TrainEnemyScript script = trainEnemyGo.GetComponent<TrainEnemyScript>();
        script.Init(cfg, this, v2SpawnBound);

		m_lsTrainEnemies.Add(script);
	}

	
	/// <summary>
	/// Drops the killed target from the live list (first reference match only), refreshes the kill
	/// counter, then checks whether the current stage is cleared and, if so, queues the next one
	/// behind a "Well Done" fade.
	/// </summary>
	public void EnemyKilled(TrainEnemyScript tes, float delta_score, float delta_energy)
	{
		for(int i = 0;i < m_lsTrainEnemies.Count;i++)
		{
			if(tes == m_lsTrainEnemies[i])
			{
				m_lsTrainEnemies.RemoveAt(i);
				break;
			}

		}
		
		// With 4 targets spawned and 3 still alive this reads "Shoot these targets [1/4]".
		string word = "Shoot these targets [" + (miStageShootEnemyTotalCount - m_lsTrainEnemies.Count).ToString() + "/" +miStageShootEnemyTotalCount + "]";;
		mStageKillInfo.text = word;

		// Clearing the first wave queues Shoot2Start; a kill while targets remain only updates the
		// counter.
		if(mCurStage == enLearnStage.Stage_Shoot1)
		{
			if(m_lsTrainEnemies.Count == 0)
			{
                if (!mbGotoShoot2)
                {
                    mbGotoShoot2 = true;

                    mStageResult.text = "Well Done";

                    TweenAlpha tAlpha = mStageResult.gameObject.AddComponent<TweenAlpha>();
                    tAlpha.from = 1f;
                    tAlpha.to = 0f;
                    tAlpha.delay = 1f;
                    tAlpha.PlayForward();

                    List<EventDelegate> list = new List<EventDelegate>();
                    EventDelegate dele = new EventDelegate(this, "Shoot2Start");
                    list.Add(dele);
                    tAlpha.onFinished = list;
                }
            }
            else
            {
			}
		}
		else if(mCurStage == enLearnStage.Stage_Shoot2)
		{
			// Clearing the second wave saves progress as at least 3, clears the counter text and
			// queues ChangeWeaponStart.
			if(m_lsTrainEnemies.Count == 0)
			{
				if(!mbGotoChangeWeapon)
				{
					mbGotoChangeWeapon = true;

					GameCollectionInfo.Instance().Learn_ShootEnd();

					GameApp.GetInstance().GetGameData().mLearnMaxStage = Mathf.Max(GameApp.GetInstance().GetGameData().mLearnMaxStage,3);
					GameApp.GetInstance().Save(true);

					mStageResult.text = "Well Done";
					
					TweenAlpha tAlpha = mStageResult.gameObject.AddComponent<TweenAlpha>();
					tAlpha.from = 1f;
					tAlpha.to = 0f;
					tAlpha.delay = 1f;
					tAlpha.PlayForward();
					
					List<EventDelegate> list = new List<EventDelegate>();
					EventDelegate dele = new EventDelegate(this,"ChangeWeaponStart");
					list.Add(dele);

					tAlpha.onFinished = list;

					mStageKillInfo.text = string.Empty;
				}
			}
		}
		else
		{
		}


		// This is a separate check rather than an else-if branch; clearing the change-weapon wave
		// saves progress as at least 4 and queues OtherFuncStart.
		if(mCurStage == enLearnStage.Stage_ChangeWeapon && m_lsTrainEnemies.Count == 0 && !mbGotoOtherFunc)
		{
			GameCollectionInfo.Instance().Learn_ChangeWeaponEnd();
			
			GameApp.GetInstance().GetGameData().mLearnMaxStage = Mathf.Max(GameApp.GetInstance().GetGameData().mLearnMaxStage,4);
			GameApp.GetInstance().Save(true);

			mbGotoOtherFunc = true;

			mStageKillInfo.text = string.Empty;
			mStageResult.text = "Well Done";

			TweenAlpha tAlpha = mStageResult.gameObject.AddComponent<TweenAlpha>();
			tAlpha.from = 1f;
			tAlpha.to = 0f;
			tAlpha.delay = 1f;
			tAlpha.PlayForward();
			
			List<EventDelegate> list = new List<EventDelegate>();
			EventDelegate dele = new EventDelegate(this,"OtherFuncStart");
			list.Add(dele);
			
			tAlpha.onFinished = list;

			// Reload and jump sprites go to depth 51 here, so when OtherFuncStart runs it stores
			// 51 as their depth and raises them to 102.
			UISprite[] sprites1 = m_gameUI.m_hudPopPanel.m_weaponReloadButton.GetComponentsInChildren<UISprite>();
			if(sprites1 != null)
			{
				for(int i = 0;i < sprites1.Length;i++)
				{
					mSpritesDepthMap[sprites1[i]]  = sprites1[i].depth;
					sprites1[i].depth = 51;
				}
			}

			UISprite[] sprites2 = m_gameUI.m_hudPopPanel.m_jumpButton.GetComponentsInChildren<UISprite>();
			if(sprites2 != null)
			{
				for(int i = 0;i < sprites2.Length;i++)
				{
					mSpritesDepthMap[sprites2[i]]  = sprites2[i].depth;
					sprites2[i].depth = 51;
				}
			}
		}
	}

	
	public void EnemyAutoDisappear()
	{
		
	}
	

	/// <summary>
	/// Shows only the shoot panel.
	/// </summary>
	public void LearnMoveEnd()
	{
		mStartPanel.gameObject.SetActive(false);
		mMovePanel.gameObject.SetActive(false);
		mShootPanel.gameObject.SetActive(true);
		mChangeWeaponPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows only the change-weapon panel.
	/// </summary>
	public void LearnShootEnd()
	{
		mStartPanel.gameObject.SetActive(false);
		mMovePanel.gameObject.SetActive(false);
		mShootPanel.gameObject.SetActive(false);
		mChangeWeaponPanel.gameObject.SetActive(true);
	}

	public void LearnChangeWeaponEnd()
	{
		
	}
	
	/// <summary>
	/// Only the first tap during the move stage does anything, since it hides the indicator that
	/// the check requires; it drops the guide block, shows the marker and restores the joystick
	/// depths saved when the stage opened.
	/// </summary>
	public void Click_MoveButton()
	{
		if(mCurStage == enLearnStage.Stage_Move && mGoMoveIndicatorRoot.activeSelf)
		{
			mGoMoveIndicatorRoot.SetActive(false);
			m_gameUI.m_hudPopPanel.guideBlock.gameObject.SetActive(false);
			m_transStage1MoveTarget.gameObject.SetActive(true);

			
			
			UISprite[] sprites = m_gameUI.m_hudPopPanel.moveJoystick.GetComponentsInChildren<UISprite>();
			if(sprites != null)
			{
				for(int i = 0;i < sprites.Length;i++)
				{
					sprites[i].depth = mSpritesDepthMap[sprites[i]] ;
				}
			}
		}
	}

	/// <summary>
	/// Only the first tap during Stage_Shoot1 does anything; it drops the block, restores the fire
	/// button depths saved by Shoot1Start and shows the counter, e.g. "[0/4]".
	/// </summary>
	public void Click_ShootButton()
	{
		if(mCurStage == enLearnStage.Stage_Shoot1 && mGoShootIndicatorRoot.activeSelf)
		{
			mGoShootIndicatorRoot.SetActive(false);
			m_gameUI.m_hudPopPanel.guideBlock.gameObject.SetActive(false);
			
			UISprite[] sprites = m_gameUI.m_hudPopPanel.fireButton.GetComponentsInChildren<UISprite>();
			if(sprites != null)
			{
				for(int i = 0;i < sprites.Length;i++)
				{
					sprites[i].depth = mSpritesDepthMap[sprites[i]] ;
				}
			}
			
			string word = "Shoot these targets [" + (miStageShootEnemyTotalCount - m_lsTrainEnemies.Count).ToString() + "/" +miStageShootEnemyTotalCount + "]";;
			mStageKillInfo.text = word;
		}
	}

	/// <summary>
	/// Gated only on there being no live targets, not on the stage. It restores the gun-switch
	/// depths, spawns an Easy Type1 target at each change-weapon point, and then switches to
	/// Stage_ChangeWeapon so EnemyKilled counts that wave.
	/// </summary>
	public void Click_ChangeWeapon()
	{

		if(m_lsTrainEnemies.Count == 0)
		{
			mGoChangeWeaponIndicatorRoot.SetActive(false);
			m_gameUI.m_hudPopPanel.guideBlock.gameObject.SetActive(false);
			
			UISprite[] sprites = m_gameUI.m_hudPopPanel.gunSwitchButton.GetComponentsInChildren<UISprite>();
			if(sprites != null)
			{
				for(int i = 0;i < sprites.Length;i++)
				{
					sprites[i].depth = mSpritesDepthMap[sprites[i]] ;
				}
			}

			for(int i = 0;i < m_v3SpawnPositionChangeWeaponList.Length; i++)
			{
				Vector3 position = Vector3.zero;
				Vector2 v2bound = Vector2.zero;
				position = m_v3SpawnPositionChangeWeaponList[i].transform.position;
				// Bounds are world x values centred on the point; at x = 5 with width 4 the target
				// is held to (3, 7).
				v2bound = new Vector2(m_v3SpawnPositionChangeWeaponList[i].transform.position.x - m_v3SpawnPositionChangeWeaponList[i].m_fWidth/2,m_v3SpawnPositionChangeWeaponList[i].transform.position.x + m_v3SpawnPositionChangeWeaponList[i].m_fWidth/2);
				DataConfig.TrainEnemyCfg.enTrainEnemyType szType = DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type1;


				DataConfig.TrainEnemyCfg cfg =  ConfigManager.Instance().GetDataConfig().GetTrainEnemyCfg(szType,TrainEnemyTriggerScript.enTrainEnemyTriggerDifficultyLevel.Easy);

				SpawnTrainEnemy(cfg,position,v2bound);
			}

			// The total is taken after spawning, so the counter starts at "[0/n]" where n is the
			// number of spawn points.
			miStageShootEnemyTotalCount = m_lsTrainEnemies.Count;

			mCurStage = enLearnStage.Stage_ChangeWeapon;
			
			mChangeWeaponPanel.gameObject.SetActive(false);
			
			string word = "Shoot these targets [" + (miStageShootEnemyTotalCount - m_lsTrainEnemies.Count).ToString() + "/" +miStageShootEnemyTotalCount + "]";;
			mStageKillInfo.text = word;
		}
	}

	/// <summary>
	/// Sets up the first real match, a team deathmatch with the room name "NEWBIE" and the
	/// first-battle flag set, hides the game UI and loads the RoomUI scene.
	/// </summary>
	public void ClickOKButton()
	{
		GameApp.GetInstance().GetGameData().CurPlayMode = GamePlayMode.DeathMatch_Team_ShaLu;
		Hola_RoomUI_ForUser.mTempName = "NEWBIE"; 

		GameApp.GetInstance().GetGameData().mbLearnFirstBattle = true;
		m_gameUI.gameObject.SetActive(false);

		GameApp.GetInstance().SetLoadMap(false);
		Application.LoadLevel("RoomUI");
	}

	/// <summary>
	/// Called by the first "Well Done" fade. It shows the shoot panel and guide block, lifts the
	/// fire button sprites to 51, and spawns a Normal Type1 target at each shoot point. The counter
	/// text stays empty until Click_ShootButton fills it.
	/// </summary>
	public void Shoot1Start()
	{
		mCurStage = enLearnStage.Stage_Shoot1;
		mStartPanel.gameObject.SetActive(false);
		mMovePanel.gameObject.SetActive(false);
		mShootPanel.gameObject.SetActive(true);
		mChangeWeaponPanel.gameObject.SetActive(false);
		
		m_gameUI.m_hudPopPanel.guideBlock.gameObject.SetActive(true);
		
		UISprite[] sprites = m_gameUI.m_hudPopPanel.fireButton.GetComponentsInChildren<UISprite>();
        if(sprites != null)
        {
            for(int i = 0;i < sprites.Length;i++)
            {
                mSpritesDepthMap[sprites[i]] = sprites[i].depth;
                sprites[i].depth = 51;
            }
        }


		for(int i = 0;i < m_v3SpawnPositionShootList.Length; i++)
		{
			Vector3 position = Vector3.zero;
			Vector2 v2bound = Vector2.zero;
			position = m_v3SpawnPositionShootList[i].transform.position;
			v2bound = new Vector2(m_v3SpawnPositionShootList[i].transform.position.x - m_v3SpawnPositionShootList[i].m_fWidth/2,m_v3SpawnPositionShootList[i].transform.position.x + m_v3SpawnPositionShootList[i].m_fWidth/2);
			DataConfig.TrainEnemyCfg.enTrainEnemyType szType = DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type1;
			DataConfig.TrainEnemyCfg cfg =  ConfigManager.Instance().GetDataConfig().GetTrainEnemyCfg(szType,TrainEnemyTriggerScript.enTrainEnemyTriggerDifficultyLevel.Normal);
		
			SpawnTrainEnemy(cfg,position,v2bound);
		}

		miStageShootEnemyTotalCount = m_lsTrainEnemies.Count;
		
		mStageKillInfo.text = string.Empty;
	}

	/// <summary>
	/// Spawns the second wave by index as Type1, Type2, Type1; any point past the third gets Type1.
	/// </summary>
	public void Shoot2Start()
	{
		mCurStage = enLearnStage.Stage_Shoot2;
		
		DataConfig.TrainEnemyCfg.enTrainEnemyType[] szTypeArray = new DataConfig.TrainEnemyCfg.enTrainEnemyType[]{DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type1,DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type2,DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type1};
		for(int i = 0;i < m_v3SpawnPositionShoot2List.Length; i++)
		{
			Vector3 position = Vector3.zero;
			Vector2 v2bound = Vector2.zero;
			position = m_v3SpawnPositionShoot2List[i].transform.position;
			v2bound = new Vector2(m_v3SpawnPositionShoot2List[i].transform.position.x - m_v3SpawnPositionShoot2List[i].m_fWidth/2,m_v3SpawnPositionShoot2List[i].transform.position.x + m_v3SpawnPositionShoot2List[i].m_fWidth/2);
			DataConfig.TrainEnemyCfg.enTrainEnemyType szType = DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type1;
			if(szTypeArray.Length > i)
				szType = szTypeArray[i];
			DataConfig.TrainEnemyCfg cfg =  ConfigManager.Instance().GetDataConfig().GetTrainEnemyCfg(szType,TrainEnemyTriggerScript.enTrainEnemyTriggerDifficultyLevel.Normal);
			
			SpawnTrainEnemy(cfg,position,v2bound);
		}

		miStageShootEnemyTotalCount = m_lsTrainEnemies.Count;

		string word = "Shoot these targets [" + (miStageShootEnemyTotalCount - m_lsTrainEnemies.Count).ToString() + "/" +miStageShootEnemyTotalCount + "]";;
		mStageKillInfo.text = word;
	}

	/// <summary>
	/// Opens the change-weapon step; no targets exist until Click_ChangeWeapon spawns them.
	/// </summary>
	public void ChangeWeaponStart()
	{
		mStartPanel.gameObject.SetActive(false);
		mMovePanel.gameObject.SetActive(false);
		mShootPanel.gameObject.SetActive(false);
		mChangeWeaponPanel.gameObject.SetActive(true);
		
		mCurStage = enLearnStage.Stage_ChangeWeapon;
		
		m_gameUI.m_hudPopPanel.guideBlock.gameObject.SetActive(true);
		
		UISprite[] sprites = m_gameUI.m_hudPopPanel.gunSwitchButton.GetComponentsInChildren<UISprite>();
		if(sprites != null)
		{
			for(int i = 0;i < sprites.Length;i++)
			{
				mSpritesDepthMap[sprites[i]] = sprites[i].depth;
				// Unlike the other stages, this raises by 51 relative to the saved depth rather
				// than to a fixed 51, e.g. a depth of 10 becomes 61.
				sprites[i].depth = mSpritesDepthMap[sprites[i]] + 51;
			}
		}
	}

	/// <summary>
	/// The stage check makes any second call do nothing. It shows the reload and jump buttons
	/// disabled but highlighted, swaps to the final panel and opens the popup.
	/// </summary>
	public void OtherFuncStart()
	{
		if(mCurStage != enLearnStage.Stage_ShowOtherFunc)
		{
			mCurStage = enLearnStage.Stage_ShowOtherFunc;
			
			m_gameUI.m_hudPopPanel.m_weaponReloadButton.gameObject.SetActive(true);
			m_gameUI.m_hudPopPanel.m_weaponReloadButton.isEnabled = false;
			UISprite[] sprites1 = m_gameUI.m_hudPopPanel.m_weaponReloadButton.GetComponentsInChildren<UISprite>();
			if(sprites1 != null)
			{
				for(int i = 0;i < sprites1.Length;i++)
				{
					mSpritesDepthMap[sprites1[i]] = sprites1[i].depth;
					sprites1[i].depth = mSpritesDepthMap[sprites1[i]] + 51;
				}
			}

			m_gameUI.m_hudPopPanel.m_jumpButton.gameObject.SetActive(true);
			m_gameUI.m_hudPopPanel.m_jumpButton.isEnabled = false;
			UISprite[] sprites2 = m_gameUI.m_hudPopPanel.m_jumpButton.GetComponentsInChildren<UISprite>();
			if(sprites2 != null)
			{
				for(int i = 0;i < sprites2.Length;i++)
				{
					mSpritesDepthMap[sprites2[i]] = sprites2[i].depth;
					sprites2[i].depth = mSpritesDepthMap[sprites2[i]] + 51;
				}
			}
			
			
			mChangeWeaponPanel.gameObject.SetActive(false);
			mShowOtherPanel.gameObject.SetActive(true);
			mCommonPopPanel.Open(true);
			mCommonPopPanel.m_titleText.text = string.Empty;
			mCommonPopPanel.m_descText.text = "You can try other functions in real battles.\nNow grab your gun and join a battle!!";
			// Routes the popup's OK button to ClickOKButton on this GameObject by method name.
			UIButtonMessage uiBtnMeg = mCommonPopPanel.m_okButton.gameObject.AddComponent<UIButtonMessage>();
			uiBtnMeg.target = this.gameObject;
			uiBtnMeg.functionName = "ClickOKButton";
		}

	}
}
