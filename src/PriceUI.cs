/*
 * Shows one price as a sprite name and a text value; Reset blanks both.
 */
using UnityEngine;

public class PriceUI : MonoBehaviour 
{
    public UISprite		image;
    public UILabel		value;

    public void Reset()
    {
        image.spriteName = string.Empty;
        value.text = string.Empty;
    }

    public void SetPrice(string iconName, string priceValue)
    {
        image.spriteName = iconName;
        value.text = priceValue;
    }
}
