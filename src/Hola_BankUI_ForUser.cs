/*
 * Runs the bank screen's purchases through Google Play billing and a server verification step,
 * then grants the bought gold, crystal or pack once verification succeeds. A buy click stores the
 * product id in m_CurBuyingIapId and starts a purchase. A successful purchase is consumed, its
 * receipt is saved as a pending transaction and sent to ServerIAPVerify, and the verify-success
 * callback runs ExecutePurchase, reports the buy and deletes the pending record. An already-owned
 * failure sets itemOwned and queries inventory so the product can be consumed and the same path
 * resumes. Bank lists come from the shop config and hide one-time packs that were already bought.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BrariVex;
using Prime31;
using static BrariVex.Avatar;

public class Hola_BankUI_ForUser : MonoBehaviour {
    public Hola_BankUI          m_bankUI;

    /// <summary>
    /// Stays null until Start has waited one frame, so ExecutePurchase, the list builders and
    /// crystal purchases need Start to have finished first.
    /// </summary>
    private GameData            m_GameData      = null;
    /// <summary>
    /// Rebuilt by GetBankInformation; SelectButton indexes this filtered list, not the raw shop
    /// config.
    /// </summary>
    private List<Hola_UIDataCenter.BankInfomation> m_bankInfoList = new List<Hola_UIDataCenter.BankInfomation>();
    /// <summary>
    /// The product in flight; consume calls and ExecutePurchase use this id rather than the ids
    /// carried by callbacks, so only one purchase can be tracked at a time.
    /// </summary>
    private string              m_CurBuyingIapId = string.Empty;
    private bool                m_bIapTransactionSuccess = false;
    private string m_amazon_userid = string.Empty;

    /// <summary>
    /// Set only by the response-7 branch of purchaseFailedEvent; the inventory callbacks act on a
    /// query only while it is set and then clear it.
    /// </summary>
    private bool itemOwned = false;

    /// <summary>
    /// Every handler attached here has a matching removal in OnDisable. Billing is initialised
    /// again on each enable, with signature auto-verification switched on.
    /// </summary>
    void OnEnable()
    {
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

        var key = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
        GoogleIAB.init( key );
        GoogleIAB.setAutoVerifySignatures( true );
    }

    void OnDisable()
    {
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;

        // Unbinds the billing service after all handlers are detached.
        GoogleIAB.unbindService();
    }

    void billingSupportedEvent()
    {
    }

    void billingNotSupportedEvent(string error )
    {
    }

    /// <summary>
    /// Consumes the product only when this query came from the already-owned path; m_CurBuyingIapId
    /// still names that product. The lists themselves are only logged.
    /// </summary>
    void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
    {
        if (itemOwned)
        {
            GoogleIAB.consumeProduct(m_CurBuyingIapId);
            itemOwned = false;
        }
        Prime31.Utils.logObject(purchases);
        Prime31.Utils.logObject(skus);
    }


    /// <summary>
    /// On the already-owned path, a failed query ends the attempt and hides the loader; any other
    /// query failure is ignored.
    /// </summary>
    void queryInventoryFailedEvent( string error )
    {
        if (itemOwned)
        {
            m_bIapTransactionSuccess = false;
            m_bankUI.ShowLoadImage(false, string.Empty);

            itemOwned = false;
        }
    }

	void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature )
	{
	}

    /// <summary>
    /// Consumes m_CurBuyingIapId rather than purchase.productId; the flow continues in
    /// consumePurchaseSucceededEvent.
    /// </summary>
    void purchaseSucceededEvent( GooglePurchase purchase )
    {
        GoogleIAB.consumeProduct( m_CurBuyingIapId );
    }

    void consumePurchaseSucceededEvent( GooglePurchase purchase )
    {
        m_bankUI.ShowLoadImage(true, "Verifying...");

        string productId    = purchase.productId;
        string orderId      = purchase.orderId;
        string originalJson = purchase.originalJson;
        string signature    = purchase.signature;
        // The receipt is recorded with empty and zero server fields and saved before verification
        // starts, so it stays in the game data even if verification never answers; OnSubmitSuccess
        // later replaces this record.
        GameApp.GetInstance().GetGameData().AddIAPTransactionInfo(productId, orderId, originalJson, signature, string.Empty, 0, 0, 0);
        GameApp.GetInstance().Save(true);

        ServerIAPVerify.Instance().SetBundleID("com.ralvenor.callofminiinfinity");
        ServerIAPVerify.Instance().SetPurchaseCallBack(null);
        // When IsCanVerify is false nothing further happens here, and the recorded transaction
        // remains in the game data.
        if(ServerIAPVerify.Instance().IsCanVerify())
        {
            ServerIAPVerify.Instance().VerifyIAP(productId, orderId, originalJson, signature,
                                                 OnSubmitSuccess, OnSubmitFailed, OnSubmitTimeout, OnSubmitNetError,
                                                 OnIAPVerifySuccess, OnIAPVerifyFailed, OnIAPVerifyTimeout, OnIAPVerifyNetError);
        }
    }

    void consumePurchaseFailedEvent( string error )
    {
        // Retries the consume only for errors starting with these two prefixes; a null error or
        // any other text is ignored.
        if (error != null &&
            (error.StartsWith("Item not owned") ||
             error.StartsWith("Unable to buy ")))
        {
            GoogleIAB.consumeProduct(m_CurBuyingIapId);
        }
    }

    void purchaseFailedEvent( string reason )
    {
        // Extracts the code between "response: " and the next colon: for a reason ending in
        // "response: 7:Item owned", the rest is "7:Item owned" and cutting at ':' leaves "7".
        string temp = reason.Substring(reason.IndexOf("response: ") + "response: ".Length);
        temp = temp.Substring( 0, temp.IndexOf(':'));
        switch( temp )
        {        
        case "7":
                // Marks the owned path and queries inventory for the current product, so
                // queryInventorySucceededEvent can consume it.
                itemOwned = true;
                GoogleIAB.queryInventory( new string[] {m_CurBuyingIapId} );
                break;
        // These codes end the attempt and hide the loader; any code not listed falls through the
        // switch and leaves the loader as it is.
        case "1":
        case "2":
        case "3":
        case "4":
        case "5":
        case "6":
        case "8":
        case "-1000":
        case "-1001":
        case "-1002":
        case "-1003":
        case "-1004":
        case "-1005":
        case "-1006":
        case "-1007":
        case "-1008":
        case "-1009":
        case "-1010":
			// Google bill server error
            m_bIapTransactionSuccess = false;
		    m_bankUI.ShowLoadImage(false, string.Empty);
		    break;
        }
    }

    void Awake()
    {
    }

    IEnumerator Start()
    {
        // Waits one frame before reading the game data.
        yield return 0;

        m_GameData = GameApp.GetInstance().GetGameData();
    }

    void OnApplicationPause(bool pause)
    {
    }

	void OnDestroy()
	{
    }

    void Update()
    {
    }

    /// <summary>
    /// Grants whatever the shop config lists for m_CurBuyingIapId, found by a linear search. If no
    /// entry matches, nothing is granted and only the save at the end runs.
    /// </summary>
    public void ExecutePurchase()
    {
        DataConfig.IAPCfg    iapCfg = null;
        List<DataConfig.IAPCfg> list = ConfigManager.Instance().GetDataConfig().m_ShopIapInfos;
        for (int i = 0; i < list.Count; ++i)
        {
            if (m_CurBuyingIapId == list[i].iapID)
            {
                iapCfg = list[i];
                break;
            }
        }
        if (iapCfg != null)
        {
            // Calls m_bankUI.Reset() only for products that CheckBuyOnlyOnceIap reports as
            // one-time purchases.
            if (GameApp.GetInstance().GetGameData().CheckBuyOnlyOnceIap(iapCfg.iapID))
            {
                m_bankUI.Reset();
            }


            // Only positive amounts are added, so a pack with zero gold or zero crystal skips that
            // call.
            if (iapCfg.gameGold.Get() > 0)
            {
                m_GameData.AddGold(iapCfg.gameGold.Get(), true);
            }

            if (iapCfg.gameCrystal.Get() > 0)
            {
                m_GameData.AddCrystal(iapCfg.gameCrystal.Get(), true);
            }

            bool bChrisPackSuccess = false;
            bool bProPackSuccess = false;
            // Receives the price and reports through the ref flags; only bChrisPackSuccess is
            // acted on below, showing a gift popup built from the level-0 Avatar_007 info.
            m_GameData.DoSomethingAfterIapPurchase(true, ref bChrisPackSuccess, ref bProPackSuccess, iapCfg.iapDollor);

            if (bChrisPackSuccess)
            {
                AvatarInfo avatarInfo = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(AvatarType.Avatar_007, 0);
                if (avatarInfo != null)
                {
                    Hola_UIDataCenter.WeaponUpdate weaponUpdateData = new Hola_UIDataCenter.WeaponUpdate();
                    weaponUpdateData.title = avatarInfo.m_AvtTextName;
                    weaponUpdateData.description = "Congratulations!\nYou've got this AVATAR.";
                    weaponUpdateData.icon = avatarInfo.m_IconName;
                    weaponUpdateData.iconBg = "AVATA_dikuang";
                    weaponUpdateData.iconAndBgColor = Color.white;
                    weaponUpdateData.iconBgOffset = new Vector2(0, -3);
                    weaponUpdateData.level = avatarInfo.m_AvtLevel;

                    m_bankUI.ShowGiftPop(true, weaponUpdateData);
                }
            }

            // iap result pop
			m_bankUI.ShowIapResultPopPanel(iapCfg.iconName, iapCfg.gameGold.Get(), iapCfg.gameCrystal.Get());
        }

        // Saves whether or not a config entry matched.
        GameApp.GetInstance().Save(true);
    }

    /// <summary>
    /// Ends the attempt, hides the loader and shows a connection error notice.
    /// </summary>
    public void OnPurchaseNetworkError()
    {
        m_bIapTransactionSuccess = false;
		m_bankUI.ShowLoadImage(false, string.Empty);
		
		m_bankUI.m_commonPopPanel.Open(true);
		m_bankUI.m_commonPopPanel.SetTitle("NOTICE");
        m_bankUI.m_commonPopPanel.SetDescription("Connection Error!");
    }

    public void OnPurchaseCancel()
    {
        m_bIapTransactionSuccess = false;
        m_bankUI.ShowLoadImage(false, string.Empty);
    }

    public void OnPurchaseSuccess(string sIAPKey, string sIdentifier, string sReceipt)
    {
        // Sets only the flag; nothing is granted here.
        m_bIapTransactionSuccess = true;
    }

    public void OnPurchaseFailed()
    {
		m_bankUI.ShowLoadImage(false, string.Empty);

		m_bankUI.m_commonPopPanel.Open(true);
		m_bankUI.m_commonPopPanel.SetTitle("NOTICE");
        m_bankUI.m_commonPopPanel.SetDescription("Iap purchase failed...");
    }

    /// <summary>
    /// Both overloads skip ServerIAPVerify and go straight to the verify handlers, passing empty
    /// identifier and receipt.
    /// </summary>
    public void OnPurchaseSuccess(string productId)
    {
        OnIAPVerifySuccess(productId, string.Empty, string.Empty);
    }
    public void OnPurchaseFailed(string productId)
    {
        OnIAPVerifyFailed(productId, string.Empty, string.Empty);
    }

    public void OnPurchaseResult_Win81(int code, string product_id)
    {
        // A code of 0 counts as success; any other code runs the failure handler.
        if(code == 0)
        {
            OnIAPVerifySuccess(product_id, string.Empty, string.Empty);
        }
        else
        {
            OnIAPVerifyFailed(product_id, string.Empty, string.Empty);
        }
    }

    public void OnSubmitSuccess(string sIAPKey, string sIdentifier, string sReceipt, string sSignature, string sRandom, int nRat, int nRatA, int nRatB)
    {
        // Deleting and re-adding replaces the record stored in consumePurchaseSucceededEvent with
        // one that carries the values returned by the submit.
        GameApp.GetInstance().GetGameData().DelIAPTransactionInfo(sIAPKey, sIdentifier, sReceipt);
		GameApp.GetInstance().GetGameData().AddIAPTransactionInfo(sIAPKey, sIdentifier, sReceipt, sSignature, sRandom, nRat, nRatA, nRatB);
    }

    /// <summary>
    /// The submit failure, timeout and net-error handlers all hide the loader and show a notice
    /// saying the request continues in the background; none of them touches the pending
    /// transaction.
    /// </summary>
    protected void OnSubmitFailed(string sKey, string sIdentifier, string sReceipt)
    {
        m_bankUI.ShowLoadImage(false, string.Empty);
        m_bankUI.m_commonPopPanel.Open(true);
		m_bankUI.m_commonPopPanel.SetTitle("NOTICE");
        m_bankUI.m_commonPopPanel.SetDescription("Connection Error! The request will continue in the background.");
    }

    protected void OnSubmitTimeout(string sKey, string sIdentifier, string sReceipt)
    {
        m_bankUI.ShowLoadImage(false, string.Empty);
        m_bankUI.m_commonPopPanel.Open(true);
		m_bankUI.m_commonPopPanel.SetTitle("NOTICE");
        m_bankUI.m_commonPopPanel.SetDescription("Verification timed out! The request will continue in the background.");
    }

    protected void OnSubmitNetError(string sKey)
    {
        m_bankUI.ShowLoadImage(false, string.Empty);
        m_bankUI.m_commonPopPanel.Open(true);
		m_bankUI.m_commonPopPanel.SetTitle("NOTICE");
        m_bankUI.m_commonPopPanel.SetDescription("Connection Error! The request will continue in the background.");
    }

    public void OnIAPVerifySuccess(string sIAPKey, string sIdentifier, string sReceipt)
    {
        // Grants by m_CurBuyingIapId, then reports the buy with the player's level and KD value,
        // deletes the pending record matching the callback's key, identifier and receipt, saves,
        // and hides the loader.
        ExecutePurchase();

        GameCollectionInfo.Instance().BuyIap((int)m_GameData.Level, 
                                             m_GameData.GetKDValue(), 
											 sIAPKey );

        m_GameData.DelIAPTransactionInfo(sIAPKey, sIdentifier, sReceipt);
        GameApp.GetInstance().Save(true);
        m_bankUI.ShowLoadImage(false, string.Empty);
    }

    public void OnIAPVerifyFailed(string sIAPKey, string sIdentifier, string sReceipt)
    {
		// The pending transaction is not deleted on failure, timeout or net error; only the loader
		// and a notice change.
		m_bankUI.ShowLoadImage(false, string.Empty);

		m_bankUI.m_commonPopPanel.Open(true);
		m_bankUI.m_commonPopPanel.SetTitle("NOTICE");
        m_bankUI.m_commonPopPanel.SetDescription("Iap purchase failed...");
    }

    public void OnIAPVerifyTimeout(string sIAPKey, string sIdentifier, string sReceipt)
    {
        m_bankUI.ShowLoadImage(false, string.Empty);
        m_bankUI.m_commonPopPanel.Open(true);
		m_bankUI.m_commonPopPanel.SetTitle("NOTICE");
        m_bankUI.m_commonPopPanel.SetDescription("Verification timed out! The request will continue in the background.");
    }

    public void OnIAPVerifyNetError(string sIAPKey)
    {
        m_bankUI.ShowLoadImage(false, string.Empty);
        m_bankUI.m_commonPopPanel.Open(true);
		m_bankUI.m_commonPopPanel.SetTitle("NOTICE");
        m_bankUI.m_commonPopPanel.SetDescription("Connection Error! The request will continue in the background.");
    }

    /// <summary>
    /// Applies the same one-time-pack filter as GetBankInformation, so the two lists line up entry
    /// for entry; each entry carries only the icon name.
    /// </summary>
    public List<Hola_UIDataCenter.BankData> GetBankData()
    {
        List<Hola_UIDataCenter.BankData> bankDataList = new List<Hola_UIDataCenter.BankData>();

        List<DataConfig.IAPCfg> shopIapInfos = ConfigManager.Instance().GetDataConfig().m_ShopIapInfos;
        for (int i = 0; i < shopIapInfos.Count; ++i)
        {
            DataConfig.IAPCfg iapInfo = shopIapInfos[i];

            if ("com.ralvenor.callofminiinfinity.299cents" == iapInfo.iapID)
            {
                if (m_GameData.ProPackIapBought)
                {
                    continue;
                }
            }
            else if("com.ralvenor.callofminiinfinity.1999centsv14" == iapInfo.iapID)
            {
                if (m_GameData.ChristPackIapBought)
                {
                    continue;
                }
            }

            Hola_UIDataCenter.BankData data = new Hola_UIDataCenter.BankData();
            data.iconName = iapInfo.iconName;
            bankDataList.Add(data);
        }

        return bankDataList;
    }

    public List<Hola_UIDataCenter.BankInfomation> GetBankInformation()
    {
        // Replaced on every call, so any index a caller holds refers to the latest list.
        m_bankInfoList = new List<Hola_UIDataCenter.BankInfomation>();
        
        List<DataConfig.IAPCfg> shopIapInfos = ConfigManager.Instance().GetDataConfig().m_ShopIapInfos;
        for (int i = 0; i < shopIapInfos.Count; ++i)
        {
            DataConfig.IAPCfg iapInfo = shopIapInfos[i];

            if ("com.ralvenor.callofminiinfinity.299cents" == iapInfo.iapID)
            {
                if (m_GameData.ProPackIapBought)
                {
                    continue;
                }
            }
            else if("com.ralvenor.callofminiinfinity.1999centsv14" == iapInfo.iapID)
            {
                if (m_GameData.ChristPackIapBought)
                {
                    continue;
                }
            }

            Hola_UIDataCenter.BankInfomation info = new Hola_UIDataCenter.BankInfomation();
            info.type = (int)iapInfo.iapType;
            info.id = iapInfo.iapID;
            info.buyPrice = iapInfo.iapDollor;
            info.freeContent = iapInfo.discountDesc;
            info.description = iapInfo.introduction;
            info.goldCount = iapInfo.gameGold.Get();
            info.crystalCount = iapInfo.gameCrystal.Get();

            info.name = string.Empty;
            // Only TapjoyEntry items get a display name; all other types keep an empty name.
            if(info.type == (int)DataConfig.IAPCfg.enIAPType.TapjoyEntry)
            {
                info.name = "Free tCrystal";
            }


            m_bankInfoList.Add(info);
        }

        return m_bankInfoList;
    }

    public void SelectButton(int index)
    {
        // index must fall within the list from the last GetBankInformation call; only TapjoyEntry
        // items do anything.
        Hola_UIDataCenter.BankInfomation info = m_bankInfoList[index];
        if (info.type == (int)DataConfig.IAPCfg.enIAPType.TapjoyEntry)
        {
            CoMI_Tapjoy.Show();
        }
    }

    /// <summary>
    /// Handles only the two types below; a click on any other type does nothing.
    /// </summary>
    public void OnClickBuyButton(Hola_UIDataCenter.BankInfomation info)
    {
        if (info.type == (int)DataConfig.IAPCfg.enIAPType.DollorToGoldOrCrystal)
        {
            m_CurBuyingIapId = info.id;
            // A new Google purchase starts only when both managers allow it; otherwise the player
            // is told to wait for the last purchase.
            if(IAPManager.Instance().IsCanPurchase() && ServerIAPVerify.Instance().IsCanVerify())
            {
                m_bIapTransactionSuccess = false;

                GoogleIAB.purchaseProduct(m_CurBuyingIapId);

                m_bankUI.ShowLoadImage(true, "Connecting to Google server...");
            }
            else
            {
				m_bankUI.m_commonPopPanel.Open(true);
				m_bankUI.m_commonPopPanel.SetTitle("NOTICE");
                m_bankUI.m_commonPopPanel.SetDescription("You must wait until your last purchase is completed.");
            }
        }
        else if (info.type == (int)DataConfig.IAPCfg.enIAPType.CrystalToGold)
        {
            // The price is floored to whole crystals: a buyPrice of 12.9 costs 12.
            int costCrystal = Mathf.FloorToInt(info.buyPrice);
            // Crystal is reduced only after the balance covers the cost, and the gold is added in
            // the same step.
            if (m_GameData.Crystal >= costCrystal)
            {
                m_GameData.ReduceCrystal(costCrystal);
                m_GameData.AddGold(info.goldCount, true);
            }
            else
            {
				m_bankUI.m_commonPopPanel.SetTitle("NOTICE");
                m_bankUI.m_commonPopPanel.SetDescription("Insufficient crystal!");
				m_bankUI.m_commonPopPanel.Open(true);
            }
        }
    }

    public void OnClickOkButton(Hola_UIDataCenter.BankInfomation info)
    {
    }

    public void OnClickYesButton(Hola_UIDataCenter.BankInfomation info)
    {

    }

    public void OnClickNoButton()
    {
    }
}
