/*
 * Shows a paged battle-point ranking list and a separate row for the player's own rank. Fill
 * clears the view, registers GetBPRankCallback on GameClient and requests ranks for this device.
 * The callback copies the rows and, after half a second, YieldFill builds the current page and the
 * own-rank row. The scroll view's top and bottom hooks move one page back or forward, and
 * CreatePage rebuilds up to 100 rows from dataList. A click on any row passes that row's id to the
 * callback given to SetClickRankCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BPRankModule : MonoBehaviour
{
    private const int AUTO_NUMBER_LENGTH = 9;
    private const int numPerPage = 100;

    [SerializeField]
    ScrollView sv;
    [SerializeField]
    UIGrid grid;
    [SerializeField]
    BattlePointRank prefab;
    [SerializeField]
    Transform myRankAnchor;

    int currentPage;

    List<BattlePointRankData> dataList = new List<BattlePointRankData>();
    BattlePointRankData myRankData;
    List<BattlePointRank> rankList = new List<BattlePointRank>();

    BattlePointRank myRank;

    System.Action<string> onClickRankCallback;

    void Awake()
    {
        // The prefab is only a template: CreateObject activates each clone, and hiding the
        // original keeps it out of the grid.
        prefab.gameObject.SetActive(false);
    }

    void Start()
    {
        sv.onTop = PrevPage;
        sv.onBottom = NextPage;
    }

    void OnDestroy()
    {
        if (GameClient.HasInstance())
        {
            GameClient.Instance().getBattlePointRankCallback = null;
        }
    }

    void Clear()
    {
        // Deactivating first hides each row at once, because Destroy only takes effect at the end
        // of the frame.
        foreach (BattlePointRank p in rankList)
        {
            p.gameObject.SetActive(false);
            Destroy(p.gameObject);
        }
        rankList.Clear();
    }

    void CreatePage()
    {
        Clear();

        // Page p starts at row p*100. With 250 rows, page 2 builds rows 200 to 249, which is 50
        // rows; names restart at "000000001" on every page.
        int rankIndex = currentPage * numPerPage;
        for (int i = 0; i < numPerPage && rankIndex < dataList.Count; i++, rankIndex++)
        {
            GameObject gob = prefab.gameObject;
            rankList.Add(BrariVexTools.CreateObject<BattlePointRank, BattlePointRankData>(dataList[rankIndex], gob, (rankList.Count + 1).ToString("D" + AUTO_NUMBER_LENGTH), grid.transform, true));
            rankList[rankList.Count - 1].SetClickCallback(HandleClickRank);
        }

        grid.Reposition();
        // Top is bound only after the first page, bottom only while rows remain past the last one
        // built. With 250 rows, page 1 ends at 200 < 249 (bound), and page 2 ends at 250 < 249
        // (not bound).
        sv.BindTopAndBottom(currentPage > 0, rankIndex < dataList.Count - 1);
    }

    void PrevPage()
    {
        // The page is clamped to [0, floor(count/100)], so 250 rows allow pages 0 to 2. When the
        // clamped value equals the current page, nothing is rebuilt.
        int newPage = Mathf.Clamp(currentPage - 1, 0, Mathf.FloorToInt(dataList.Count * 1.0f / numPerPage));
        if (newPage != currentPage)
        {
            currentPage = newPage;
            CreatePage();
        }
    }

    void NextPage()
    {
        int newPage = Mathf.Clamp(currentPage + 1, 0, Mathf.FloorToInt(dataList.Count * 1.0f / numPerPage));
        if (newPage != currentPage)
        {
            currentPage = newPage;
            CreatePage();
        }
    }

    void RmoveAll()
    {
        // Returns to page 0 with no rows and unbinds both scroll ends until a new reply arrives.
        Clear();
        currentPage = 0;
        grid.Reposition();
        sv.BindTopAndBottom(false, false);

        if (null != myRank)
        {
            myRank.gameObject.SetActive(false);
            Destroy(myRank.gameObject);
            myRank = null;
        }
    }

    /// <summary>
    /// Runs after the delay; it rebuilds the page and replaces any earlier own-rank row, placing it
    /// at the anchor's origin.
    /// </summary>
    IEnumerator YieldFill(float waitTime)
    {
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        CreatePage();

        GameObject prefab = this.prefab.gameObject;

        if (myRankData != null)
        {
            if (null != myRank)
            {
                myRank.gameObject.SetActive(false);
                Destroy(myRank.gameObject);
                myRank = null;
            }
            myRank = BrariVexTools.CreateObject<BattlePointRank, BattlePointRankData>(myRankData, prefab, "MyRank", myRankAnchor, true);
            myRank.transform.localPosition = Vector3.zero;
            myRank.SetClickCallback(HandleClickRank);
        }
    }

    public void Fill()
    {
        gameObject.SetActive(true);

        RmoveAll();

        // The callback is set before the request so the reply is routed to this module.
        GameClient.Instance().getBattlePointRankCallback = GetBPRankCallback;
        GameClient.Instance().GetBattlePointRank(BrariVex.GameApp.GetInstance().GetGameData().DeviceID);
    }

    public void Close()
    {
        gameObject.SetActive(false);

        GameClient.Instance().getBattlePointRankCallback = null;
    }

    void GetBPRankCallback(List<BattlePointRankData> rankList, BattlePointRankData myRank)
    {
        dataList.Clear();
        dataList.AddRange(rankList);
        myRankData = myRank;

        // An empty list triggers no rebuild, so the view stays empty and myRankData is stored but
        // not shown.
        if (dataList.Count > 0)
        {
            sv.BindTopAndBottom(false, false);
            // Cancels a fill still pending from an earlier reply, so only the latest data is
            // built; the scroll ends stay unbound until it runs.
            StopAllCoroutines();
            StartCoroutine(YieldFill(0.5f));
        }
    }

    public void SetClickRankCallback(System.Action<string> callback)
    {
        onClickRankCallback = callback;
    }

    void HandleClickRank(string guildId)
    {
        if (null != onClickRankCallback)
        {
            onClickRankCallback(guildId);
        }
    }
}
