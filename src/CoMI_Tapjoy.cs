/// <summary>
/// The bank's free-currency entry: opens the Tapjoy offer wall.
/// </summary>
public class CoMI_Tapjoy {
    public static void Show() {
        TapjoyPlugin.ShowOffers();
    }
}
