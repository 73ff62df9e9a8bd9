using UnityEngine;
using System.Collections;
using Boomlagoon.JSON;
using BrariVex;

/// <summary>
/// Checks a store purchase with the IAP verify server that the version check names (SetServer), one
/// purchase at a time: the receipt is submitted (the server answers a ticket and a nonce), then the
/// ticket is verified; the server grants a receipt once. A time-out or lost connection is reported
/// once and the step is sent again every RetryDelay seconds until the server answers; until then
/// IsCanVerify is false. The submit's callback gets the nonce, the ticket and the tries so far
/// (submits, verifies) for the game's pending-transaction list.
/// </summary>
public class ServerIAPVerify : MonoBehaviour
{
    public const string ServerName = "_IapVerifyServer";
    public const string SubmitAction = "SubmitIapReceipt";     // {deviceid, bundleid, productid, orderid, receipt, signature} -> {code, ticket, random}
    public const string VerifyAction = "VerifyIapReceipt";     // {ticket, random} -> {code}; code 0 is verified
    public const float RetryDelay = 30.0f;

    private class Transaction
    {
        public string key, identifier, receipt, signature, random = string.Empty;
        public int ticket, submitTries, verifyTries;
        public bool reported;
        public System.Action<string, string, string, string, string, int, int, int> onSubmitSuccess;
        public System.Action<string, string, string> onSubmitFailed, onSubmitTimeout, onVerifySuccess, onVerifyFailed, onVerifyTimeout;
        public System.Action<string> onSubmitNetError, onVerifyNetError;
    }

    private static ServerIAPVerify sInstance = null;
    private static string sServerUrl = string.Empty;

    private string m_BundleID = string.Empty;
    private System.Action<string> m_PurchaseCallBack = null;
    private Transaction m_Current = null;

    public static ServerIAPVerify Instance()
    {
        if (sInstance == null)
        {
            GameObject obj = new GameObject("_ServerIAPVerify");
            DontDestroyOnLoad(obj);
            sInstance = obj.AddComponent<ServerIAPVerify>();
        }
        return sInstance;
    }

    /// <summary>The IAP verify server of the version check's answer; while it is empty nothing can be verified.</summary>
    public static void SetServer(string url)
    {
        sServerUrl = url ?? string.Empty;
        if (sServerUrl.Length > 0)
        {
            HttpClient.Instance().AddServer(ServerName, sServerUrl, GameClient.m_ProtocolTimeOut,
                ConfigManager.Instance().GetDataConfig().GetHttpProtocolEncryptKey());
        }
    }

    public void SetBundleID(string bundleID)
    {
        m_BundleID = bundleID;
    }

    /// <summary>Also called with the product id of each purchase the server verified.</summary>
    public void SetPurchaseCallBack(System.Action<string> callBack)
    {
        m_PurchaseCallBack = callBack;
    }

    public bool IsCanVerify()
    {
        return sServerUrl.Length > 0 && m_Current == null;
    }

    public void VerifyIAP(string key, string identifier, string receipt, string signature,
        System.Action<string, string, string, string, string, int, int, int> onSubmitSuccess,
        System.Action<string, string, string> onSubmitFailed, System.Action<string, string, string> onSubmitTimeout,
        System.Action<string> onSubmitNetError,
        System.Action<string, string, string> onVerifySuccess, System.Action<string, string, string> onVerifyFailed,
        System.Action<string, string, string> onVerifyTimeout, System.Action<string> onVerifyNetError)
    {
        if (!IsCanVerify())
        {
            return;
        }
        Transaction t = new Transaction();
        t.key = key;
        t.identifier = identifier;
        t.receipt = receipt;
        t.signature = signature;
        t.onSubmitSuccess = onSubmitSuccess;
        t.onSubmitFailed = onSubmitFailed;
        t.onSubmitTimeout = onSubmitTimeout;
        t.onSubmitNetError = onSubmitNetError;
        t.onVerifySuccess = onVerifySuccess;
        t.onVerifyFailed = onVerifyFailed;
        t.onVerifyTimeout = onVerifyTimeout;
        t.onVerifyNetError = onVerifyNetError;
        m_Current = t;
        Submit();
    }

    void Submit()
    {
        Transaction t = m_Current;
        t.submitTries++;
        Hashtable request = new Hashtable();
        request["deviceid"] = GameApp.GetInstance().GetGameData().DeviceID;
        request["bundleid"] = m_BundleID;
        request["productid"] = t.key;
        request["orderid"] = t.identifier;
        request["receipt"] = t.receipt;
        request["signature"] = t.signature;
        HttpClient.Instance().SendRequest(ServerName, SubmitAction, LitJson.JsonMapper.ToJson(request),
            gameObject.name, GetType().Name, "Submit_Response", null);
    }

    void Verify()
    {
        Transaction t = m_Current;
        t.verifyTries++;
        Hashtable request = new Hashtable();
        request["ticket"] = t.ticket;
        request["random"] = t.random;
        HttpClient.Instance().SendRequest(ServerName, VerifyAction, LitJson.JsonMapper.ToJson(request),
            gameObject.name, GetType().Name, "Verify_Response", null);
    }

    void Submit_Response(int taskId, int result, string server, string action, string response, string param)
    {
        Transaction t = m_Current;
        JSONObject json = Answer(result, response);
        if (json == null)
        {
            if (!t.reported)
            {
                t.reported = true;
                if (result == (int)NetErrorCode.Timeout) t.onSubmitTimeout(t.key, t.identifier, t.receipt);
                else t.onSubmitNetError(t.key);
            }
            Invoke("Submit", RetryDelay);
        }
        else if ((int)json.GetNumber("code") == 0)
        {
            t.ticket = (int)json.GetNumber("ticket");
            t.random = json.GetString("random");
            t.reported = false;
            t.onSubmitSuccess(t.key, t.identifier, t.receipt, t.signature, t.random, t.ticket, t.submitTries, t.verifyTries);
            Verify();
        }
        else
        {
            m_Current = null;
            t.onSubmitFailed(t.key, t.identifier, t.receipt);
        }
    }

    void Verify_Response(int taskId, int result, string server, string action, string response, string param)
    {
        Transaction t = m_Current;
        JSONObject json = Answer(result, response);
        if (json == null)
        {
            if (!t.reported)
            {
                t.reported = true;
                if (result == (int)NetErrorCode.Timeout) t.onVerifyTimeout(t.key, t.identifier, t.receipt);
                else t.onVerifyNetError(t.key);
            }
            Invoke("Verify", RetryDelay);
        }
        else if ((int)json.GetNumber("code") == 0)
        {
            m_Current = null;
            t.onVerifySuccess(t.key, t.identifier, t.receipt);
            if (m_PurchaseCallBack != null)
            {
                m_PurchaseCallBack(t.key);
            }
        }
        else
        {
            m_Current = null;
            t.onVerifyFailed(t.key, t.identifier, t.receipt);
        }
    }

    // The server's answer, or null when it did not answer (time-out, connection) or answered no JSON.
    private static JSONObject Answer(int result, string response)
    {
        return result == (int)NetErrorCode.None ? JSONObject.Parse(response) : null;
    }
}
