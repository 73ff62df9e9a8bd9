/*
    Description:    Hola_EndUI.cs  
                    End Scene after game end
*/
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Drives the match results screen. Awake sets up the top bar, hides both popups and hooks up the
/// button handlers. The Start coroutine waits two frames, reads the round rows and the summary from
/// m_endForUser, builds one list cell per row and fills in the task panel. If the controller
/// reports a level-up, it also shows the reward panel and the continue button, plays a scale
/// animation that chains into the star animations, and plays a sound. The unlock list is read last,
/// and each continue click takes one entry from its front.
/// </summary>
public class Hola_EndUI : MonoBehaviour {
    public TUIMeshSprite m_taskBGImage = null;              // 任务背景图片
    public TUIMeshSprite m_taskSelectBGImage = null;        // 任务选择背景图片
    public TUIMeshSprite m_taskSelectImage = null;          // 是否任务完成      
    public TUILabel m_labelKills   = null;                  // 击杀数
    public TUILabel m_lablePoints  = null;                  // 占点数
    public TUILabel m_taskDescText = null;                  // 任务Label
    public TUILabel m_taskGoldText = null;                  // 金币Label
    public TUILabel m_taskExpText  = null;                  // 经验值Label
    public TUILabel m_taskGoldValueText = null;             // 金币值
    public TUILabel m_taskExpValueText  = null;             // 经验值
    public TUILabel m_levelUpGold    = null;                // 升级奖励金币
    public TUILabel m_LevelUpCrystal = null;                // 升级奖励钻石

    public TUIRect m_endRect;                               // 回合裁剪区域
    public TUIFont m_redFont = null;                        // 红方字体
    public TUIFont m_blueFont = null;                       // 蓝方字体
    public TUIScrollList m_endScrollList = null;            // 数据列表滚动条
    public GameObject m_endPrefab   = null;                 // 回合数据预制
    public Hola_CommonBGUI m_commonBG = null;               // 公用底板UI
    public Hola_TopGeneralUI m_topGeneral = null;           // 通用顶部UI
    public Halo_ItemUnlockPopPanel m_itemUnlockPopPanel = null; // 物品解锁显示UI
    public TUIButtonClick m_updateContinueButton = null;    // 升级继续按钮
    public GameObject m_updateGameObject = null;            // 升级后物体
    public GameObject[] m_starGameObject = null;            // 升星物体
    public Hola_CommonPopPanel m_commonPopPanel = null;     // 通用弹出框UI
    public Halo_LoadObjectUI m_loadUI = null;               // Load界面UI 
    public Halo_PlayerCardPopPanel m_playerCardPopPanel = null; // 玩家详情弹出框
    public Hola_EndUI_ForUser m_endForUser = null;          // Hola_EndUI控制器
/// <summary>
/// Stays null until InitializeData runs in Start, so SetEndData must not be called earlier.
/// </summary>
private List<Hola_UIDataCenter.EndData> m_endDataList = null; // 回合数据列表
private Hola_UIDataCenter.EndInfo m_endInfo = null;     // 结算数据
/// <summary>
/// Used as a queue: Click_ContinueButton shows element 0 and then removes it.
/// </summary>
private List<Hola_UIDataCenter.ItemUnlock> m_itemUnlockData = null; // 物品解锁数据

    /// <summary>
    /// 初始化顶部按钮及按钮消息
    /// </summary>
	private void Awake () {
        m_topGeneral.m_backButton.Disable(true);   // 通用界面：屏蔽顶部返回键
        m_topGeneral.m_bankButton.Activate(false); // 通用界面：屏蔽顶部添加金币键
        m_topGeneral.m_optionButton.Activate(false);// 通用界面：屏蔽顶部设置键
        // 添加升级继续按钮消息
        m_updateContinueButton.AddInvokeEvent(this.gameObject, GetType().Name, "Click_ContinueButton", null);
        m_commonPopPanel.Close();    // 隐藏弹出框
        m_playerCardPopPanel.Close() ;    // 隐藏玩家详情
        m_commonPopPanel.m_okButton.AddInvokeEvent(this.gameObject, GetType().Name, "Click_OKButton", null);
	}

    /// <summary>
    /// Each `yield return 0` waits one frame, so the data reads happen two frames after Start
    /// begins.
    /// </summary>
    IEnumerator Start() {
        yield return 0;
        yield return 0;
        // Must come before SetEndData and SetEndInfo, because both read the fields this fills.
        InitializeData();       // 初始化数据
        SetEndData();           // 显示回合数据
        SetEndInfo();           // 显示结算信息
        // Only online games hand the scroll list to the common background; every other game type
        // hides the whole background.
        if (m_endForUser.GetCurrentGameType() == Hola_UIDataCenter.GameType.TYPE_ONLINEGAME) {
            m_commonBG.SetScrollList(m_endScrollList); 
        } else {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_commonBG.gameObject, false);
        }

        // 默认隐藏升级继续按钮
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_updateContinueButton.gameObject, false);

        // 判断是否升级，若升级则显示升级金币，钻石物品，并有缩放显示操作
        int levelUpGold = 0, levelUpCrystal = 0;
        // Both counts start at 0 and IsLevelUp fills them through ref. With a gold reward of 500,
        // the label reads "X 500".
        if (m_endForUser.IsLevelUp(ref levelUpGold, ref levelUpCrystal)) {
            CommonModule_TUIMisc.SetLabel(m_levelUpGold, "X " + levelUpGold);
            CommonModule_TUIMisc.SetLabel(m_LevelUpCrystal, "X " + levelUpCrystal);

            CommonModule_TUIMisc.ShowGameObjectRecursively(m_updateGameObject, true);           // 显示升级物体
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_updateContinueButton.gameObject, true);   // 显示升级继续按钮
            PlayScaleAniamtion();                                                               // 执行缩放动画
            // 播放升级音效
            GameObject updateAudioObject = new GameObject("UI_update_character");
            updateAudioObject.transform.position = Vector3.zero;
            TAudioController updateAudio = updateAudioObject.AddComponent<TAudioController>();
            updateAudio.PlayAudio("UI_update_character");
        }

        // Runs after the continue button may already be visible, but still within the same Start
        // call.
        SetItemUnlockData();    // 解锁数据 
	}

    /// <summary>
    /// 设置此界面用于哪种界面（演示界面或战斗场景界面,即是否屏蔽某些信息)
    /// </summary>
    public void SetEndUIType(int type) {
        if (type == 1) {      // 表示演示界面
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_labelKills.gameObject, true);  // 显示击杀数
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_lablePoints.gameObject, false);// 屏蔽战点数
        } else if (type == 2) {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_labelKills.gameObject, false); // 屏蔽击杀数
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_lablePoints.gameObject, true); // 显示战点数
        }
    }

    /// <summary>
    /// 得到解锁数据（如物品，武器等列表）
    /// </summary>
    private void SetItemUnlockData() {
        m_itemUnlockData = m_endForUser.GetItemUnlockData();
    }

    private void Update() {

    }

    /// <summary>
    /// 得到回合数据Data，结算信息Data
    /// </summary>
    private void InitializeData() {
        m_endDataList = m_endForUser.GetEndData();
        m_endInfo = m_endForUser.GetEndInfo();
    }

    /// <summary>
    /// 设置结算信息界面
    /// </summary>
    private void SetEndInfo() {
        CommonModule_TUIMisc.SetLabel(m_taskDescText, m_endInfo.taskDesc);
        CommonModule_TUIMisc.SetLabel(m_taskGoldValueText, m_endInfo.taskGold.ToString());
        CommonModule_TUIMisc.SetLabel(m_taskExpValueText, m_endInfo.taskExp.ToString());
        // 判断是否任务完成
        if (m_endInfo.isFinish) {   // 完成任务
            CommonModule_TUIMisc.SetImage(m_taskBGImage, "TESHUCHENGJIU-LAN");
            CommonModule_TUIMisc.SetImage(m_taskSelectBGImage, "gouxuankuang1");
            m_taskDescText.Color = new Color(101f/255f, 174f/255f, 253f/255f);   // 字体颜色
            m_taskGoldText.Color = new Color(255f/255, 168f/255f, 0f);           // 字体颜色
            m_taskExpText.Color  = new Color(255f/255, 168f/255f, 0f);           // 字体颜色
            m_taskGoldValueText.Color = Color.white;                             // 字体颜色
            m_taskExpValueText.Color  = Color.white;                             // 字体颜色
        } else {                    // 未完成任务
            // In the unfinished branch the background images switch to their dark versions, the
            // check mark is hidden, and all five labels turn the same grey, 167/255 ≈ 0.655 per
            // channel.
            CommonModule_TUIMisc.SetImage(m_taskBGImage, "TESHUCHENGJIU-AN");
            CommonModule_TUIMisc.SetImage(m_taskSelectBGImage, "GOUXUANKUANG-AN");
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_taskSelectImage.gameObject, false); // 不显示勾

            m_taskDescText.Color = new Color(167f/255f, 167f/255f, 167f/255f);
            m_taskGoldText.Color = new Color(167f/255f, 167f/255f, 167f/255f);
            m_taskExpText.Color  = new Color(167f/255f, 167f/255f, 167f/255f);
            m_taskGoldValueText.Color = new Color(167f/255f, 167f/255f, 167f/255f);
            m_taskExpValueText.Color = new Color(167f/255f, 167f/255f, 167f/255f);
        }
    }

    /// <summary>
    /// 设置回合数据
    /// </summary>
    private void SetEndData() {
        // Builds one cell per entry. The loop index i becomes the button's click data, which lets
        // Click_ItemButton map a click back to its row.
        for (int i = 0; i < m_endDataList.Count; i++) {
            GameObject cell = Instantiate(m_endPrefab) as GameObject;
            // If instantiation returns null, or the cell has no Hola_EndDataUI, that row is
            // skipped and never added to the scroll list.
            if (cell != null) {
                // The clip rect is set only when m_endRect is assigned, and the cell is then
                // expected to carry a TUIClipBinder.
                if (m_endRect != null) {
                    cell.GetComponent<TUIClipBinder>().SetClipRect(m_endRect);  // 设置裁剪区域
                }
                Hola_EndDataUI cellUI = cell.GetComponent<Hola_EndDataUI>();    // 得到数据预制控制器Hola_EndDataUI
                if (cellUI != null) {
                    cellUI.m_itemButton.AddInvokeEvent(this.gameObject, GetType().Name, "Click_ItemButton", i);
                    cellUI.SetEndData(m_endDataList[i].iconName,      // 设置战旗
                                      m_endDataList[i].realName,      // 设置名称
                                      m_endDataList[i].killCount.ToString(),  // 设置击杀数
                                      m_endDataList[i].rewardExpString,       // 设置经验值
                                      m_endDataList[i].rewardGoldString,      // 设置金币
                                      m_endDataList[i].rewardGloryCount.ToString(), // 设置荣誉
                                      m_endDataList[i].isYourSelf,    // 是否是玩家自己
                                      m_endDataList[i].isWin ,        // 是否胜利
                                      m_endDataList[i].teamType,      // 队伍
                                      m_endDataList[i].teamType == 0 ? m_redFont : m_blueFont,    // 红方或蓝方
                                      m_endDataList[i].bp,            // bp
                                      m_endDataList[i].deltaBp);      // bp差值
                    m_endScrollList.Add(cellUI);    // 增加数据预制到滚动条中
                }
            }
        }
    }
    
    /// <summary>
    /// 显示Load界面
    /// </summary>
    public void ShowLoadingUI(bool bShow) {
        m_loadUI.ShowLoadImage(bShow);
    }

    /// <summary>
    /// 执行缩放动画
    /// </summary>
    private void PlayScaleAniamtion() {
        // Nothing animates if the level-up object has no CommonModule_CommonAnimation. In that
        // case EndScaleAnimation is never registered and the stars are not animated either.
        CommonModule_CommonAnimation scaleAnimation = m_updateGameObject.GetComponent<CommonModule_CommonAnimation>();
        if (scaleAnimation != null) {
            StartCoroutine(scaleAnimation.ScaleAnimation(m_updateGameObject, 0.6f, 0.05f, 1, 1, 1, false));  // 缩放动画
            // Registering EndScaleAnimation is what starts the star animations once this scale
            // animation finishes.
            scaleAnimation.AddEndAnimationEvent(new System.Action(EndScaleAnimation));    // 增加动画结束回调函数
        }   
    }

    /// <summary>
    /// 缩放动画结束后的升星缩放动画
    /// </summary>
    private void EndScaleAnimation() {
        // Each star with an animation component gets its own coroutine, and stars without one are
        // skipped.
        for (int i = 0; i < m_starGameObject.Length; i++) {
            CommonModule_CommonAnimation scaleAnimation = m_starGameObject[i].GetComponent<CommonModule_CommonAnimation>();
            if (scaleAnimation != null) {
                // Each star gets a separate random value between 0.7 and 1 for this argument,
                // where the level-up panel uses a fixed 0.6.
                StartCoroutine(scaleAnimation.ScaleAnimation(m_starGameObject[i], Random.Range(0.7f, 1f), 0.05f, 1, 1, 0.05f, true));	// 缩放动画
            }
        }   
    }

    /// <summary>
    /// 点击数据列表物品按钮
    /// </summary>
    private void Click_ItemButton(TUIControl control, int eventType, float wparam, float lparam, object data) {
        // Only MOUSE_DOWN does anything, and every other event type is ignored.
        if (eventType == (int)TUIEventType.MOUSE_DOWN) {
            // The data is the boxed loop index i that SetEndData registered for this cell.
            int index = (int)data;
            m_endForUser.OnClickItemButton(index);  // 得到点击回合数据物品信息
        }
    }

    /// <summary>
    /// 点击升级继续按钮
    /// </summary>
    private void Click_ContinueButton(TUIControl control, int eventType, float wparam, float lparam, object data) {
        // Each press hides the level-up panel if it is still shown, then shows the next unlock.
        // With two unlocks, press 1 shows A, press 2 shows B, and press 3 hides the button and
        // closes the unlock panel. Any exception is caught and its message and stack trace are
        // logged.
        try {
            if (eventType == (int)TUIEventType.MOUSE_DOWN) {
                // 判断升星物体是否显示
                if (m_updateGameObject.activeInHierarchy) {
                    CommonModule_TUIMisc.ShowGameObjectRecursively(m_updateGameObject, false); // 不显示升星物体
                }
                // 有解锁数据
                if (m_itemUnlockData.Count > 0) {
                    m_itemUnlockPopPanel.SetItemUnlockData(m_itemUnlockData[0]);   // 调用显示物品解锁界面
                    m_itemUnlockData.RemoveAt(0);
                } else {
                    CommonModule_TUIMisc.ShowGameObjectRecursively(m_updateContinueButton.gameObject, false);   // 关闭升级继续按钮
                    m_itemUnlockPopPanel.Close();
                }
            }
        } catch (System.Exception e) {
            Debug.LogError("Exception: Hola_EndUI.Click_ContinueButton() Exception: " + e.Message);
            Debug.LogError("Exception: Hola_EndUI.Click_ContinueButton() Exception: " + e.StackTrace);
        }
    }

    private void Click_NextButton(TUIControl control, int eventType, float wparam, float lparam, object data) {
        if (eventType == (int)TUIEventType.MOUSE_DOWN) {
            // Passes the press straight to the controller, which handles advancing to the next
            // level.
            m_endForUser.OnClickNextButton();   // 点击"下部"按钮，进行下个关卡
        }
    }

    private void Click_OKButton(TUIControl control, int eventType, float wparam, float lparam, object data) {
        if (eventType == (int)TUIEventType.MOUSE_DOWN) {
            // Only closes the common popup and takes no other action.
            m_commonPopPanel.Close();
        }
    }
}
