using UnityEngine;

public class Halo_PreStartUI : MonoBehaviour 
{					
	private float m_ChangeNextSceneTimer = -1.0f;	
	private void Awake() 
	{
	}

	// Use this for initialization
	private void Start () 
	{
		BackgroundMusicManager.Instance().PlayBackgroundMusic(BackgroundMusicManager.enBackgroundMusicType.BMType_Cartoon);			
		Handheld.PlayFullScreenMovie ("Halo-01.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
	
		m_ChangeNextSceneTimer = -1.0f;	
	}
	
	// Update is called once per frame
	private void Update () 
	{			
			// The timer starts at -1, so the start screen loads once about 1.1 s of frame time has
			// passed after Start.
			m_ChangeNextSceneTimer += Time.deltaTime;
			if(m_ChangeNextSceneTimer>0.1f) {
				Application.LoadLevel("StartUI");			    
			}
	}

	/// <summary>
	/// Reads the major version, the part of the version string before the first '.', and compares
	/// it. Any parse failure yields false.
	/// </summary>
	public static bool IOSAboveVersion(int version = 7)
	{
		DevicePlugin dp = new DevicePlugin ();
		bool ret = false;
		string iosVersion = dp.GetSysVersion ();
		if (!string.IsNullOrEmpty (iosVersion)) {
			try {
				int v = int.Parse(iosVersion.Split('.')[0]);
				if (v >= version) {
					ret = true;
				} else {
					ret = false;
				}
			} catch (System.Exception) {
				
			}
		}
		return ret;
	}
}
