/*
 * Shows one welfare entry as a toggle with an icon and, for buff effects, a value label. It
 * reports the entry to a single callback when its toggle is switched on.
 */
using BrariVex;
using System;
using UnityEngine;

public class Welfare : MonoBehaviour, IDataSetter<WelfareData>
{
    [SerializeField]
    private UIToggle toggle;

    [SerializeField]
    private UISprite icon;

    [SerializeField]
    private UILabel label;

    public WelfareData Data { get; private set; }

    private Action<WelfareData> onSelected;

    private void Awake()
    {
        // Replaces any onChange delegates with this one alone, so only OnSelected reacts to the
        // toggle.
        toggle.onChange = new System.Collections.Generic.List<EventDelegate>() { new EventDelegate(OnSelected) };
    }

    public void Set(WelfareData data)
    {
        this.Data = data;
        this.icon.spriteName = data.icon;

        if (data.effect is WelfareEffectBuff)
        {
            WelfareEffectBuff effect = (data.effect as WelfareEffectBuff);
            // Positive values get a plus sign and percent values get a percent sign. For example,
            // 5 with percent set gives "+5%", and -3 without it gives "-3". Non-buff effects leave
            // the label as it was.
            this.label.text = (effect.value > 0 ? "+" : string.Empty) + string.Format(effect.percent ? "{0}%" : "{0}", effect.value);
        }
    }


    public void AddEvent(Action<WelfareData> onSelected)
    {
        this.onSelected = onSelected;
    }

    private void OnSelected()
    {
        // Toggle changes also fire when a toggle turns off, so the value check keeps only the
        // switch to on.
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
