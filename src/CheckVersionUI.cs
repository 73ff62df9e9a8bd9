/*
 * Runs a version check before play and shows its outcome. Awake builds a loading panel and three
 * copies of the pop panel prefab under the child named "Camera". Awake must run before
 * CheckVersion or Start, because both use those panels. CheckVersion spawns a CheckVersionScript
 * whose single result returns through CheckVersionCallback. That method shows one panel per
 * outcome and then passes the pass flag and the result to the caller's callback.
 */
using UnityEngine;
using System;

public class CheckVersionUI : MonoBehaviour
{
    /// <summary>
    /// Both prefabs must be assigned, since Awake instantiates the loading prefab once and the pop
    /// panel prefab three times.
    /// </summary>
    public GameObject mLoadingUIPrefab;
    public GameObject mPopPanelPrefab;

    /// <summary>
    /// Replaced on every accepted CheckVersion call and invoked for every result; its bool is true
    /// only in the passing branch.
    /// </summary>
    private System.Action<bool, CheckVersionScript.CheckVersionResult> mPassCheckVersion;

    private GameObject mLoadingUI;
    private GameCommonPopPanel mPopPanel;
    private GameCommonPopPanel mNewVersionPopPanel;
    private GameCommonPopPanel mMaintainPopPanel;
    
    /// <summary>
    /// The running flag is cleared when a check passes, so a new check can only start once a check
    /// has passed; after an error, update or maintenance result it stays set.
    /// </summary>
    private bool m_bCheckVersion = false;
    
	void Awake ()
    {
        // Each panel is parented to the "Camera" child and reset to zero position and unit scale,
        // so it sits at that camera's origin.
        mLoadingUI = (GameObject)GameObject.Instantiate(mLoadingUIPrefab);
        mLoadingUI.transform.parent = this.gameObject.transform.FindChild("Camera");
        mLoadingUI.transform.localPosition = Vector3.zero;
        mLoadingUI.transform.localScale = Vector3.one;
        mLoadingUI.name = "Panel - MacOSLoading";
        
        GameObject popPanelGameObj = (GameObject)GameObject.Instantiate(mPopPanelPrefab);
        mPopPanel = popPanelGameObj.GetComponent<GameCommonPopPanel>();
        mPopPanel.transform.parent = this.gameObject.transform.FindChild("Camera");
        mPopPanel.transform.localPosition = Vector3.zero;
        mPopPanel.transform.localScale = Vector3.one;
        mPopPanel.name = "PopPanel";

        GameObject newVersionPopPanelGameObj = (GameObject)GameObject.Instantiate(mPopPanelPrefab);
        mNewVersionPopPanel = newVersionPopPanelGameObj.GetComponent<GameCommonPopPanel>();
        mNewVersionPopPanel.transform.parent = this.gameObject.transform.FindChild("Camera");
        mNewVersionPopPanel.transform.localPosition = Vector3.zero;
        mNewVersionPopPanel.transform.localScale = Vector3.one;
        mNewVersionPopPanel.name = "PopPanel - New Version";

        GameObject MaintainPopPanelGameObj = (GameObject)GameObject.Instantiate(mPopPanelPrefab);
        mMaintainPopPanel = MaintainPopPanelGameObj.GetComponent<GameCommonPopPanel>();
        mMaintainPopPanel.transform.parent = this.gameObject.transform.FindChild("Camera");
        mMaintainPopPanel.transform.localPosition = Vector3.zero;
        mMaintainPopPanel.transform.localScale = Vector3.one;
        mMaintainPopPanel.name = "PopPanel - Maintain";
        
        // Handlers are bound by method name to the public Click_ methods below, and only the
        // general and new-version panels get one; the maintenance panel hides its OK button when
        // shown.
        NGUIUtilsScript.AddEvent_EventTriggerOnClick(mPopPanel.m_okButton.gameObject, this, "Click_PopPanelOK", true);
        NGUIUtilsScript.AddEvent_EventTriggerOnClick(mNewVersionPopPanel.m_okButton.gameObject, this, "Click_NewVersionPopPanelOK", true);
    }
	
	void Start ()
    {
        // Starts in the loading state with every pop panel hidden, the same state CheckVersion
        // restores.
        ShowLoadingUI(true);
        mPopPanel.gameObject.SetActive(false);
        mNewVersionPopPanel.gameObject.SetActive(false);
        mMaintainPopPanel.gameObject.SetActive(false);
	}

    /// <summary>
    /// Returns false and does nothing while a check is running. Otherwise it reactivates this
    /// object, stores the callback and spawns a "_CheckVersionObj" carrying the script, then
    /// returns true.
    /// </summary>
    public bool CheckVersion(System.Action<bool, CheckVersionScript.CheckVersionResult> passCheckVersionCallback)
    {
        if(m_bCheckVersion)
        {
            return false;
        }

        gameObject.SetActive(true);

        mPassCheckVersion = passCheckVersionCallback;

        m_bCheckVersion = true;

        GameObject obj = new GameObject("_CheckVersionObj"); ;
        CheckVersionScript checkVersionScript = obj.AddComponent<CheckVersionScript>();
        checkVersionScript.SetCallBack(CheckVersionCallback);

        ShowLoadingUI(true);
        mPopPanel.gameObject.SetActive(false);
        mNewVersionPopPanel.gameObject.SetActive(false);
        mMaintainPopPanel.gameObject.SetActive(false);

        return true;
    }

    private void CheckVersionCallback(CheckVersionScript.CheckVersionResult result)
    {
        // Outcomes are tested in order: error, then new version, then maintenance. For example, a
        // result with both HaveNewVersion and IsServerMaintain set shows only the new-version
        // panel.
        bool pass = false;

        if (result.Error)
        {
            ShowLoadingUI(false);

            mPopPanel.Open(true);
            mPopPanel.SetTitle("NOTICE");
            mPopPanel.SetDescription("Connection Error!");
        }
        else if (result.HaveNewVersion)
        {
            ShowLoadingUI(false);

            mNewVersionPopPanel.Open(true);
            mNewVersionPopPanel.SetDescription("An updated version is required to continue playing.");
            
            // A required update also resets the stored "LoginTimes" counter to 0.
            PlayerPrefs.SetInt("LoginTimes", 0);
        }
        else if (result.IsServerMaintain)
        {
            ShowLoadingUI(false);

            mMaintainPopPanel.Open(true);
            mMaintainPopPanel.ShowOkbutton(false);
            mMaintainPopPanel.SetTitle("NOTICE");
            mMaintainPopPanel.SetDescription(result.ServerMaintainContent);
        }
        else
        {
            // This is the only branch that clears the running flag and hides this UI; the others
            // leave the loading view hidden and a panel open.
            m_bCheckVersion = false;
            pass = true;

            gameObject.SetActive(false);
        }

        if(mPassCheckVersion != null)
        {
            mPassCheckVersion(pass, result);
        }
    }

    void ShowLoadingUI(bool bShow)
    {
        mLoadingUI.SetActive(bShow);
    }
    
    /// <summary>
    /// Closes the error panel and hides the whole UI, but the running flag stays set.
    /// </summary>
    public void Click_PopPanelOK()
    {
        mPopPanel.Close();
        gameObject.SetActive(false);
    }

    public void Click_NewVersionPopPanelOK()
    {
        // Opens the store URL from the data config; the panel and this object stay active
        // afterwards.
        string URL = BrariVex.ConfigManager.Instance().GetDataConfig().GetAppITunesURL();
        Application.OpenURL(URL);
    }
}
