using UnityEngine;
using BraneZa;
using System.Collections.Generic;

/// <summary>
/// Receives the outcome of a version check: error flag, version, maintenance and announcement
/// texts, IAP verify server and the server list.
/// </summary>
public delegate void OnCheckVersionCallBack(bool bError, string strVersion, string serverMaintainContent, 
    string serverAnnouncementContent, string strIapVerifyServer, List<CheckVersionScript.ServerInfo> serverInfo);
