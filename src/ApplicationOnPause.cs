/// <summary>
/// Whether pausing the application should be acted on; screens that send the player out of the
/// game (purchases) or run a battle turn it off while they exist.
/// </summary>
public class ApplicationOnPause
{
    private static ApplicationOnPause s_Instance = null;

    public bool useful = true;

    public static ApplicationOnPause Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new ApplicationOnPause();
            }
            return s_Instance;
        }
    }
}
