/*
 * Holds the per-match scene state for the local player: the camera, the master Player, and lists
 * of pickup items, portals and scene shields that are found by integer ID. Init must run first: it
 * loads the game data, finds the main camera and the GameUI, picks an equipment set (which
 * daily-task limits can override), builds the player and attaches an input controller.
 * ChangeEquipSet records the new slot, saves it, publishes player info to the network and raises a
 * flag. CheckChangeEquipSet later consumes that flag and rebuilds the player when the slot differs
 * from the one last built. DoLogic forwards frame updates to the player, and HandleHitResult turns
 * hit results into task messages and floating damage text.
 */
using UnityEngine;
using System.Collections.Generic;
using TNetSdk;

namespace BrariVex
{
    public class GameScene
    {
        protected BaseCameraScript camera = null;

        protected Player mMasterPlayer;

		protected List<PickupItemScript> items = new List<PickupItemScript>();

		/// <summary>
		/// Starts at -1 so that the first GetSpawnItemIndex call increments it to 0.
		/// </summary>
		protected int spawnItemIndexFactor = -1;

		protected List<PortalScript> portals = new List<PortalScript>();

		protected List<SceneShieldScript> sceneShields = new List<SceneShieldScript>();

		protected PlayingState playingState;

        GameData gameData = null;

        public Hola_GameUI_ForUser GameUI = null;
        
        public GameScene() {}

        public BaseCameraScript GetCamera()
        {
            return camera;
        }

        public PlayingState PlayingState
        {
            get { return playingState; }
            set { playingState = value; }
        }

        public Player GetPlayer()
        {
            return mMasterPlayer;
        }

        public bool IsMaster ( Player player )
        {
            return mMasterPlayer == player;
        }

        public List<PickupItemScript> Items
        {
            get { return items; }
            set { items = value; }
        }
		
		/// <summary>
		/// Each call advances the shared counter and returns counter * 8 + seat id. For example,
		/// the second call with seat 3 gives 1 * 8 + 3 = 11. Indexes from different seats stay
		/// distinct only while playerSitId is in 0..7.
		/// </summary>
		public int GetSpawnItemIndex(int playerSitId)
		{
			spawnItemIndexFactor ++;
			return spawnItemIndexFactor * 8 + playerSitId;
		}
		
		/// <summary>
		/// Builds a new list of IDs in list order, so the result is empty when there are no items.
		/// </summary>
		public List<int> GetItemIDs()
		{
			List<int> IDs = new List<int>();
			foreach (PickupItemScript item in items)
			{
				IDs.Add(item.ID);
			}
			
			return IDs;
		}
		
        public bool ContainsItem(int itemId)
        {
            foreach (PickupItemScript item in items)
            {
                if (item.ID == itemId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Linear search that returns the first item with a matching ID, or null when none matches.
        /// </summary>
        public PickupItemScript GetItem(int itemId)
        {
            foreach (PickupItemScript item in items)
            {
                if (item.ID == itemId)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Destroys each item's GameObject and then empties the list. Unity defers the actual
        /// destruction to the end of the frame, so the objects still exist until then.
        /// </summary>
        public void ClearItems()
        {
            if (items.Count > 0)
            {
                foreach (PickupItemScript item in items)
                {
                    GameObject.Destroy(item.gameObject);
                }

                items.Clear();
            }
        }



        public List<PortalScript> Portals
        {
            get { return portals; }
            set { portals = value; }
        }

        /// <summary>
        /// The Contains check keeps each portal reference at most once. Matching is by reference,
        /// so two different portals with the same ID can both be added.
        /// </summary>
        public void AddPortal(PortalScript portal)
        {
            if (!portals.Contains(portal))
            {
                portals.Add(portal);
            }
        }

        public void RemovePortal(PortalScript portal)
        {
            if (portals.Contains(portal))
            {
                portals.Remove(portal);
            }
        }

        public PortalScript GetPortal(int portalID)
        {
            foreach (PortalScript portal in portals)
            {
                if (portal.ID == portalID)
                {
                    return portal;
                }
            }

            return null;
        }

        public bool ContainsPortal(int portalID)
        {
            foreach (PortalScript portal in portals)
            {
                if (portal.ID == portalID)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Same pattern as ClearItems: the portal GameObjects are destroyed and the list is
        /// emptied.
        /// </summary>
        public void ClearPortals()
        {
            if (portals.Count > 0)
            {
                foreach (PortalScript portal in portals)
                {
                    GameObject.Destroy(portal.gameObject);
                }

                portals.Clear();
            }
        }

        public List<SceneShieldScript> SceneShields
        {
            get { return sceneShields; }
            set { sceneShields = value; }
        }

        /// <summary>
        /// As with portals, duplicates are rejected by reference, not by ID.
        /// </summary>
        public void AddSceneShield(SceneShieldScript shield)
        {
            if (!sceneShields.Contains(shield))
            {
                sceneShields.Add(shield);
            }
        }

        public void RemoveSceneShield(SceneShieldScript shield)
        {
            if (sceneShields.Contains(shield))
            {
                sceneShields.Remove(shield);
            }
        }

        public SceneShieldScript GetSceneShield(int shieldID)
        {
            foreach (SceneShieldScript shield in sceneShields)
            {
                if (shield.ID == shieldID)
                {
                    return shield;
                }
            }

            return null;
        }
		
		
        /// <summary>
        /// Acts only when the slot differs from the saved current slot. It saves, then pushes the
        /// player info, but does not rebuild the player. That is left to CheckChangeEquipSet
        /// through the isChanageEquipSet flag.
        /// </summary>
        public void ChangeEquipSet( EquipSetSlot slot ) 
        {
            if (slot != gameData.CurrentEquipSlot)
            {
                isChanageEquipSet = true;
                gameData.CurrentEquipSlot = slot;

                GameApp.GetInstance().Save(false);
               
                SFSObject sfsObj = new SFSObject();

                // The E_PlayerInfo user variable carries the level as an int, the device ID, the
                // KD value, the country and the serialized current equipment set.
                sfsObj.PutInt("Level", (int)gameData.Level);
                sfsObj.PutUtfString("DeviceID", gameData.DeviceID);
                sfsObj.PutFloat("KD", gameData.GetKDValue());
                sfsObj.PutUtfString("Country", gameData.CountryName);
                sfsObj.PutUtfString("EquipSet", gameData.CurrentEquipSet.DataToString());

                TNetManager.Instance().SetUserVariable(TNetUserVarType.E_PlayerInfo, sfsObj);
            }
        }

        /// <summary>
        /// Set by ChangeEquipSet and cleared by Init and CheckChangeEquipSet.
        /// </summary>
        private bool isChanageEquipSet = false;
        /// <summary>
        /// The slot the current player was built from, assigned in Init and after each rebuild.
        /// </summary>
        private EquipSetSlot lastEquipSetSlot;
        /// <summary>
        /// Returns true only when it rebuilt the player. The flag is cleared even when the slot is
        /// unchanged, so switching from A to B and back to A between two checks causes no rebuild.
        /// </summary>
        public bool CheckChangeEquipSet()
        {
            if (isChanageEquipSet)
            {
                isChanageEquipSet = false;
                if (lastEquipSetSlot != gameData.CurrentEquipSlot)
                {
                    // The same Player instance is destroyed and then re-initialized rather than
                    // replaced.
                    mMasterPlayer.Destroy();

                    GameObject playerPrefabPlayer = PrefabCache.Load<GameObject>("Player/Player");

                    

                    // Uses the saved current set as it is. The daily-task substitutions made in
                    // Init are not applied on this path.
                    EquipSet curSet = new EquipSet(gameData.CurrentEquipSet);

                    mMasterPlayer.SetEquipSet(curSet);

                    mMasterPlayer.Init(playerPrefabPlayer, "Player", false, true);

                    lastEquipSetSlot = gameData.CurrentEquipSlot;

                    // The old PlayerObject is gone, so the camera must be retargeted to the new
                    // one.
                    camera.SetTarget(mMasterPlayer.PlayerObject.transform);

                    // An input controller already held by the Player is kept. Otherwise the one
                    // from GameUI is used.
                    if (mMasterPlayer.InputController == null)
					{
                        mMasterPlayer.InputController = GameUI.CurInputController;
                    }

                    // The rebuilt player object must carry a NetworkTransformSender, or the next
                    // call fails on null.
                    NetworkTransformSender sender = mMasterPlayer.PlayerObject.GetComponent(typeof(NetworkTransformSender)) as NetworkTransformSender;
                    sender.StartSendTransform();
                    
                    ((TPSSimpleCameraScript)camera).ForceSetAngleH( true, mMasterPlayer.GetTransform().rotation.eulerAngles.y);
                    
                    GameUI.OnPlayerChangeEquip ();
                    return true;
                }
            }
            return false;
        }

        public void Init( int index )
        {
            Application.targetFrameRate = 60;
            // Fetched first because the equipment choice below reads it.
            gameData = GameApp.GetInstance().GetGameData();

            GameObject prefabCacheObject = new GameObject("PrefabCache");
            prefabCacheObject.AddComponent<PrefabCache>();

            GameObject newObj = new GameObject("UI2DTextContainer");
            UI2DTextContainer ui2dContainer = newObj.AddComponent<UI2DTextContainer>();
            ui2dContainer.Init();

            // The scene must contain active objects named "Main Camera" and "GameUI". Find returns
            // null otherwise, and the GetComponent calls then throw.
            GameObject cameraObj = GameObject.Find("Main Camera");

            // Stored as BaseCameraScript, but CheckChangeEquipSet casts it back to
            // TPSSimpleCameraScript.
            camera = cameraObj.GetComponent<TPSSimpleCameraScript>();

            GameObject gameUIObj = GameObject.Find("GameUI");
            GameUI = gameUIObj.GetComponent<Hola_GameUI_ForUser>();
            GameUI.Init();

            isChanageEquipSet = false;

            GameObject playerPrefab = PrefabCache.Load< GameObject >("Player/Player");

            mMasterPlayer = new Player();
            EquipSet curSet = new EquipSet(gameData.CurrentEquipSet);

            //如果有强制使用examples的profession，则设置強制profession
            Profession.ProfessionType DailyTaskLimitProfession = gameData.GetDailyTaskLimitProfession();
            // With a profession limit, slots are scanned in enum order and the first one whose
            // equipped profession matches is used. If none matches, curSet stays the current set.
            if (DailyTaskLimitProfession != Profession.ProfessionType.None)
            {
                foreach(EquipSetSlot textSlot in System.Enum.GetValues(typeof(EquipSetSlot)))
                {
                    Profession.ProfessionType testProfession = gameData.GetEquippedProfession(textSlot);
                    if (testProfession == DailyTaskLimitProfession)
                    {
                        curSet = new EquipSet(gameData.GetEquipSet(textSlot));
                        break;
                    }
                }
            }
            else
            {
                //如果有强制使用examples的武器，則设置強制武器
                List<WeaponInfo> DailyTaskLimitWeapons = gameData.GetDailyTaskLimitWeapons(); ;
                // With a weapon limit, the Normal slot's set is forced and stripped, and then the
                // limited weapons are equipped in list order, with index i going to WeaponSlot i.
                // For example, two weapons fill slots 0 and 1. isSelectedForBattle is set only
                // when a switch to the Normal copy happens.
                if (DailyTaskLimitWeapons.Count > 0)
                {
                    if (curSet.Slot != EquipSetSlot.Normal)
                    {
                        curSet = new EquipSet(gameData.GetEquipSet(EquipSetSlot.Normal));
                        curSet.isSelectedForBattle = true;
                    }
                    curSet.UnEquipWeapons();
                    for (int i = 0; i < DailyTaskLimitWeapons.Count; i++)
                    {
                        curSet.EquipWeapon((WeaponSlot)i, DailyTaskLimitWeapons[i].category, DailyTaskLimitWeapons[i].m_WeaponLevel);
                    }
                }
            }

            

            mMasterPlayer.SetEquipSet(curSet);

            mMasterPlayer.Init( playerPrefab , "Player", false, false); 

            // Taken from curSet, which can differ from gameData.CurrentEquipSlot when a limit
            // chose another slot. In that case the next flagged CheckChangeEquipSet rebuilds the
            // player.
            lastEquipSetSlot = curSet.Slot;

            camera.Init();
            camera.SetTarget(mMasterPlayer.PlayerObject.transform);

            // Both camera types get an identical TPSInputController. Other camera types get no
            // controller assigned here.
            if (camera.GetCameraType() == CameraType.TPSCamera) 
            {
                TPSInputController tpsIC = new TPSInputController();

                tpsIC.Init();

                mMasterPlayer.InputController = tpsIC;
            }
            else if (camera.GetCameraType() == CameraType.TopWatchingCamera)
            {
                TPSInputController tpsIC = new TPSInputController();

                tpsIC.Init();

                mMasterPlayer.InputController = tpsIC;
            }
            
            // Called only for its side effect; the return value is discarded.
            SceneHitParticleManager.Instance();
            
            playingState = PlayingState.GamePlaying;
        }

        public void DoLogic( float deltaTime )
        {
            mMasterPlayer.DoLogic( deltaTime );
        }

        public void CreateUI2DText(string text, Vector3 position, UI2DTextContainer.enUI2DTextType type, bool isWorldPosition = true)
        {
            UI2DTextContainer.Instance().CreateUI2DText( text, position, type, isWorldPosition);
        }

        /// <summary>
        /// A null hitProperty does nothing. In the text, evasion takes precedence ("Miss" with the
        /// normal style), then crit, then headshot. For example, 37.8 damage floors to "37", and a
        /// non-crit headshot shows "*37". A crit headshot shows the plain crit text but still sends
        /// the headshot task messages.
        /// </summary>
        public void HandleHitResult(PlayerHitProperty hitProperty, Vector3 position)
        {
            if (hitProperty != null)
            {
                if (hitProperty.m_bHeadShot)
                {
                    GameApp.GetInstance().GetGameData().HandleTaskMessage(Task.enTaskMessageType.TaskMessage_HeadshotOnce);
                    // The daily-task headshot message is sent only while a daily task is active
                    // and it has a weapon limit.
                    if (GameApp.GetInstance().GetGameData().m_CurDailyTask != null && GameApp.GetInstance().GetGameData().IsHaveDailyTaskLimitWeapon() == true)
                    {
                        GameApp.GetInstance().GetGameData().m_CurDailyTask.HandleTaskMessage(DailyTask.enDailyTaskMessageType.DailyTaskMessage_HeadshotKillOnce);
                    }
                }
                if (hitProperty.m_bHitBeyondInvisible)
                {
                    GameApp.GetInstance().GetGameData().HandleTaskMessage(Task.enTaskMessageType.TaskMessage_HitInvisiblePlayer);
                }
                string DamageStr = Mathf.FloorToInt(hitProperty.m_Damage).ToString();
                UI2DTextContainer.enUI2DTextType damageType = UI2DTextContainer.enUI2DTextType.TYPE_DELETEBLOOD;
                if (hitProperty.m_bEvasion == true)
                {
                    DamageStr = "Miss";
                }
                else if (hitProperty.m_bCrit == true)
                {
                    damageType = UI2DTextContainer.enUI2DTextType.TYPE_DELETEMUCHBLOOD;
                }
                else if (hitProperty.m_bHeadShot == true)
                {
                    damageType = UI2DTextContainer.enUI2DTextType.TYPE_DELETEBLOOD_HEADSHOT;
                    DamageStr = "*" + DamageStr;
                }

                UI2DTextContainer.Instance().CreateUI2DText(DamageStr, position, damageType, true);
            }
        }
    }
}
