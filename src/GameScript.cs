/*
 * Bootstraps the app. Awake creates one persistent platform object, Start initializes GameApp, and
 * Update drives GameApp.Loop every frame.
 */
using UnityEngine;
using BrariVex;

public class GameScript : MonoBehaviour
{
	protected float	lastUpdateTime;
	protected float deltaTime;

	void Awake()
	{

        // The object survives scene loads, and this Find guard stops a reload from creating a
        // second one.
        if (GameObject.Find("_AndroidPlatform") == null)
        {
            GameObject androidPlatformObj = new GameObject("_AndroidPlatform");
            androidPlatformObj.transform.position = Vector3.zero;
            androidPlatformObj.transform.rotation = Quaternion.identity;
            DontDestroyOnLoad(androidPlatformObj);
            DevicePlugin.InitAndroidPlatform();
            androidPlatformObj.AddComponent<SyrolorAdAndroidPlugin>();
        }

        KiipEventListener.Instance();

    }


    void Start()
    {

        GameApp.GetInstance().Init();

        lastUpdateTime = Time.time;
	}
	
	void Update()
	{
        // Accumulated and then reset, so Loop receives exactly this frame's Time.deltaTime.
        deltaTime += Time.deltaTime;
		GameApp.GetInstance().Loop( deltaTime );
        deltaTime = 0;
	}
}
