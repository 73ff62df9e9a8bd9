/*
 * Drives the gift screen: a lottery shelf paid with tokens or crystals, a spending-based bonus
 * panel and a timed-item panel, switched by three right-hand buttons. Start waits for game data
 * and runs a version check; only after the check's callback allows entry does it set up the three
 * RightInfoObj panels and split the configured lottery items into normal and rare pools, dropping
 * rare items the player already owns. Click handlers route into OnStockingLottery, which picks an
 * item, grants it or converts it to gold, shows the result panels and saves. Update closes the
 * spin animation after 2.5 s and clears a 0.5 s click lock.
 */
using UnityEngine;
using System.Collections;
using BrariVex;
using static BrariVex.DataConfig;
using System.Collections.Generic;
using System;

public class Hola_ChristmasGiftUI : MonoBehaviour
{
    public TUIButtonSelect ButtonIAP;                               //右侧 iap 选择
    public TUIButtonSelect ButtonStocking;                          //右侧 袜子切换按钮
    public TUIButtonSelect ButtonTiming;                            //右侧 时间切换按钮

    public Hola_TopGeneralUI TopGeneralUI;

    public RightInfoObj InfoStocking;
    public RightInfoObj InfoIAP;
    public RightInfoObj InfoTiming;

    public Halo_LoadObjectUI LoadObjectUI;
    public Hola_CommonPopPanel PopPanel;                            //通用弹出面板
    public Hola_CommonPopPanelTip PopPanelTip;                      //通用弹出面板 tip版 

    public Halo_WeaponUpdatePopPanel PopLotteryAnimation;           //显示的抽奖动画页面
    public Halo_WeaponUpdatePopPanel GetGiftPopPanel;               //调到黑店物品页面

    /// <summary>
    /// The particle system is found under the child "roulette" in Awake; ShowLotteryAnimation plays
    /// it and records lotterAnimationStartTime, which Update compares against to stop it.
    /// </summary>
    private ParticleSystem lotteryAnimation;                        //抽奖动画
    private float lotterAnimationStartTime;                         //抽奖动画开始播放时间

    private GameData gameData;

    public enum SelectedInfo
    {
        Stocking,
        IAP,
        Timing
    }

    /// <summary>
    /// Both pools are filled in Start from the same config list, split on IsRare; the rare pool
    /// only shrinks, as owned or won items are removed by CheckRareLotteryItems.
    /// </summary>
    private List<LotteryCfg> lotteryCfgsNormal;
    private List<LotteryCfg> lotteryCfgsRare;

    /// <summary>
    /// A spin costs 30 tokens or 30 crystals; each missing token can be bought for 800 gold, so
    /// holding 12 means 18 missing and 14 400 gold.
    /// </summary>
    public const int VoucherNeedForOneLottery = 30;
    public const int CrystalNeedForOneLottery = 30;
    public const int GoldToVoucherRatio = 800;

    /// <summary>
    /// Only CheckVersionCallBack sets this, and Start waits on it, so nothing past the version
    /// check is initialised until the callback accepts.
    /// </summary>
    private bool isEnterUI = false;
    private SelectedInfo selectedInfo = SelectedInfo.Stocking;
    public SelectedInfo GetSelectedInfo
    {
        get { return selectedInfo; }
    }

    /// <summary>
    /// Set by GetLottery to "avatar", "weapon" or "props" and passed to the shop scene by the look
    /// button; a SpinTokenBox prize leaves it unchanged.
    /// </summary>
    private string currentGiftType = string.Empty;

    /// <summary>
    /// −1 means no click is locked; an accepted spin click stores Time.time, further spin clicks
    /// are ignored, and Update resets the value 0.5 s later.
    /// </summary>
    private float clickLotteryStartTime = -1;
    // Use this for initialization
    void Awake()
    {
        // Handlers are bound by class and method name strings, so renaming any Click_ method
        // silently breaks its button.
        CommonModule_TUIMisc.AddInvokeEvent(GetGiftPopPanel.m_okButton, this.gameObject, this.GetType().Name, "Click_GetGiftPopOKButton", null);
        CommonModule_TUIMisc.AddInvokeEvent(GetGiftPopPanel.m_cancelButton, this.gameObject, this.GetType().Name, "Click_GetGiftPopLookButton", null);
        CommonModule_TUIMisc.AddInvokeEvent(PopPanel.m_okButton, this.gameObject, this.GetType().Name, "Click_PopPanelOK", null);
        CommonModule_TUIMisc.AddInvokeEvent(PopPanelTip.m_okButton, this.gameObject, this.GetType().Name, "Click_PopPanelTipOK", null);
        CommonModule_TUIMisc.AddInvokeEvent(PopPanelTip.m_yesButton, this.gameObject, this.GetType().Name, "Click_PopPanelTipYes", null);
        CommonModule_TUIMisc.AddInvokeEvent(PopPanelTip.m_noButton, this.gameObject, this.GetType().Name, "Click_PopPanelTipNo", null);
        CommonModule_TUIMisc.AddInvokeEvent(InfoStocking.TipButton, this.gameObject, this.GetType().Name, "Click_LotteryTipButton", null);

        // The panels stay disabled until Start has initialised them, so the timing panel's Update
        // does not run while its parentUI and gameData are still unset.
        InfoStocking.enabled = false;
        InfoIAP.enabled = false;
        InfoTiming.enabled = false;

        lotteryAnimation = PopLotteryAnimation.transform.Find("roulette").GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// The coroutine yields one frame per loop: first until GameApp has game data, and then until
    /// the version callback sets isEnterUI. If entry is refused, the rest never runs.
    /// </summary>
    IEnumerator Start()
    {
        while (GameApp.GetInstance().GetGameData() == null)
        {
            yield return 0;
        }
        gameData = GameApp.GetInstance().GetGameData();
        CheckVersion();
        while (!isEnterUI)
        {
            yield return 0;
        }
        InfoStocking.enabled = true;
        InfoIAP.enabled = true;
        InfoTiming.enabled = true;
        InfoStocking.InitStockingInfo(gameData);
        InfoIAP.InitIapInfo(gameData);
        InfoTiming.InitTimingInfo(gameData);
        lotteryCfgsNormal = new List<LotteryCfg>();
        lotteryCfgsRare = new List<LotteryCfg>();
        // Each configured item goes into exactly one pool, based on its IsRare flag.
        foreach (LotteryCfg cfg in ConfigManager.Instance().GetDataConfig().GetLotteryInfos())
        {
            if (cfg.IsRare)
            {
                lotteryCfgsRare.Add(cfg);
            }
            else
            {
                lotteryCfgsNormal.Add(cfg);
            }
        }
        // Pruning happens before the first display, so owned rare items are removed from both the
        // pool and the shelf.
        CheckRareLotteryItems();
        selectedInfo = SelectedInfo.Stocking;
        ButtonStocking.SetSelected(true);
        ButtonIAP.SetSelected(false);
        ButtonTiming.SetSelected(false);
        UpdateRightInfo();
    }
    void Update()
    {
        // The spin effect always runs for 2.5 s regardless of the prize; HideLotterAnimation then
        // reveals the prize animation.
        if (lotteryAnimation.isPlaying && Time.time - lotterAnimationStartTime >= 2.5f)
        {
            HideLotterAnimation();
        }
        // Releases the spin click lock 0.5 s after the last accepted click.
        if (clickLotteryStartTime > 0)
        {
            if (Time.time - clickLotteryStartTime > 0.5f)
            {
                clickLotteryStartTime = -1;
            }
        }
    }


    public void CheckVersion()
    {
        // The loading image stays up until CheckVersionCallBack hides it, which only happens when
        // entry is allowed.
        GameObject go = (GameObject)GameObject.Instantiate(new GameObject("_CheckVersion"));
        CheckVersionScript checkVersion = go.AddComponent<CheckVersionScript>();
        checkVersion.SetCallBack(CheckVersionCallBack);
        LoadObjectUI.ShowLoadImage(true);
    }

    /// <summary>
    /// Outcomes are checked in order (connection error, then new version, then maintenance), and
    /// only the first one applies. The "NOTICE" title set for error and maintenance is what
    /// Click_PopPanelOK uses to send the player back to the map; the empty title set for a new
    /// version makes it open the store URL instead.
    /// </summary>
    private void CheckVersionCallBack(CheckVersionScript.CheckVersionResult result)
    {
        bool enterGame = true;
        if (result.Error)
        {
            PopPanel.Open(true);
            PopPanel.SetTitle("NOTICE");
            PopPanel.SetDescription("Connection Error!");
            enterGame = false;
        }
        else if (result.HaveNewVersion)
        {
            PopPanel.Open(true);
            PopPanel.SetTitle(string.Empty);
            PopPanel.SetDescription("An updated version is required to continue playing.");
            // A required update resets the stored "LoginTimes" counter to 0.
            PlayerPrefs.SetInt("LoginTimes", 0);
            enterGame = false;
        }
        else if (result.IsServerMaintain)
        {
            PopPanel.Open(true);
            // During maintenance the OK button is hidden, so the notice cannot be dismissed from
            // this panel.
            PopPanel.ShowOkbutton(false);
            PopPanel.SetTitle("NOTICE");
            PopPanel.SetDescription(result.ServerMaintainContent);
            enterGame = false;
        }
        // Entry is allowed only when none of the three branches fired.
        isEnterUI = enterGame;
        if (isEnterUI)
        {
            LoadObjectUI.ShowLoadImage(false);
        }

    }

    private void UpdateRightInfo()
    {
        if (selectedInfo == SelectedInfo.Stocking)
        {
            InfoStocking.gameObject.SetActive(true);
            InfoIAP.gameObject.SetActive(false);
            InfoTiming.gameObject.SetActive(false);
        }
        else if (selectedInfo == SelectedInfo.IAP)
        {
            InfoStocking.gameObject.SetActive(false);
            InfoIAP.gameObject.SetActive(true);
            InfoTiming.gameObject.SetActive(false);
        }
        else if (selectedInfo == SelectedInfo.Timing)
        {
            InfoStocking.gameObject.SetActive(false);
            InfoIAP.gameObject.SetActive(false);
            InfoTiming.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// RealID is cast to the enum of the item's category; any category other than Avatar, Weapon or
    /// Prop counts as not owned, so such items are never converted to gold or pruned.
    /// </summary>
    private bool CheckLotteryItemAlreadyOwn(LotteryCfg checkCfg)
    {
        if (checkCfg.RealCategory == LotteryCfg.Category.Avatar)
        {
            BrariVex.Avatar.AvatarType type = (BrariVex.Avatar.AvatarType)checkCfg.RealID;
            return gameData.ContainsAvatar(type);
        }
        else if (checkCfg.RealCategory == LotteryCfg.Category.Weapon)
        {
            WeaponCategory type = (WeaponCategory)checkCfg.RealID;
            return gameData.ContainsWeapon(type);
        }
        else if (checkCfg.RealCategory == LotteryCfg.Category.Prop)
        {
            Props.enPropsType type = (Props.enPropsType)checkCfg.RealID;
            return gameData.ContainsProps(type);
        }
        return false;
    }

    /// <summary>
    /// Matching types are collected first and removed in a second pass, so the pool is not changed
    /// while it is being enumerated; each pass removes only the first entry of that type.
    /// </summary>
    private void CheckRareLotteryItems()
    {
        List<LotteryCfg.LotteryItemType> removeTypes = new List<LotteryCfg.LotteryItemType>();
        foreach (LotteryCfg cfg in lotteryCfgsRare)
        {
            if (CheckLotteryItemAlreadyOwn(cfg))
            {
                removeTypes.Add(cfg.type);
            }
        }
        foreach (LotteryCfg.LotteryItemType type in removeTypes)
        {
            foreach (LotteryCfg lcfg in lotteryCfgsRare)
            {
                if (lcfg.type == type)
                {
                    lotteryCfgsRare.Remove(lcfg);
                    break;
                }
            }
        }
        // The same type list removes the matching cells from the shelf panel.
        InfoStocking.UpdateScrollerObjects(removeTypes);
    }

    /// <summary>
    /// For Avatar, Weapon and Prop, the item is granted immediately through gameData and the result
    /// panel shows both OK and look buttons. For SpinTokenBox nothing is granted here: the amount
    /// goes into the panel's count label, and Click_GetGiftPopOKButton adds it as gold. Other
    /// categories show nothing.
    /// </summary>
    private void GetLottery(LotteryCfg getCfg, bool isCrystal)
    {
        if (getCfg.RealCategory == LotteryCfg.Category.Avatar)
        {
            gameData.BuyAvatar((BrariVex.Avatar.AvatarType)getCfg.RealID, true);
            BrariVex.Avatar.AvatarInfo info = ConfigManager.Instance().GetDataConfig().GetAvatarInfo((BrariVex.Avatar.AvatarType)getCfg.RealID, 0);
            Hola_UIDataCenter.WeaponUpdate wu = new Hola_UIDataCenter.WeaponUpdate();
            wu.icon = info.m_IconName;
            wu.iconAndBgColor = Color.white;
            GetGiftPopPanel.gameObject.SetActive(true);
            GetGiftPopPanel.SetUpdateData(wu);
            GetGiftPopPanel.m_cancelButton.gameObject.SetActive(true);
            GetGiftPopPanel.m_cancelButton.Reset();
            GetGiftPopPanel.m_okButton.gameObject.SetActive(true);
            GetGiftPopPanel.m_okButton.Reset();
            // With both buttons visible, OK is moved to x = −50 so it sits beside the look button.
            GetGiftPopPanel.m_okButton.transform.localPosition = new Vector3(-50, GetGiftPopPanel.m_okButton.transform.localPosition.y, GetGiftPopPanel.m_okButton.transform.localPosition.z);
            GetGiftPopPanel.m_BlockMesh.color = new Color(1f, 1f, 1f, 0.5f);
            GetGiftPopPanel.transform.Find("Icon/count").gameObject.SetActive(false);
            currentGiftType = "avatar";
        }
        else if (getCfg.RealCategory == LotteryCfg.Category.Weapon)
        {
            gameData.BuyWeapon((WeaponCategory)getCfg.RealID, 0, true);
            WeaponInfo info = ConfigManager.Instance().GetDataConfig().GetWeaponInfo((WeaponCategory)getCfg.RealID, 0);
            Hola_UIDataCenter.WeaponUpdate wu = new Hola_UIDataCenter.WeaponUpdate();
            wu.icon = info.m_IconName;
            wu.iconAndBgColor = Color.white;
            GetGiftPopPanel.gameObject.SetActive(true);
            GetGiftPopPanel.SetUpdateData(wu);
            GetGiftPopPanel.m_cancelButton.gameObject.SetActive(true);
            GetGiftPopPanel.m_cancelButton.Reset();
            GetGiftPopPanel.m_okButton.gameObject.SetActive(true);
            GetGiftPopPanel.m_okButton.Reset();
            GetGiftPopPanel.m_okButton.transform.localPosition = new Vector3(-50, GetGiftPopPanel.m_okButton.transform.localPosition.y, GetGiftPopPanel.m_okButton.transform.localPosition.z);
            GetGiftPopPanel.m_BlockMesh.color = new Color(1f, 1f, 1f, 0.5f);
            GetGiftPopPanel.transform.Find("Icon/count").gameObject.SetActive(false);
            currentGiftType = "weapon";
        }
        else if (getCfg.RealCategory == LotteryCfg.Category.Prop)
        {
            gameData.BuyProps((BrariVex.Props.enPropsType)getCfg.RealID, true);
            Props.PropsInfo info = ConfigManager.Instance().GetDataConfig().GetPropsInfo((BrariVex.Props.enPropsType)getCfg.RealID);
            Hola_UIDataCenter.WeaponUpdate wu = new Hola_UIDataCenter.WeaponUpdate();
            wu.icon = info.m_IconName;
            wu.iconAndBgColor = Color.white;
            GetGiftPopPanel.gameObject.SetActive(true);
            GetGiftPopPanel.SetUpdateData(wu);
            GetGiftPopPanel.m_cancelButton.gameObject.SetActive(true);
            GetGiftPopPanel.m_cancelButton.Reset();
            GetGiftPopPanel.m_okButton.gameObject.SetActive(true);
            GetGiftPopPanel.m_okButton.Reset();
            GetGiftPopPanel.m_okButton.transform.localPosition = new Vector3(-50, GetGiftPopPanel.m_okButton.transform.localPosition.y, GetGiftPopPanel.m_okButton.transform.localPosition.z);
            GetGiftPopPanel.m_BlockMesh.color = new Color(1f, 1f, 1f, 0.5f);
            GetGiftPopPanel.transform.Find("Icon/count").gameObject.SetActive(false);
            currentGiftType = "props";
        }
        else if (getCfg.RealCategory == LotteryCfg.Category.SpinTokenBox)
        {
            // The gold value depends on the currency spent: CrystalToCash for a crystal spin,
            // VoucherToCash for a token spin.
            int giftMoney = isCrystal ? getCfg.CrystalToCash : getCfg.VoucherToCash;
            Hola_UIDataCenter.WeaponUpdate wu = new Hola_UIDataCenter.WeaponUpdate();
            wu.icon = "giftMoney";
            wu.iconAndBgColor = Color.white;
            GetGiftPopPanel.gameObject.SetActive(true);
            GetGiftPopPanel.SetUpdateData(wu);
            GetGiftPopPanel.m_cancelButton.gameObject.SetActive(false);
            GetGiftPopPanel.m_cancelButton.Reset();
            GetGiftPopPanel.m_okButton.gameObject.SetActive(true);
            GetGiftPopPanel.m_okButton.Reset();
            // With only OK shown, it is centred at x = 0.
            GetGiftPopPanel.m_okButton.transform.localPosition = new Vector3(0, GetGiftPopPanel.m_okButton.transform.localPosition.y, GetGiftPopPanel.m_okButton.transform.localPosition.z);
            GetGiftPopPanel.m_BlockMesh.color = new Color(1f, 1f, 1f, 0.5f);
            GetGiftPopPanel.transform.Find("Icon/count").gameObject.SetActive(true);
            GetGiftPopPanel.transform.Find("Icon/count").GetComponent<TUILabel>().Text = giftMoney.ToString();
        }
    }

    /// <summary>
    /// Used when the drawn item is already owned. The gift panel shows only the icon, with no
    /// buttons and a fully transparent blocker, and HideLotterAnimation closes it through an
    /// animation event. The tip panel then shows the item, gold and arrow textures with goldNum in
    /// the count label. The gold itself is added only when the tip's OK is pressed.
    /// </summary>
    private void LotteryToGold(LotteryCfg cfg, int goldNum)
    {
        string[] textures = new string[3];
        if (cfg.RealCategory == LotteryCfg.Category.Avatar)
        {
            BrariVex.Avatar.AvatarInfo info = ConfigManager.Instance().GetDataConfig().GetAvatarInfo((BrariVex.Avatar.AvatarType)cfg.RealID, 0);
            textures[0] = info.m_IconName;
            Hola_UIDataCenter.WeaponUpdate wu = new Hola_UIDataCenter.WeaponUpdate();
            wu.icon = info.m_IconName;
            wu.iconAndBgColor = Color.white;
            GetGiftPopPanel.gameObject.SetActive(true);
            GetGiftPopPanel.SetUpdateData(wu);
            GetGiftPopPanel.m_okButton.gameObject.SetActive(false);
            GetGiftPopPanel.m_cancelButton.gameObject.SetActive(false);
            // Zero blocker alpha keeps this panel visually light, since it closes itself without
            // input.
            GetGiftPopPanel.m_BlockMesh.color = new Color(1f, 1f, 1f, 0f);
            GetGiftPopPanel.transform.Find("Icon/count").gameObject.SetActive(false);
        }
        else if (cfg.RealCategory == LotteryCfg.Category.Weapon)
        {
            WeaponInfo info = ConfigManager.Instance().GetDataConfig().GetWeaponInfo((WeaponCategory)cfg.RealID, 0);
            textures[0] = info.m_IconName;
            Hola_UIDataCenter.WeaponUpdate wu = new Hola_UIDataCenter.WeaponUpdate();
            wu.icon = info.m_IconName;
            wu.iconAndBgColor = Color.white;
            GetGiftPopPanel.gameObject.SetActive(true);
            GetGiftPopPanel.SetUpdateData(wu);
            GetGiftPopPanel.m_okButton.gameObject.SetActive(false);
            GetGiftPopPanel.m_cancelButton.gameObject.SetActive(false);
            GetGiftPopPanel.m_BlockMesh.color = new Color(1f, 1f, 1f, 0f);
            GetGiftPopPanel.transform.Find("Icon/count").gameObject.SetActive(false);
        }
        else if (cfg.RealCategory == LotteryCfg.Category.Prop)
        {
            Props.PropsInfo info = ConfigManager.Instance().GetDataConfig().GetPropsInfo((BrariVex.Props.enPropsType)cfg.RealID);
            textures[0] = info.m_IconName;
            Hola_UIDataCenter.WeaponUpdate wu = new Hola_UIDataCenter.WeaponUpdate();
            wu.icon = info.m_IconName;
            wu.iconAndBgColor = Color.white;
            GetGiftPopPanel.gameObject.SetActive(true);
            GetGiftPopPanel.SetUpdateData(wu);
            GetGiftPopPanel.m_okButton.gameObject.SetActive(false);
            GetGiftPopPanel.m_cancelButton.gameObject.SetActive(false);
            GetGiftPopPanel.m_BlockMesh.color = new Color(1f, 1f, 1f, 0f);
            GetGiftPopPanel.transform.Find("Icon/count").gameObject.SetActive(false);
        }

        // textures[2] = "JIANTOU-l" is the marker Click_PopPanelTipOK checks before paying out the
        // count label as gold.
        PopPanelTip.Open(true);
        PopPanelTip.SetDescription("Since you already own this item, it has automatically been converted into gold for you.");
        textures[1] = "giftMoney";
        textures[2] = "JIANTOU-l";
        PopPanelTip.SetTextures(textures);
        PopPanelTip.m_textures[1].transform.localPosition = new Vector3(52, PopPanelTip.m_textures[1].transform.localPosition.y, PopPanelTip.m_textures[1].transform.localPosition.z);
        PopPanelTip.m_textures[1].transform.Find("count").GetComponent<TUILabel>().Text = goldNum.ToString();
    }

    private void ShowLotteryAnimation()
    {
        PopLotteryAnimation.ShowUp();
        lotteryAnimation.Play();
        lotterAnimationStartTime = Time.time;
        TAudioUtil.PlayAudio(PopLotteryAnimation.gameObject, "UI_bonus_spin_lp");
    }

    /// <summary>
    /// The prize animation and sound play only if GetLottery or LotteryToGold activated the gift
    /// panel.
    /// </summary>
    private void HideLotterAnimation()
    {
        lotteryAnimation.Stop();
        lotteryAnimation.Clear();
        PopLotteryAnimation.Close();

        if (GetGiftPopPanel.gameObject.activeInHierarchy)
        {
            AnimationUtil.PlayAnimate(GetGiftPopPanel.m_iconImage.transform.parent.gameObject, "LotteryAnim", WrapMode.Once);
            TAudioUtil.PlayAudio(GetGiftPopPanel.gameObject, "UI_bonus_get");
            // Both buttons are hidden only in the LotteryToGold layout; there, a one-shot handler
            // closes the panel when the animation event fires, clearing itself first so it runs
            // once.
            if (!GetGiftPopPanel.m_okButton.gameObject.activeInHierarchy && !GetGiftPopPanel.m_cancelButton.gameObject.activeInHierarchy)
            {
                GetGiftPopPanel.m_iconImage.transform.parent.GetComponent<AnimationEventManager>().onEvent = () =>
                {
                    GetGiftPopPanel.m_iconImage.transform.parent.GetComponent<AnimationEventManager>().onEvent = null;
                    GetGiftPopPanel.gameObject.SetActive(false);
                };
            }
        }
    }

    /// <summary>
    /// LotteryCount counts spins since the last rare prize. Below LotteryCfg.Time, only normal
    /// prizes are drawn. At or above it, a roll against PriorProbability decides rare versus
    /// normal: success resets the count to 0, while failure pins it at Time so the next spin rolls
    /// again. If no rare items remain, the count resets to 0 and a normal prize is drawn. The
    /// caller deducts the currency after this method returns.
    /// </summary>
    private void OnStockingLottery(bool isCrystal)
    {
        gameData.LotteryCount++;
        bool showNormalLottery = false;
        bool showRareLottery = false;
        if (gameData.LotteryCount < LotteryCfg.Time)
        {
            showNormalLottery = true;
        }
        else
        {
            if (lotteryCfgsRare.Count > 0)
            {
                // Range(0, 100) on ints yields 0 to 99, so priorRand lies in 0.00..0.99.
                float priorRand = UnityEngine.Random.Range(0, 100) / 100.0f;
                if (priorRand < LotteryCfg.PriorProbability)
                {
                    showRareLottery = true;
                    gameData.LotteryCount = 0;
                }
                else
                {
                    showNormalLottery = true;
                    gameData.LotteryCount = LotteryCfg.Time;
                }
            }
            else
            {
                gameData.LotteryCount = 0;
                showNormalLottery = true;
            }
        }
        if (showNormalLottery)
        {
            float totalProb = 0;
            // Cumulative draw: with probabilities 0.5, 0.3 and 0.2, rand = 0.65 passes the first
            // total (0.5) and stops at the second (0.8), so the second item wins. If the
            // probabilities sum to no more than rand, the loop ends with no prize and no
            // animation, but the save below still runs.
            float rand = UnityEngine.Random.Range(0, 1000) / 1000.0f;
            for (int i = 0; i < lotteryCfgsNormal.Count; i++)
            {
                totalProb += lotteryCfgsNormal[i].Probability;
                if (rand < totalProb)
                {
                    // An owned normal item is converted into its gold value rather than granted
                    // again.
                    if (CheckLotteryItemAlreadyOwn(lotteryCfgsNormal[i]))
                    {
                        int goldNum = isCrystal ? lotteryCfgsNormal[i].CrystalToCash : lotteryCfgsNormal[i].VoucherToCash;
                        LotteryToGold(lotteryCfgsNormal[i], goldNum);
                    }
                    else
                    {
                        GetLottery(lotteryCfgsNormal[i], isCrystal);
                    }
                    ShowLotteryAnimation();
                    break;
                }
            }
            GameApp.GetInstance().Save(false);
        }
        if (showRareLottery)
        {
            // Every remaining rare item has an equal 1/n share: with 4 items, randIndex = 0.6
            // passes 0.25 and 0.5 and stops at 0.75, picking the third.
            int randCount = lotteryCfgsRare.Count;
            float rareRand = 1.0f / randCount;
            float rand = 0;
            float randIndex = UnityEngine.Random.Range(0, 1000) / 1000.0f;
            for (int i = 0; i < lotteryCfgsRare.Count; i++)
            {
                rand += rareRand;
                if (randIndex < rand)
                {
                    GetLottery(lotteryCfgsRare[i], isCrystal);
                    // Re-running the ownership check right after the grant removes the won item
                    // from the rare pool and from the shelf.
                    CheckRareLotteryItems();
                    ShowLotteryAnimation();
                    break;
                }
            }
            GameApp.GetInstance().Save(true);
        }
    }

    #region NGUI event
    /// <summary>
    /// Only event type 2 is handled: it repositions the slider to follow the scroller and hides the
    /// floating tip button.
    /// </summary>
    private void OnScroll(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 2)
        {
            InfoStocking.UpdateSlider();
            InfoStocking.TipButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The tab is chosen by the pressed control's name suffix; a name matching none of the three
    /// leaves the selection unchanged but still refreshes the panels.
    /// </summary>
    private void OnSelectInfo(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == TUIMeshText.INPUT_DOWN)
        {
            TAudioUtil.PlayAudio(gameObject, "UI_moveon");
            if (control.gameObject.name.EndsWith("stocking"))
            {
                selectedInfo = SelectedInfo.Stocking;
            }
            else if (control.gameObject.name.EndsWith("iap"))
            {
                selectedInfo = SelectedInfo.IAP;
            }
            else if (control.gameObject.name.EndsWith("timing"))
            {
                selectedInfo = SelectedInfo.Timing;
            }
            UpdateRightInfo();
        }
    }

    /// <summary>
    /// Spins are paid with gameData.HalloweenCake. If there are enough, the spin runs first and 30
    /// are deducted after it. Otherwise a prompt offers to buy the shortfall with gold; its Yes
    /// handler completes the purchase.
    /// </summary>
    private void OnClickStockingVoucher(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == TUIMeshText.INPUT_RELEASE)
        {
            // Taps inside the 0.5 s lock window are dropped.
            if (clickLotteryStartTime > 0)
            {
                return;
            }
            clickLotteryStartTime = Time.time;
            TAudioUtil.PlayAudio(gameObject, "UI_click");
            if (gameData.HalloweenCake >= VoucherNeedForOneLottery)
            {
                OnStockingLottery(false);
                gameData.ReduceHalloweenCake(VoucherNeedForOneLottery);
                InfoStocking.UpdateMoneyInfo();
            }
            else
            {
                // Example: holding 7 means 23 missing, priced at 23 × 800 = 18 400 gold, which
                // goes into the prompt and its count label.
                int needVoucherNum = VoucherNeedForOneLottery - gameData.HalloweenCake;
                int needGoldNum = needVoucherNum * GoldToVoucherRatio;
                PopPanelTip.Open(false);
                PopPanelTip.SetDescription("You need {color:FFFF0200}" + needVoucherNum + "{color} more Spin Tokens to go for a spin. Buy them now for " + needGoldNum + " gold?");
                string[] textures = new string[3] { string.Empty, "giftMoney", string.Empty };
                PopPanelTip.SetTextures(textures);
                PopPanelTip.m_textures[1].transform.localPosition = new Vector3(0, PopPanelTip.m_textures[1].transform.localPosition.y, PopPanelTip.m_textures[1].transform.localPosition.z);
                PopPanelTip.m_textures[1].transform.Find("count").GetComponent<TUILabel>().Text = needGoldNum.ToString();
            }
        }
    }

    /// <summary>
    /// Crystal spins have no purchase prompt: too few crystals only plays the bank animation on the
    /// top bar.
    /// </summary>
    private void OnClickStockingCrystal(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == TUIMeshText.INPUT_RELEASE)
        {
            if (clickLotteryStartTime > 0)
            {
                return;
            }
            clickLotteryStartTime = Time.time;
            TAudioUtil.PlayAudio(gameObject, "UI_click");
            // If enough crystals are held, the spin runs first and 30 crystals are deducted
            // afterwards.
            if (gameData.Crystal < CrystalNeedForOneLottery)
            {
                TopGeneralUI.PlayBankCircleAnimation();
            }
            else
            {
                OnStockingLottery(true);
                gameData.ReduceCrystal(CrystalNeedForOneLottery);
            }
        }
    }

    private void OnClickStockingInfo(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == TUIMeshText.INPUT_RELEASE)
        {
            TAudioUtil.PlayAudio(gameObject, "UI_click");
            PopPanelTip.Open(true);
            PopPanelTip.SetDescription("In all modes, there's a chance to drop a Spin Token each time you kill an enemy. Collect Spin Tokens and try your luck " +
                "for big rewards.");
            PopPanelTip.SetTextures(new string[3] { string.Empty, string.Empty, string.Empty });
            PopPanelTip.m_textures[1].transform.Find("count").GetComponent<TUILabel>().Text = string.Empty;
        }
    }

    /// <summary>
    /// The count label is active only in the SpinTokenBox layout, so only that prize adds gold
    /// here; the label text must parse as an integer.
    /// </summary>
    private void Click_GetGiftPopOKButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == TUIMeshText.INPUT_RELEASE)
        {
            TAudioUtil.PlayAudio(gameObject, "UI_click");
            var countTransform = GetGiftPopPanel.transform.Find("Icon/count");
            if (countTransform != null && countTransform.gameObject.activeInHierarchy)
            {
                int count = int.Parse(countTransform.GetComponent<TUILabel>().Text);
                gameData.AddGold(count, true);
            }
            GetGiftPopPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the shop on the tab recorded in currentGiftType by the last GetLottery.
    /// </summary>
    private void Click_GetGiftPopLookButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == TUIMeshText.INPUT_RELEASE)
        {
            TAudioUtil.PlayAudio(gameObject, "UI_click_top");
            SceneSwitchManager.CreateSceneSwitch("ChristmasGiftUI_NGUI", "ShopUI_NGUI", currentGiftType);
            TopGeneralUI.FadeOut("ShopUI_NGUI", true);
        }
    }

    /// <summary>
    /// The "NOTICE" title comes from the connection-error and maintenance branches and returns the
    /// player to the map; the new-version branch leaves the title empty, so OK opens the app store
    /// URL from the data config instead.
    /// </summary>
    private void Click_PopPanelOK(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == TUIMeshText.INPUT_RELEASE)
        {
            TAudioUtil.PlayAudio(gameObject, "UI_click");
            if (PopPanel.m_titleText.Text == "NOTICE")
            {
                PopPanel.Close();
                TopGeneralUI.FadeOut("MapUI_NGUI", false);
            }
            else
            {
                string url = ConfigManager.Instance().GetDataConfig().GetAppITunesURL();
                Application.OpenURL(url);
                PopPanel.Close();
            }
        }
    }

    /// <summary>
    /// This handler fires on INPUT_DOWN, while the other navigation handlers fire on INPUT_RELEASE.
    /// </summary>
    private void OnClickIAPCheck(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == TUIMeshText.INPUT_DOWN)
        {

            TAudioUtil.PlayAudio(gameObject, "UI_click_top");
            SceneSwitchManager.CreateSceneSwitch("ChristmasGiftUI_NGUI", "ShopUI_NGUI", "weapon");
            TopGeneralUI.FadeOut("ShopUI_NGUI", true);
        }
    }

    private void OnClickSantaButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == TUIMeshText.INPUT_RELEASE)
        {

            TAudioUtil.PlayAudio(gameObject, "UI_click_top");
            SceneSwitchManager.CreateSceneSwitch("ChristmasGiftUI_NGUI", "ShopUI_NGUI", "avatar");
            TopGeneralUI.FadeOut("ShopUI_NGUI", true);
        }
    }
    private void OnClickSantaHatButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == TUIMeshText.INPUT_RELEASE)
        {

            TAudioUtil.PlayAudio(gameObject, "UI_click_top");
            SceneSwitchManager.CreateSceneSwitch("ChristmasGiftUI_NGUI", "DailyTaskUI", "santaHat");
            TopGeneralUI.FadeOut("DailyTaskUI", true);
        }
    }
    private void OnClickMechanicalEyeButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == TUIMeshText.INPUT_RELEASE)
        {

            TAudioUtil.PlayAudio(gameObject, "UI_click_top");
            SceneSwitchManager.CreateSceneSwitch("ChristmasGiftUI_NGUI", "ShopUI_NGUI", "props");
            TopGeneralUI.FadeOut("ShopUI_NGUI", true);
        }
    }
    private void Click_PopPanelTipOK(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == TUIMeshText.INPUT_RELEASE)
        {
            TAudioUtil.PlayAudio(gameObject, "UI_click");
            PopPanelTip.Close();
            // Only tips opened by LotteryToGold carry this texture, so OK on other tips pays
            // nothing.
            if (PopPanelTip.m_textures[2].m_texture == "JIANTOU-l")
            {
                int goldNum = int.Parse(PopPanelTip.m_textures[1].transform.Find("count").GetComponent<TUILabel>().Text);
                gameData.AddGold(goldNum, true);
            }
        }
    }

    /// <summary>
    /// Buys the missing tokens: the shortfall is priced at 800 gold per token. If the gold is
    /// there, it is deducted, the spin runs, and every held token is then consumed. Example:
    /// holding 12 costs 14 400 gold and leaves 0 tokens.
    /// </summary>
    private void Click_PopPanelTipYes(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == TUIMeshText.INPUT_RELEASE)
        {
            TAudioUtil.PlayAudio(gameObject, "UI_click");
            PopPanelTip.Close();
            int needVoucherNum = VoucherNeedForOneLottery - gameData.HalloweenCake;
            int needGoldNum = needVoucherNum * GoldToVoucherRatio;
            if (gameData.Gold >= needGoldNum)
            {
                // The price is recomputed with the same formula, before the spin or the token
                // deduction changes HalloweenCake.
                gameData.ReduceGold((VoucherNeedForOneLottery - gameData.HalloweenCake) * GoldToVoucherRatio);
                OnStockingLottery(false);
                gameData.ReduceHalloweenCake(gameData.HalloweenCake);
                InfoStocking.UpdateMoneyInfo();
            }
            else
            {
                TopGeneralUI.PlayBankCircleAnimation();
            }
        }
    }

    private void Click_PopPanelTipNo(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == TUIMeshText.INPUT_RELEASE)
        {
            TAudioUtil.PlayAudio(gameObject, "UI_click");
            PopPanelTip.Close();
        }
    }

    /// <summary>
    /// Only cells carrying LotteryObjScript react; the tip button is moved 30 units above the cell
    /// and 0.5 units nearer the camera on z.
    /// </summary>
    private void Click_LotteryObject(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == TUIMeshText.INPUT_RELEASE)
        {
            LotteryObjScript lob = control.gameObject.GetComponent<LotteryObjScript>();
            if(lob!=null)
            {
                TAudioUtil.PlayAudio(gameObject, "UI_click");
                InfoStocking.TipButton.gameObject.SetActive(true);
                InfoStocking.TipButton.transform.position = control.transform.position + new Vector3 (0, 30, -0.5f);
            }
        }
    }

    private void Click_LotteryTipButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == TUIMeshText.INPUT_RELEASE)
        {
            int childCount = InfoStocking.Scroller.scrollObject.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform child = InfoStocking.Scroller.scrollObject.transform.GetChild(i);
                // The tip button was placed at the clicked cell's world x, so an x match within
                // 0.0001 finds that cell among the shelf's children.
                if (Math.Abs(child.position.x - control.transform.position.x) < 0.0001f)
                {
                    LotteryObjScript lob = child.GetComponent<LotteryObjScript>();
                    if (lob != null)
                    {
                        TAudioUtil.PlayAudio(gameObject, "UI_click_top");
                        string type = string.Empty;
                        if (lob.LotteryCategory == LotteryCfg.Category.Avatar)
                        {
                            type = "avatar";
                        }
                        else if (lob.LotteryCategory == LotteryCfg.Category.Weapon)
                        {
                            type = "weapon";
                        }
                        else if (lob.LotteryCategory == LotteryCfg.Category.Prop)
                        {
                            type = "props";
                        }
                        // Cells of other categories map to no shop tab, so nothing happens.
                        if (!string.IsNullOrEmpty(type))
                        {
                            SceneSwitchManager.CreateSceneSwitch("ChristmasGiftUI_NGUI", "ShopUI_NGUI", type);
                            TopGeneralUI.FadeOut("ShopUI_NGUI", true);
                        }
                    }
                }
            }
        }
    }

    #endregion
}
