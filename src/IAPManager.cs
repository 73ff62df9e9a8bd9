/// <summary>
/// Whether the store can take a purchase: the billing service answers each init with supported or
/// not supported; a purchase is allowed until it answers not supported.
/// </summary>
public class IAPManager
{
    private static IAPManager sInstance = null;
    private bool m_bBillingSupported = true;

    public static IAPManager Instance()
    {
        if (sInstance == null)
        {
            sInstance = new IAPManager();
        }
        return sInstance;
    }

    private IAPManager()
    {
        GoogleIABManager.billingSupportedEvent += () => m_bBillingSupported = true;
        GoogleIABManager.billingNotSupportedEvent += error => m_bBillingSupported = false;
    }

    public bool IsCanPurchase()
    {
        return m_bBillingSupported;
    }
}
