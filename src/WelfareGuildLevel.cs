/*
 * Shows one guild level as a selectable toggle in the welfare panel. When the level is above the
 * current guild's level, it greys the sprites and shows a lock.
 */
using BrariVex;
using System;
using UnityEngine;

public class WelfareGuildLevel : MonoBehaviour, IDataSetter<int>
{
    [SerializeField]
    private UIToggle toggle;

    [SerializeField]
    private UISprite bg;

    [SerializeField]
    private UISprite level;

    [SerializeField]
    private UISprite lockSprite;

    public int Data { get; private set; }

    private Action<int> onSelected;

    private void Awake()
    {
        toggle.onChange = new System.Collections.Generic.List<EventDelegate>() { new EventDelegate(OnSelected) };
    }

    public void Set(int data)
    {
        this.Data = data;

        // Read from the game data on each Set, so the locked look reflects the guild level at that
        // moment.
        int guildLevel = GameApp.GetInstance().GetGameData().Guild.Level;

        level.spriteName = string.Format("lv{0}", Data);

        // For example, with Data 3 and guild level 2, the level sprite becomes "lv3_hui", "_hui"
        // is added to the current background name, and the lock is shown.
        if (Data > guildLevel)
        {
            bg.spriteName += "_hui";
            level.spriteName += "_hui";
            lockSprite.gameObject.SetActive(true);
        }

    }


    public void AddEvent(Action<int> onSelected)
    {
        this.onSelected = onSelected;
    }

    private void OnSelected()
    {
        // Only a change to on reports the level, so selecting another level does not also report
        // the one being switched off.
        if (toggle.value && onSelected != null)
        {
            onSelected(this.Data);
        }
    }

    public void Select(bool isSelected)
    {
        toggle.value = isSelected;
    }
}
