/// <summary>
/// Sends gameplay analytics through FlurryPlugin: InitFlurry starts the session, and each game mode
/// has Start, End and Quit methods that each log one named event. Every logger builds a new
/// Hashtable with the player's level under CHARA_LEVEL, and End and Quit also add the kill count
/// under KILLS. The modes differ only in the event-name prefix (FFC, TDM, KOTH or VS), and no state
/// is kept between calls.
/// </summary>
public class CoMI_Flurry {
    public static void InitFlurry() {
        // This is the only place a Flurry session is started, and none of the logging methods
        // below call it.
        FlurryPlugin.StartSession("YOUR_FLURRY_API_KEY");
    }
    
    /// <summary>
    /// Start events carry only the level; for example, level 5 sends FFC_START with CHARA_LEVEL =
    /// 5.
    /// </summary>
    public static void TeamDeathMatch_Battle_Start(int player_level) {
        var tmp_hash = new System.Collections.Hashtable();
        tmp_hash["CHARA_LEVEL"] = player_level;
        FlurryPlugin.logEvent("FFC_START",tmp_hash);
    }
    
    /// <summary>
    /// End and Quit send identical parameters, so only the event name, FFC_END or FFC_QUIT, tells
    /// them apart in the logged data.
    /// </summary>
    public static void TeamDeathMatch_Battle_End(int player_level,int curKillCount) {
        var tmp_hash = new System.Collections.Hashtable();
        tmp_hash["CHARA_LEVEL"] = player_level;
        tmp_hash["KILLS"] = curKillCount;
    	FlurryPlugin.logEvent("FFC_END",tmp_hash);
    }
    
    public static void TeamDeathMatch_Battle_Quit(int player_level,int curKillCount) {
        var tmp_hash = new System.Collections.Hashtable();
        tmp_hash["CHARA_LEVEL"] = player_level;
        tmp_hash["KILLS"] = curKillCount;
    	FlurryPlugin.logEvent("FFC_QUIT",tmp_hash);
    }
    
    ///	Sha Lu game mode
    public static void TeamDeathMatch_ShaLu_Battle_Start(int player_level) {
        var tmp_hash = new System.Collections.Hashtable();
        tmp_hash["CHARA_LEVEL"] = player_level;
        FlurryPlugin.logEvent("TDM_START",tmp_hash);
    }
    
    public static void TeamDeathMatch_ShaLu_Battle_End(int player_level,int curKillCount) {
        var tmp_hash = new System.Collections.Hashtable();
        tmp_hash["CHARA_LEVEL"] = player_level;
        tmp_hash["KILLS"] = curKillCount;
    	FlurryPlugin.logEvent("TDM_END",tmp_hash);
    }
    
    public static void TeamDeathMatch_ShaLu_Battle_Quit(int player_level,int curKillCount) {
        var tmp_hash = new System.Collections.Hashtable();
        tmp_hash["CHARA_LEVEL"] = player_level;
        tmp_hash["KILLS"] = curKillCount;
    	FlurryPlugin.logEvent("TDM_QUIT",tmp_hash);
    }
    ///	End Sha Lu game mode
    
    /// King Of Hill GameMode
    public static void TeamDeathMatch_KOH_Battle_Start(int player_level) {
        var tmp_hash = new System.Collections.Hashtable();
        tmp_hash["CHARA_LEVEL"] = player_level;
        FlurryPlugin.logEvent("KOTH_START",tmp_hash);
    }
    
    public static void TeamDeathMatch_KOH_Battle_End(int player_level,int curKillCount) {
        var tmp_hash = new System.Collections.Hashtable();
        tmp_hash["CHARA_LEVEL"] = player_level;
        tmp_hash["KILLS"] = curKillCount;
    	FlurryPlugin.logEvent("KOTH_END",tmp_hash);
    }
    
    public static void TeamDeathMatch_KOH_Battle_Quit(int player_level,int curKillCount) {
        var tmp_hash = new System.Collections.Hashtable();
        tmp_hash["CHARA_LEVEL"] = player_level;
        tmp_hash["KILLS"] = curKillCount;
    	FlurryPlugin.logEvent("KOTH_QUIT",tmp_hash);
    }
    
    /// End King Of Hill GameMode
    
    /// DouNiu GameMode
    public static void TeamDeathMatch_DouNiu_Battle_Start(int player_level) {
        var tmp_hash = new System.Collections.Hashtable();
        tmp_hash["CHARA_LEVEL"] = player_level;
        FlurryPlugin.logEvent("VS_START",tmp_hash);
    }
    
    public static void TeamDeathMatch_DouNiu_Battle_End(int player_level,int curKillCount) {
        var tmp_hash = new System.Collections.Hashtable();
        tmp_hash["CHARA_LEVEL"] = player_level;
        tmp_hash["KILLS"] = curKillCount;
    	FlurryPlugin.logEvent("VS_END",tmp_hash);
    }
    
    public static void TeamDeathMatch_DouNiu_Battle_Quit(int player_level,int curKillCount) {
        var tmp_hash = new System.Collections.Hashtable();
        tmp_hash["CHARA_LEVEL"] = player_level;
        tmp_hash["KILLS"] = curKillCount;
    	FlurryPlugin.logEvent("VS_QUIT",tmp_hash);
    }
    
    /// End DouNiu GameMode
}
