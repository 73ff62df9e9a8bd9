/*
 * Plays a one-off pulse on the circle images. Awake hides them and saves the object's starting
 * scale and sprite color. PlayCircleAnimation shows them, runs the inherited scale-and-fade
 * coroutine and registers EndCircleAnimation as the end event. That handler hides the images again
 * and restores the saved scale and color, so Awake must have run first.
 */
using UnityEngine;

public class Halo_CircleAnimation : CommonModule_CommonAnimation
{
    public GameObject[] m_circleImage;

    private Vector3 m_initialLocalScale;
    private Color m_initialColor;

    private void Awake()
    {         
        ShowCircleImage(false);

        m_initialLocalScale = transform.localScale;
        TUIMeshSprite sprite = transform.GetComponent<TUIMeshSprite>();
        if (null != sprite)
        {
            m_initialColor = sprite.color;
        }
        else
        {
            // Without a TUIMeshSprite, the object must carry a UISprite for the color to be saved;
            // the same choice is repeated when restoring.
            m_initialColor = transform.GetComponent<UISprite>().color;
        }
    }

    // Use this for initialization
    void Start () 
    {
	
	}

    public void PlayCircleAnimation()
    {
        // Unity cannot start a coroutine on an inactive object, so nothing happens while the
        // object is hidden.
        if(gameObject.activeInHierarchy)
        {
            ShowCircleImage(true);

            StartCoroutine(ScaleAndChangeAlphaAnimation(
                m_circleImage,
                0.15f, 1.05f, 1.5f, 0.95f, 0.05f ));

            AddEndAnimationEvent(EndCircleAnimation);
        }
    }

    void EndCircleAnimation()
    {
        ShowCircleImage(false);

        transform.localScale = m_initialLocalScale;
        TUIMeshSprite sprite = transform.GetComponent<TUIMeshSprite>();
        if (null != sprite)
        {
            sprite.color = m_initialColor;
        }
        else
        {
            transform.GetComponent<UISprite>().color = m_initialColor;
        }
    }

    public void ShowCircleImage( bool show )
    {
        // Only the first array element is toggled; the recursive call also covers its children.
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_circleImage[0], show);
    }
}
