/*
 * Provides popup panels that show a title, a description and either yes/no buttons or a single OK
 * button. GameCommonPopPanel.Open activates the panel, shows one button set and pushes onto
 * HandleEscapeScript an entry made from the panel's hash code and the OK or No button, whichever
 * is visible. Callers fill text through SetTitle and SetDescription, and ClickOk raises okEvent.
 * GameCommonPopPanel2 and GameCommonPopPanelWithPrice add price and guild point display, while
 * GameCommonPopPanelBig writes its description into one of two labels with different pivots.
 */
using UnityEngine;
using System;

public class GameCommonPopPanel : CommonModule_PopPanel
{
    public UILabel m_descText;
    public UILabel m_titleText;

    public UIImageButton m_yesButton;
    public UIImageButton m_noButton;
    public UIImageButton m_okButton;
    /// <summary>
    /// Raised by ClickOk; while it is null, clicking OK does nothing.
    /// </summary>
    public System.Action okEvent;

    public void Open(bool isShowOKButton = false)
    {
        this.gameObject.SetActive(true);

        if (isShowOKButton)
        {
            this.ShowOkbutton(true);
            this.ShowYesButton(false);
            this.ShowNoButton(false);

            // In OK mode the OK button is the only button shown, so it is the one paired with the
            // panel's hash code.
            HandleEscapeScript.Push(EventClosureFactory.CreateNGUIButtonCllickEventHashCode(this.GetHashCode(), this.m_okButton.gameObject));
        }
        else
        {
            this.ShowOkbutton(false);
            this.ShowYesButton(true);
            this.ShowNoButton(true);

            // In yes/no mode the No button is the one paired with the panel's hash code.
            HandleEscapeScript.Push(EventClosureFactory.CreateNGUIButtonCllickEventHashCode(this.GetHashCode(), this.m_noButton.gameObject));
        }
    }

    /// <summary>
    /// Close only deactivates the game object; the HandleEscapeScript entry pushed by Open is not
    /// touched here.
    /// </summary>
    public override void Close()
    {
        this.gameObject.SetActive(false);
    }

    public void ShowYesButton(bool show)
    {
        // Each show and set method skips silently when its widget is unassigned, so a panel prefab
        // may leave out any of these widgets.
        if (null != this.m_yesButton)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(this.m_yesButton.gameObject, show);
        }
    }

    public void ShowNoButton(bool show)
    {
        if (null != this.m_noButton)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(this.m_noButton.gameObject, show);
        }
    }

    public void ShowOkbutton(bool show)
    {
        if (null != this.m_okButton)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(this.m_okButton.gameObject, show);
        }
    }

    public void SetDescription(string text)
    {
        if (null != this.m_descText)
        {
            CommonModule_TUIMisc.SetLabel(this.m_descText, text);
        }
    }

    public void SetTitle(string text)
    {
        if (null != this.m_titleText)
        {
            CommonModule_TUIMisc.SetLabel(this.m_titleText, text);
        }
    }

    /// <summary>
    /// Raises okEvent if one is set; the panel stays open unless the handler closes it.
    /// </summary>
    public void ClickOk()
    {
        if(this.okEvent != null)
        {
            okEvent();
        }
    }
}

public class GameCommonPopPanel2 : GameCommonPopPanel
{
    public UISprite mPriceTypeImage;
    public UILabel mPriceText;
    public UILabel mObsidianCountText;

    public UILabel mGuildPointPrefix;
    public UILabel mGuildPointDesc;

    /// <summary>
    /// The price and guild point widgets are written without null checks, so all of them must be
    /// assigned. A positive guildPoint such as 5 shows both guild point labels with the text "+ 5";
    /// zero or a negative value hides both.
    /// </summary>
    public void SetParam(string strPriceImage, string strPriceValue, string strObsidianCount, int guildPoint)
    {
        this.mPriceTypeImage.spriteName = strPriceImage;
        this.mPriceText.text = strPriceValue;
        this.mObsidianCountText.text = strObsidianCount;

        if (0 < guildPoint)
        {
            this.mGuildPointPrefix.gameObject.SetActive(true);
            this.mGuildPointDesc.gameObject.SetActive(true);
            this.mGuildPointDesc.text = "+ " + guildPoint.ToString();
        }
        else
        {
            this.mGuildPointPrefix.gameObject.SetActive(false);
            this.mGuildPointDesc.gameObject.SetActive(false);
        }
    }
}

public class GameCommonPopPanelBig : CommonModule_PopPanel
{
    public enum enDescTextPivotType
    {
        DescTextPivotType_LeftTop,
        DescTextPivotType_Center,
    }
    enDescTextPivotType mDescTextPivotType = enDescTextPivotType.DescTextPivotType_Center;

    public UILabel m_titleText;
    public UILabel m_descText_Pivot_LeftTop;
    public UILabel m_descText_Pivot_Center;

    public UIImageButton m_yesButton;
    public UIImageButton m_noButton;
    public UIImageButton m_okButton;

    /// <summary>
    /// Unlike GameCommonPopPanel.Open, this only hides buttons and pushes nothing onto
    /// HandleEscapeScript; buttons it does not hide keep whatever visibility they already had.
    /// </summary>
    public void Open(bool isShowOKButton = false)
    {
        this.gameObject.SetActive(true);

        if (isShowOKButton)
        {
            this.ShowYesButton(false);
            this.ShowNoButton(false);
        }
        else
        {
            this.ShowOkbutton(false);
        }
    }

    public override void Close()
    {
        this.gameObject.SetActive(false);
    }

    public void ShowYesButton(bool show)
    {
        if (null != this.m_yesButton)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(this.m_yesButton.gameObject, show);
        }
    }

    public void ShowNoButton(bool show)
    {
        if (null != this.m_noButton)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(this.m_noButton.gameObject, show);
        }
    }

    public void ShowOkbutton(bool show)
    {
        if (null != this.m_okButton)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(this.m_okButton.gameObject, show);
        }
    }

    public void SetDescriptionFontSize(int font_size)
    {
        // Only the left-top label's font size changes; the center label keeps its own size.
        this.m_descText_Pivot_LeftTop.fontSize = font_size;
    }

    public void SetDescription(enDescTextPivotType descTextPivotType, string text)
    {
        // One label receives the text and the other is cleared, so switching pivot between calls
        // leaves no stale text behind; a value outside the enum takes the default branch and
        // behaves like Center.
        switch (descTextPivotType)
        {
            case enDescTextPivotType.DescTextPivotType_Center:
                CommonModule_TUIMisc.SetLabel(this.m_descText_Pivot_LeftTop, string.Empty);
                CommonModule_TUIMisc.SetLabel(this.m_descText_Pivot_Center, text);
                break;
            case enDescTextPivotType.DescTextPivotType_LeftTop:
                CommonModule_TUIMisc.SetLabel(this.m_descText_Pivot_LeftTop, text);
                CommonModule_TUIMisc.SetLabel(this.m_descText_Pivot_Center, string.Empty);
                break;
            default:
                CommonModule_TUIMisc.SetLabel(this.m_descText_Pivot_LeftTop, string.Empty);
                CommonModule_TUIMisc.SetLabel(this.m_descText_Pivot_Center, text);
                break;
        }
    }

    public void SetTitle(string text)
    {
        if (null != this.m_titleText)
        {
            CommonModule_TUIMisc.SetLabel(this.m_titleText, text);
        }
    }
}

public class GameCommonPopPanelWithPrice : GameCommonPopPanel
{
    public UISprite mPriceTypeImage;
    public UILabel mPriceText;

    public void SetPriceTypeIcon(string sprite)
    {
        this.mPriceTypeImage.spriteName = sprite;
    }

    /// <summary>
    /// The integer is shown in plain ToString form, so 1500 becomes "1500".
    /// </summary>
    public void SetPrice( int price)
    {
        this.mPriceText.text = price.ToString();
    }
}
