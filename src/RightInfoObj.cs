/*
 * Holds the scripts behind the gift screen's right-hand panels, plus a small audio helper.
 * RightInfoObj serves as each of three panels, each set up by its own Init method. The shelf
 * builds one clickable cell per configured lottery item and removes cells on request. The IAP
 * panel grants a bonus weapon, or reports progress toward it, from the total amount spent. The
 * timing panel polls a remaining count from GameClient once per second while its tab is selected.
 * LotteryObjScript_NGUI fills a single cell's sprites from a lottery config and hooks up its tip
 * button, and TAudioUtil plays a named sound through a TAudioController that it adds when needed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BrariVex;

#region 货架/限时/iap界面脚本

public class LotteryObjScript_NGUI : MonoBehaviour
{
    public BrariVex.DataConfig.LotteryCfg.LotteryItemType LotteryType;
    public BrariVex.DataConfig.LotteryCfg.Category LotteryCategory;

    public UISprite Image;
    public UISprite ImageBackground;
    public UISprite ShineGold;
    public UISprite ShineSilver;
    public UIImageButton TipButton = null;

    /// <summary>
    /// Icon choice depends on the item category. Avatar and weapon icons come from their info
    /// records, prop icons use cfg.Name directly, profession icons come from IconImage with a
    /// flatter 0.35 y scale, and everything else uses the gold icon. Background and shine follow
    /// imgBgColor: yellow shows gold, white shows silver, and any other value shows neither.
    /// </summary>
    public void SetParam(BrariVex.DataConfig.LotteryCfg cfg, MonoBehaviour script, ListItemCallbackBridge.Callback_ImageButton callBack)
    {
        LotteryType = cfg.type;
        LotteryCategory = cfg.RealCategory;

        if (cfg.RealCategory == BrariVex.DataConfig.LotteryCfg.Category.Avatar)
        {
            BrariVex.Avatar.AvatarInfo info = ConfigManager.Instance().GetDataConfig().GetAvatarInfo((BrariVex.Avatar.AvatarType)cfg.RealID, 0);
            Image.spriteName = info.m_IconName;
            Image.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        }
        else if (cfg.RealCategory == BrariVex.DataConfig.LotteryCfg.Category.Weapon)
        {
            WeaponInfo info = ConfigManager.Instance().GetDataConfig().GetWeaponInfo((WeaponCategory)cfg.RealID, 0);
            Image.spriteName = info.m_IconName;
            Image.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        }
        else if (cfg.RealCategory == BrariVex.DataConfig.LotteryCfg.Category.Prop)
        {
            Image.spriteName = cfg.Name;
            Image.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        }
        else if(cfg.RealCategory == BrariVex.DataConfig.LotteryCfg.Category.Profession)
        {
            BrariVex.Profession.ProfessionInfo info = ConfigManager.Instance().GetDataConfig().GetProfessionInfo((BrariVex.Profession.ProfessionType)cfg.RealID);
            Image.spriteName = info.IconImage;
            Image.transform.localScale = new Vector3(0.4f, 0.35f, 0.4f);
        }
        else
        {
            Image.spriteName = "giftMoney";
            Image.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        }

        if (cfg.imgBgColor == BrariVex.DataConfig.LotteryCfg.ImgBgColor.Yellow)
        {
            ImageBackground.spriteName = "MR_gold";
            ShineGold.gameObject.SetActive(true);
            ShineSilver.gameObject.SetActive(false);
        }
        else if (cfg.imgBgColor == BrariVex.DataConfig.LotteryCfg.ImgBgColor.White)
        {
            ImageBackground.spriteName = "MR_silver";
            ShineSilver.gameObject.SetActive(true);
            ShineGold.gameObject.SetActive(false);
        }
        else
        {
            ImageBackground.spriteName = "MR";
            ShineSilver.gameObject.SetActive(false);
            ShineGold.gameObject.SetActive(false);
        }

        // Each call adds a new ListItemCallbackBridge to the tip button, passing this cell as the
        // callback data.
        ListItemCallbackBridge bridge = TipButton.gameObject.AddComponent<ListItemCallbackBridge>();
        bridge.SetParam_ImageButton(TipButton, script, callBack, new object[] { this });
    }
}

///  用于商城下中间显示界面
public class RightInfoObj : MonoBehaviour
{

    #region 货架/限时/iap界面脚本

    /// <summary>
    /// Set by whichever Init method runs; parentUI is found through the "TUI" object, which must
    /// carry Hola_ChristmasGiftUI.
    /// </summary>
    private BrariVex.GameData gameData;
    private Hola_ChristmasGiftUI parentUI;

    //scroller用于 货架显示
    public TUIScrollerEx Scroller;
    public GameObject Slider;
    public GameObject Rect;
    public GameObject LotteryObj;
    public GameObject ButtonVoucher;
    public GameObject ButtonCrystal;
    public TUILabel VoucherCount;
    public TUIButtonClick TipButton;
    
	
    // <LotteryType, GameObject>
    private Dictionary<BrariVex.DataConfig.LotteryCfg.LotteryItemType, GameObject> lotterObjects = null;



    //用于限时显示界面
    public TUILabel IapHaveCount;
    public TUILabel IapTargetCount;
    public TUILabel Description;

    public TUILabel LeftCount;
    /// <summary>
    /// itemID picks the limited item queried from GameClient; deltaTime is the timing panel's poll
    /// timer, in seconds.
    /// </summary>
    private int itemLeftCount = 0;
    private int itemID = 1;
    private float deltaTime = 1f;

    // 用于初始化货架
    public void InitStockingInfo(BrariVex.GameData data)
    {
        // Runs once from Hola_ChristmasGiftUI.Start. Cells are created in reverse config order and
        // keyed by item type, which must be unique, because Dictionary.Add throws on a duplicate.
        gameData = data;
        parentUI = GameObject.Find("TUI").GetComponent<Hola_ChristmasGiftUI>();

        lotterObjects = new Dictionary<BrariVex.DataConfig.LotteryCfg.LotteryItemType, GameObject>();

        int index = 0;
        const float Width = 45f;
        // Cells sit 45 units apart along x from this offset: the first cell created (the last
        // config entry) is at x = −70, and the fourth is at −70 + 3 × 45 = 65.
        Vector3 offset = new Vector3(-70, -78.96f, 0);

        List<BrariVex.DataConfig.LotteryCfg> list = ConfigManager.Instance().GetDataConfig().GetLotteryInfos();
        for (int i = list.Count - 1; i >= 0; --i)
        {
            BrariVex.DataConfig.LotteryCfg cfg = list[i];
            GameObject go = GameObject.Instantiate(LotteryObj) as GameObject;
            go.name = "Lottery_" + cfg.type;
            go.transform.parent = Scroller.scrollObject.transform;

            // 根据idx，调整每个image的坐标
            go.transform.localPosition = new Vector3(index * Width, 0f, 0f) + offset;

            // Cells without LotteryObjScript are still placed and stored, but get no click event
            // or images.
            LotteryObjScript script = go.GetComponent<LotteryObjScript>();
            if (script != null)
            {
                // 添加点击按钮的事件，在写ui的脚本中向tui注册方法
                CommonModule_TUIMisc.AddInvokeEvent(go.GetComponent<TUIButtonClickEx>(), parentUI.gameObject,
                                                    parentUI.GetType().Name, "Click_LotteryObject", null);

                // 设置things显示出的image和背景，以及该物体的彩色光圈效果
                script.LotteryType = cfg.type;
                script.LotteryCategory = cfg.RealCategory;
                script.Image.gameObject.SetActive(true);

                // Each visible part is clipped to Rect, so cells scrolled outside the shelf area
                // are hidden.
                script.Image.m_showClipObj = Rect;
                script.ImageBackground.m_showClipObj = Rect;

                go.GetComponent<TUIButtonClickEx>().m_showClipObj = Rect;

                if (cfg.RealCategory == BrariVex.DataConfig.LotteryCfg.Category.Avatar)
                {
                    BrariVex.Avatar.AvatarInfo info = ConfigManager.Instance().GetDataConfig().GetAvatarInfo((BrariVex.Avatar.AvatarType)cfg.RealID, 0);
                    script.Image.texture = info.m_IconName;
                    script.Image.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                }
                else if (cfg.RealCategory == BrariVex.DataConfig.LotteryCfg.Category.Weapon)
                {
                    WeaponInfo info = ConfigManager.Instance().GetDataConfig().GetWeaponInfo((WeaponCategory)cfg.RealID, 0);
                    script.Image.texture = info.m_IconName;
                    script.Image.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                }
                else if (cfg.RealCategory == BrariVex.DataConfig.LotteryCfg.Category.Prop)
                {
                    BrariVex.Props.PropsInfo info = ConfigManager.Instance().GetDataConfig().GetPropsInfo((BrariVex.Props.enPropsType)cfg.RealID);
                    script.Image.texture = info.m_IconName;
                    script.Image.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                }
                else if (cfg.RealCategory == BrariVex.DataConfig.LotteryCfg.Category.Profession)
                {
                    BrariVex.Profession.ProfessionInfo info = ConfigManager.Instance().GetDataConfig().GetProfessionInfo((BrariVex.Profession.ProfessionType)cfg.RealID);
                    script.Image.texture = info.IconImage;
                    script.Image.transform.localScale = new Vector3(0.4f, 0.35f, 0.4f);
                }
                else
                {
                    script.Image.texture = "giftMoney";
                    script.Image.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                    // Cells of any category other than avatar, weapon, prop or profession cannot be clicked.
                    go.GetComponent<TUIButtonClickEx>().enabled = false;
                }

                if (cfg.imgBgColor == BrariVex.DataConfig.LotteryCfg.ImgBgColor.Yellow)
                {
                    script.ImageBackground.texture = "MR_gold";
                    script.ShineGold.gameObject.SetActive(true);
                    script.ShineGold.m_showClipObj = Rect;
                    script.ShineSilver.gameObject.SetActive(false);
                }
                else if (cfg.imgBgColor == BrariVex.DataConfig.LotteryCfg.ImgBgColor.White)
                {
                    script.ImageBackground.texture = "MR_silver";
                    script.ShineSilver.gameObject.SetActive(true);
                    script.ShineSilver.m_showClipObj = Rect;
                    script.ShineGold.gameObject.SetActive(false);
                }
                else
                {
                    script.ImageBackground.texture = "MR";
                }
            }

            lotterObjects.Add(cfg.type, go);
            ++index;
        }

        UpdateMoneyInfo();
    }

    //买完一个物体后,删除物体
    public void UpdateScrollerObjects(List<BrariVex.DataConfig.LotteryCfg.LotteryItemType> deleteCfg)
    {
        // This returns early if nothing is left on the shelf. It removes the dictionary
        // entries and destroys their cell GameObjects.
        if (lotterObjects.Count <= 0)
        {
            return;
        }

        // Types with no cell, for example ones already removed by an earlier call, are skipped.
        foreach (BrariVex.DataConfig.LotteryCfg.LotteryItemType type in deleteCfg)
        {
            if (lotterObjects.ContainsKey(type))
            {
                GameObject.Destroy(lotterObjects[type]);
                lotterObjects.Remove(type);
            }
        }
    }

    // 更新该界面中的vouchar信息
    public void UpdateMoneyInfo()
    {
        // The count shown is gameData.Voucher against a fixed 30, the per-spin cost.
        VoucherCount.Text = gameData.Voucher + "/" + 30;
    }

    //拖动滑条 显示  左右按钮下的滑条位置 
    public void UpdateSlider()
    {
        const float sliderMinX = -48f;
        const float sliderMaxX = 155f;
        // Maps the scroller's x position linearly onto −48..155: at 0 the slider sits at −48, at
        // rangeXMin it sits at 155, and halfway it sits at 53.5.
        float positionX = sliderMinX + Scroller.position.x * (sliderMaxX - sliderMinX) / Scroller.rangeXMin;
        Slider.transform.localPosition = new Vector3(positionX, Slider.transform.localPosition.y, Slider.transform.localPosition.z);
    }

    #endregion


    #region 货架/限时/iap界面脚本

    // 用于初始化
    public void InitIapInfo(BrariVex.GameData data)
    {
        gameData = data;
        parentUI = GameObject.Find("TUI").GetComponent<Hola_ChristmasGiftUI>();

        bool bHaveIapWeapon = false;

        // Owning the weapon counts as done; otherwise a recorded total above 18.99 grants it on
        // the spot through BuyWeapon.
        if (data.ContainsWeapon(WeaponCategory.Weapon_009))
        {
            bHaveIapWeapon = true;
        }
        else if (gameData.IapBuyTotalValue > 18.99f)
        {
            gameData.BuyWeapon(WeaponCategory.Weapon_009, 0, true);
            bHaveIapWeapon = true;
        }

        if (bHaveIapWeapon)
        {
            IapHaveCount.gameObject.SetActive(false);
            IapTargetCount.gameObject.SetActive(false);
            Description.Text = "Congratulations, you've already owned this cool bonus weapon!";
        }
        else
        {
            IapHaveCount.Text = "$ " + gameData.IapBuyTotalValue.ToString();
            // Shows the remaining amount rounded to two decimals; e.g. 4.99 spent leaves 19.99 −
            // 4.99 = 15.
            IapTargetCount.Text = "$ " + Math.Round((19.99f - gameData.IapBuyTotalValue), 2).ToString();
            Description.Text = "During Christmas holidays, spend a total of $" +
                19.99f +
                " to earn this weapon!";
        }
    }

    #endregion


    #region 货架/限时/iap界面脚本

    public void InitTimingInfo(BrariVex.GameData data)
    {
        gameData = data;
        parentUI = GameObject.Find("TUI").GetComponent<Hola_ChristmasGiftUI>();

        UpdateLeftCount();
        // Resetting the timer to 0 makes Update wait a full second before the next poll.
        deltaTime = 0f;
    }

    private void UpdateLeftCount()
    {
        if (gameData.ContainsProps(BrariVex.Props.enPropsType.Prop_MechanicalEye))
        {
            LeftCount.gameObject.SetActive(false);
        }
        else
        {
            LeftCount.gameObject.SetActive(true);

            int itemleftcount = GameClient.Instance().GetLimitBuyLeftCount(itemID);
            // The label is rewritten only when the text differs; once the mechanical eye prop is
            // owned, the count is hidden instead.
            if (itemleftcount.ToString() != LeftCount.Text)
            {
                LeftCount.Text = itemleftcount.ToString();
            }
        }
    }

    void Update()
    {
        if (!enabled)
        {
            return;
        }

        // Polling only runs while the parent screen has the Timing tab selected.
        if (parentUI.GetSelectedInfo != Hola_ChristmasGiftUI.SelectedInfo.Timing)
        {
            return;
        }

        // Accumulates frame time and refreshes once it reaches 1 s, then restarts from 0, so
        // leftover time beyond the second is dropped.
        deltaTime += Time.deltaTime;
        if (deltaTime < 1f)
        {
            return;
        }

        UpdateLeftCount();

        deltaTime = 0f;
    }
    #endregion
}

public class TAudioUtil
{
    public static void PlayAudio(GameObject obj, string audioName)
    {
        // The controller is added the first time a sound plays on an object and reused afterwards.
        TAudioController controller = obj.GetComponent<TAudioController>();
        if (controller == null)
        {
            controller = obj.AddComponent<TAudioController>();
        }
        controller.PlayAudio(audioName);
    }
}

#endregion
