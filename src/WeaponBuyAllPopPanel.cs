/*
 * Confirmation popup for buying a set of weapons at one price. SetParam opens the panel, fills the
 * icon, description and price, and clones a hidden icon prefab into the grid once per image name.
 * When the icon row is wider than the clip panel, Update slides the grid left by the overflow
 * width and back again, repeatedly. Close destroys the clones and stops the sliding. RegisterEvent
 * wires OK and cancel and makes escape click cancel.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponBuyAllPopPanel : CommonModule_PopPanel
{
	public UISprite 				m_iconImage;
	public PriceUI                  m_price;
	public UILabel                  m_descText;
	public UIImageButton 			m_okButton;
	public UIImageButton 			m_cancelButton;
    public UISprite		            m_weaponIconPrefab;
    public UIGrid                   m_grid;
    public UIPanel                  m_clipPanel;

    public List<WeaponCategory> BuyWeaponList{get;set;}
		
	public int Price { get; set; }
	
	public void RegisterEvent( UIEventListener.VoidDelegate yesEvt, UIEventListener.VoidDelegate noEvt )
	{
		UIEventListener.Get( m_okButton.gameObject ).onClick =yesEvt;
		UIEventListener.Get( m_cancelButton.gameObject ).onClick =noEvt;

		HandleEscapeScript.Push( EventClosureFactory.CreateNGUIButtonCllickEventHashCode( this.GetHashCode(), m_cancelButton.gameObject ) );
	}
	
	public void UnRegisterEvent()
	{
		UIEventListener.Get( m_okButton.gameObject ).onClick = null;
		UIEventListener.Get( m_cancelButton.gameObject ).onClick = null;
	}
	
	void Awake()
	{
		this.Close();
       
        m_weaponIconPrefab.gameObject.SetActive(false);

	}

    enum ScrollDirection
    {
        Left,
        Right
    };

    /// <summary>
    /// Grid x where scrolling starts, and where it turns back while moving right.
    /// </summary>
    const float weaponIconStartX = -170f;

    bool startAutoScroll = false;

    /// <summary>
    /// How far left of the start the grid travels: content width minus view width, set by SetParam.
    /// </summary>
    float scrollValue = 0f;

    ScrollDirection scrollDirection = ScrollDirection.Left;

    /// <summary>
    /// Grid movement in local units per second, scaled by frame time in Update.
    /// </summary>
    public float scrollSpeed = 50f;

	void Update()
	{
        if (startAutoScroll)
        {
            if (scrollDirection == ScrollDirection.Left)
            {
                m_grid.transform.localPosition -= new Vector3(scrollSpeed * Time.deltaTime, 0f, 0f);
                // The direction turns only after x passes the limit, so the grid can overshoot by
                // up to one frame's step before reversing.
                if (m_grid.transform.localPosition.x < weaponIconStartX - scrollValue)
                {
                    scrollDirection = ScrollDirection.Right;
                }
            }
            else
            {
                m_grid.transform.localPosition += new Vector3(scrollSpeed * Time.deltaTime, 0f, 0f);
                if (m_grid.transform.localPosition.x > weaponIconStartX)
                {
                    scrollDirection = ScrollDirection.Left;
                }
            }
        }
	}
	
	public void SetParam( string icon, string desc, int price, List<string> listImages  )
	{
        this.Open();
		this.Price = price;
		m_iconImage.spriteName = icon;
        m_descText.text = desc;
        m_price.SetPrice("VOUCHER","X " + price);
        // The grid is moved back to its start before icons are added, so each new list begins at
        // the same point.
        m_grid.transform.localPosition = new Vector3(weaponIconStartX, 0f, 0f);
        for (int i = 0; i < listImages.Count; i++)
		{
			UISprite sprite = UISprite.Instantiate(m_weaponIconPrefab) as UISprite;
            sprite.transform.parent = m_grid.transform;
            sprite.transform.localScale = new Vector3(0.4f,0.4f,1f);
            // Icons are placed by hand one cell width apart instead of by the grid's own layout.
            sprite.transform.localPosition = new Vector3(i * m_grid.cellWidth, 0f, 0f);
            sprite.spriteName = listImages[i];
            sprite.gameObject.SetActive(true);
		}

        m_weaponIconPrefab.gameObject.SetActive(false);

        // Example: a cell width of 100 and 6 icons give 600. With a 400-wide view, scrollValue is
        // 200, so the grid travels between -170 and -370, about 4 seconds each way at speed 50.
        float fContent = m_grid.cellWidth * listImages.Count;
        float fViewValue = m_clipPanel.GetViewSize().x;
        scrollValue = fContent - fViewValue;
        // A row that fits leaves startAutoScroll unchanged here; Close is what sets it back to
        // false.
        if (scrollValue > 0f)
        {
            startAutoScroll = true;
            scrollDirection = ScrollDirection.Left;
        }
	}
	
	public override void Open()
	{
        base.Open();
		this.transform.localPosition = new Vector3( 0.0f, 0.0f, this.transform.localPosition.z );
	}

	public override void Close()
	{
		base.Close();

        // Destroy is deferred to frame end, so the children stay in place while the loop indexes
        // through them.
        for (int i = 0; i < m_grid.transform.childCount;i++ )
        {
            GameObject.Destroy(m_grid.transform.GetChild(i).gameObject);
        }

        startAutoScroll = false;
	}
}
