/*
 * Drives a stronghold progress panel through three EventCenter events, each carrying a stronghold
 * id. A show event claims the panel for its id when none is held, update events change the bar and
 * sprite only for the held id, and a hide event for that id hides the panel and releases it.
 * Handlers are registered in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class UpdateRevivalStrongHoldPanelEvent
{
    public int id;
    public int groupId;
    public float progress;
}

public class ShowRevivalStrongHoldPanelEvent
{
    public int id;
}

public class HideRevivalStrongHoldPanelEvent
{
    public int id;
}

public class RevivalStrongHoldPanel : MonoBehaviour {

    private const string redSprite = "zhadan_zhanling_hong";
    private const string blueSprite = "zhadan_zhanling_lan";

    public UISlider progressBar;

    public UISprite sprite;

    /// <summary>
    /// A value of -1 means no stronghold holds the panel.
    /// </summary>
    private int currentId = -1;
	// Use this for initialization
	void Awake () {
        EventCenter.Instance.Register<UpdateRevivalStrongHoldPanelEvent>(HandleUpdateRevivalStrongHoldPanelEvent);
        EventCenter.Instance.Register<ShowRevivalStrongHoldPanelEvent>(HandleShowRevivalStrongHoldPanelEvent);
        EventCenter.Instance.Register<HideRevivalStrongHoldPanelEvent>(HandleHideRevivalStrongHoldPanelEvent);
        // Hiding after registering leaves the panel invisible while its handlers stay registered,
        // so a later show event can still activate it.
        Hide();
	}

    void OnDestroy()
    {
        EventCenter.Instance.Unregister<UpdateRevivalStrongHoldPanelEvent>(HandleUpdateRevivalStrongHoldPanelEvent);
        EventCenter.Instance.Unregister<ShowRevivalStrongHoldPanelEvent>(HandleShowRevivalStrongHoldPanelEvent);
        EventCenter.Instance.Unregister<HideRevivalStrongHoldPanelEvent>(HandleHideRevivalStrongHoldPanelEvent);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void SetProgress(int groupId, float progress)
    { 
        // Group 1 gets blueSprite; every other group, 0 or 2 included, gets redSprite.
        if (groupId == 1)
        {
            sprite.spriteName = blueSprite;
        }
        else
        {
            sprite.spriteName = redSprite;
        }
        progressBar.value = progress;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void HandleUpdateRevivalStrongHoldPanelEvent(object sender, UpdateRevivalStrongHoldPanelEvent evt)
    {
        if (currentId == evt.id)
        {
            SetProgress(evt.groupId, evt.progress);
        }
    }

    void HandleShowRevivalStrongHoldPanelEvent(object sender, ShowRevivalStrongHoldPanelEvent evt)
    {
        // While id 3 is held, a show event for id 5 is ignored until id 3 is hidden.
        if (currentId == -1 || currentId == evt.id)
        {
            Show();
            currentId = evt.id;
        }
    }

    void HandleHideRevivalStrongHoldPanelEvent(object sender, HideRevivalStrongHoldPanelEvent evt)
    {
        if (currentId == evt.id)
        {
            Hide();
            currentId = -1;
        }
    }
}
