/*
 * Shows a rent-expiration popup: opening the panel, then filling its title, duration and
 * description labels from caller-supplied strings.
 */
using UnityEngine;

public class Halo_RentExpirationPopPanel : CommonModule_PopPanel
{    
    public TUILabel m_descText;
    public TUILabel m_titleText;
    public TUILabel m_durationText;
    public TUIButtonClick m_okButton;
    
    private void Awake()
    {
    }

    private void Update()
    {
    }

    public void SetRentData(string title, string duration, string desc)
    {
        // The panel is opened before the labels are filled.
        Open();
        CommonModule_TUIMisc.SetLabel(m_descText, desc);
        CommonModule_TUIMisc.SetLabel(m_titleText, title);
        CommonModule_TUIMisc.SetLabel(m_durationText, duration);
    }
}
