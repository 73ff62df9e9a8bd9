/*
 * Shows one floating number or message, animates it and then destroys its own GameObject. The
 * caller invokes SetData once. SetData stores the BloodType, places the object (scaling and
 * offsetting the position, or using it as given), sets the label text and colour, and calls one
 * InitModeN routine that starts iTween scale, move or colour tweens. Every frame, Update
 * dispatches on the stored type to the matching UpdateModeN; only modes 2 and 5 add motion or
 * fading there. Every mode ends with a tween whose oncomplete callback is OnAnimComplete, which
 * destroys the object.
 */
using UnityEngine;
using BrariVex;

/// <summary>
/// 
/// 用法：
/// Halo_DamageDataUI.Create(3, Halo_DamageDataUI.BloodType.TYPE_ADDBLODD, transform);
/// 
/// </summary>
public class Halo_DamageDataUI : MonoBehaviour
{
    /// <summary>
    /// Selects both the start-up look in SetData and the per-frame routine in Update; every value
    /// listed here has a case in both switches.
    /// </summary>
    public enum BloodType
    {
        TYPE_ADDBLODD,			  //	加血
        TYPE_DELETEBLOOD,		  //	减血
        TYPE_DELETEMUCHBLOOD,     //	暴掉血
        TYPE_DELETEBLOOD_HEADSHOT,//	爆头减血
        TYPE_ADDMONYE,            //        加金钱
        TYPE_DYNMESSAGE,          //        显示动态消息
        TYPE_LOOPTASK,            //        循环任务->追击任务
        TYPE_ADDSCORE_KOH,        //     生存模式显示获得积分
        /// <summary>
        /// Explicit numbering: TYPE_ADDCRYSTAL is 20, so TYPE_ADDVOUCHER is 21 and
        /// TYPE_ADDHalloweenCake is 22, while the earlier members run 0 to 7.
        /// </summary>
        TYPE_ADDCRYSTAL = 20,         //	加钻石,
        TYPE_ADDVOUCHER,          //      加优惠券
        TYPE_ADDHalloweenCake,
    }


    public UILabel m_valueText1;                 //伤害显示值1
    public UILabel m_valueText2;                 //伤害显示值2//

    /// <summary>
    /// Written only by SetData and read every frame by Update; until SetData runs it holds the
    /// first member, TYPE_ADDBLODD, so Update already runs the mode 2 motion with zero speeds.
    /// </summary>
    private BloodType m_textType;
    /// <summary>
    /// Resolved from the child named "sprite" in InitMode1 and in the reward cases of SetData;
    /// UpdateMode5 dereferences it, so any path into mode 5 must assign it first.
    /// </summary>
    UISprite meshSprite;   //贴图

    /// <summary>
    /// Speeds are in local units per second and gravity in units per second squared; only
    /// UpdateMode2 integrates them.
    /// </summary>
    protected float m_fSpeedX;
    protected float m_fSpeedY;
    protected float m_fGrivity;
    /// <summary>
    /// Seconds elapsed since InitMode5; UpdateMode5 keeps the icon opaque until it reaches 0.5.
    /// </summary>
    protected float fadeTime;   //淡化时间

    /// <summary>
    /// Called by name through the iTween "oncomplete" hash entries, so renaming it stops every mode
    /// from cleaning itself up; destroying the object also ends its Update calls.
    /// </summary>
    public void OnAnimComplete()
    {
        GameObject.Destroy(gameObject);
    }

    #region  Mode1动画处理
    /// <summary>
    /// 初始化Mode1
    /// </summary>
    protected void InitMode1()
    {
        // 显示效果
        m_valueText1.color = new Color(1.0f, 0.5647059f, 0.0f, 1.0f);

        // Requires a child named "sprite" with a UISprite; it is made fully transparent rather
        // than disabled, so only the text stays visible in this mode.
        meshSprite = transform.Find("sprite").GetComponent<UISprite>();
        meshSprite.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);

        // 暴掉血不要显示贴图

        // 显示效果
        gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        // The two scale tweens overlap by time: the first grows from 0.1 to 3 over 1 s with a
        // bounce, and the second waits 1 s, shrinks back to 1 over 0.5 s and then destroys the
        // object, giving a 1.5 s lifetime.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 3.0f, "time", 1, "easetype", iTween.EaseType.easeOutBounce));
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "delay", 1, "time", 0.5, "easetype", iTween.EaseType.linear, "oncomplete", "OnAnimComplete", "oncompletetarget", gameObject));

        // A random sideways offset of up to 80 units and a rise of 50 to 70 units are reached
        // within 0.2 s, so the popup jumps away from the hit point before the bounce finishes.
        float xoffset = Random.Range(-80.0f, 80.0f);
        m_fSpeedX = xoffset / 0.5f;
        Vector3 newPosition = gameObject.transform.localPosition + new Vector3(xoffset, Random.Range(50.0f, 70.0f), 0.0f);
        iTween.MoveTo(gameObject, iTween.Hash("position", newPosition, "islocal", true, "time", 0.2, "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// 更新Mode1
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    protected void UpdateMode1(float deltaTime)
    {
    }

    #endregion

    #region  Mode2动画处理
    /// <summary>
    /// 初始化Mode2
    /// </summary>
    protected void InitMode2(Vector3 maxScale)
    {
        // Starts invisible at zero scale so the first tween can grow it from nothing.
        gameObject.transform.localScale = Vector3.zero;

        // 显示效果
        iTween.ScaleTo(gameObject, iTween.Hash("scale", maxScale, "time", 0.5, "easetype", iTween.EaseType.easeOutExpo));
        // Grows to maxScale over 0.5 s, then after a 0.5 s delay shrinks to zero over 0.5 s and
        // destroys the object, so the popup lives about 1 second in total.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "delay", 0.5, "time", 0.5, "easetype", iTween.EaseType.linear, "oncomplete", "OnAnimComplete", "oncompletetarget", gameObject));

        // Random launch values for the arc that UpdateMode2 integrates, e.g. speedY 220 and
        // gravity 330 put the peak at 220 / 330 ≈ 0.67 s, after which the number falls while it
        // shrinks.
        m_fSpeedX = Random.Range(-80.0f, 80.0f);
        m_fSpeedY = Random.Range(200.0f, 250.0f);
        m_fGrivity = Random.Range(300.0f, 400.0f);
    }

    /// <summary>
    /// 更新Mode2
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    protected void UpdateMode2(float deltaTime)
    {
        // Explicit Euler step: the position moves with the current speed first, then gravity
        // lowers the vertical speed for the next frame.
        gameObject.transform.localPosition += new Vector3(m_fSpeedX, m_fSpeedY, 0.0f) * deltaTime;
        m_fSpeedY -= m_fGrivity * deltaTime;
    }

    #endregion

    #region  Mode3动画处理
    /// <summary>
    /// 初始化Mode3_加血
    /// </summary>
    protected void InitMode3()
    {
        // 显示效果
        iTween.MoveTo(gameObject, iTween.Hash("y", 100, "islocal", true, "time", 2, "delay", 0.5, "easetype", "linear"));
        // Rises to local y = 100 between 0.5 s and 2.5 s, while the alpha fades to 0 between 1.5 s
        // and 3.5 s; the fade's completion destroys the object.
        iTween.ColorTo(gameObject, iTween.Hash("a", 0, "time", 2.0f, "delay", 1.5, "oncomplete", "OnAnimComplete", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// 更新Mode3_加血
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    protected void UpdateMode3(float deltaTime)
    {
    }

    #endregion

    #region  Mode4动画处理
    /// <summary>
    /// 初始化Mode4_循环任务
    /// </summary>
    protected void InitMode4()
    {
        // 显示效果
        gameObject.transform.localScale = Vector3.one * 0.1f;
        // Pops in over 0.5 s, growing from 0.1 to 2 while the alpha goes to 1, then holds until
        // 1.5 s.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 2.0f, "time", 0.5, "easetype", iTween.EaseType.easeOutExpo));
        iTween.ColorTo(gameObject, iTween.Hash("a", 1, "time", 0.5));
        // From 1.5 s the scale and alpha both go to zero over 0.5 s; the fade's completion
        // destroys the object at about 2 s.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5, "delay", 1.5, "easetype", iTween.EaseType.easeOutExpo));
        iTween.ColorTo(gameObject, iTween.Hash("a", 0, "time", 0.5, "delay", 1.5, "oncomplete", "OnAnimComplete", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// 更新Mode4_循环任务
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    protected void UpdateMode4(float deltaTime)
    {
    }
    #endregion

    #region  Mode5动画处理
    /// <summary>
    /// 初始化Mode5_加金币
    /// </summary>
    protected void InitMode5()
    {
        // 显示效果
        iTween.MoveTo(gameObject, iTween.Hash("y", 100, "islocal", true, "time", 1.5, "delay", 0.5, "easetype", "linear"));
        // The colour tween fades to 0.2 alpha rather than 0, and it fires the destroy at 2 s; the
        // icon sprite gets its own separate fade from UpdateMode5.
        iTween.ColorTo(gameObject, iTween.Hash("a", 0.2, "time", 1.5, "delay", 0.5, "oncomplete", "OnAnimComplete", "oncompletetarget", gameObject));
        fadeTime = 0;
    }

    /// <summary>
    /// 更新Mode5_加金币
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    protected void UpdateMode5(float deltaTime)
    {
        // Example: at 60 fps each frame removes 0.8 / 60 ≈ 0.013 alpha once 0.5 s has passed, so a
        // fully opaque icon reaches zero alpha 1.25 s later, at 1.75 s, shortly before the 2 s
        // destroy.
        fadeTime += deltaTime;
        if (fadeTime < 0.5f) { return; }

        float alphaValue = 0.8f * deltaTime;
        meshSprite.color -= new Color(0.0f, 0.0f, 0.0f, alphaValue);
    }
    #endregion

	/// <summary>
	/// Runs every frame for the object's whole life; only modes 2 and 5 have per-frame work, while
	/// the other modes rely entirely on their tweens.
	/// </summary>
	private void Update()
    {
        switch (m_textType)
        {
            case BloodType.TYPE_DELETEMUCHBLOOD:    UpdateMode1(Time.deltaTime); break;
            // Healing shares the mode 2 arc with normal and headshot damage; only the colour and
            // scale set in SetData differ.
            case BloodType.TYPE_ADDBLODD:
            case BloodType.TYPE_DELETEBLOOD:        
            case BloodType.TYPE_DELETEBLOOD_HEADSHOT: 	UpdateMode2(Time.deltaTime); break;
            case BloodType.TYPE_DYNMESSAGE:
            case BloodType.TYPE_ADDSCORE_KOH:       UpdateMode3(Time.deltaTime); break;
            case BloodType.TYPE_LOOPTASK:           UpdateMode4(Time.deltaTime); break;
            case BloodType.TYPE_ADDMONYE:
            case BloodType.TYPE_ADDCRYSTAL:
            case BloodType.TYPE_ADDVOUCHER:
            case BloodType.TYPE_ADDHalloweenCake:     UpdateMode5(Time.deltaTime); break;
        }
    }

    /// <summary>
    /// Must be called once, right after the popup is created. The position is first set by
    /// isWorldPosition, and then some cases override it. The switch order matters: colour and
    /// sprite changes happen before InitModeN, and every InitModeN either starts tweens from the
    /// current transform or, for modes 3 and 5, reads meshSprite later.
    /// </summary>
    public void SetData(string text, Vector3 position, BloodType type, bool isWorldPosition = true)
    {
        m_textType = type;

        if (isWorldPosition)
		{
            // Halves the input and shifts it by a quarter of the screen; e.g. on a 1024×768
            // screen, a position of (800, 600) becomes (400, 300) − (256, 192) = (144, 108).
            transform.localPosition = 0.5f * position - new Vector3(Screen.width * 0.25f, Screen.height * 0.25f, 0.0f);
		}
		else
		{
			transform.localPosition = position;
		}
        m_valueText1.text = text;

        switch (m_textType)
        {
            case BloodType.TYPE_DELETEMUCHBLOOD: InitMode1(); break;
            // Plain damage is white, and its "sprite" child is deactivated so only the number
            // shows.
            case BloodType.TYPE_DELETEBLOOD:
                {
                    m_valueText1.color = Color.white;
                    transform.Find("sprite").gameObject.SetActive(false);
                    InitMode2(Vector3.one);
                }break;
            // Healing keeps the "sprite" child active, unlike the two damage cases.
            case BloodType.TYPE_ADDBLODD:
                {
                    m_valueText1.color = new Color(25.0f / 255.0f, 173.0f / 255.0f, 36.0f / 255.0f);
                    InitMode2(Vector3.one);
                }break;
            case BloodType.TYPE_DELETEBLOOD_HEADSHOT:
                {
                  m_valueText1.color = new Color(239.0f / 255.0f, 0.0f / 255.0f, 0.0f / 255.0f);
                  transform.Find("sprite").gameObject.SetActive(false);
                  // Headshots reuse mode 2 but peak at double scale.
                  InitMode2(Vector3.one * 2.0f);
                }break;
            // This case, ADDSCORE_KOH and LOOPTASK all reassign the raw position, which discards
            // the conversion done above when isWorldPosition is true.
            case BloodType.TYPE_DYNMESSAGE:
                {
                    transform.localPosition = position;
                    InitMode3();
                } break;
            case BloodType.TYPE_ADDSCORE_KOH:
                {
                    m_valueText1.text = text;
                    transform.localPosition = position;
                    InitMode3();
                } break;
            case BloodType.TYPE_LOOPTASK:
                {
                    m_valueText1.text = text;
                    transform.localPosition = position;
                    InitMode4();
                } break;
            case BloodType.TYPE_ADDMONYE:
                {
                    m_valueText1.color = new Color(255.0f / 255.0f, 219.0f / 255.0f, 34.0f / 255.0f);
                    // Z is forced to −20, keeping the x and y already set above.
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -20.0f);
                    // meshSprite has to be assigned here because InitMode5 does not look it up and
                    // UpdateMode5 fades it every frame.
                    meshSprite = transform.Find("sprite").GetComponent<UISprite>();
                    meshSprite.spriteName = "JB";
                    InitMode5();
                }break;
            case BloodType.TYPE_ADDCRYSTAL:
                {
                    m_valueText1.color = new Color(255.0f / 255.0f, 219.0f / 255.0f, 34.0f / 255.0f);
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -20.0f);
                    meshSprite = transform.Find("sprite").GetComponent<UISprite>();
                    meshSprite.spriteName = "SJ";
                    InitMode5();
                }break;
            case BloodType.TYPE_ADDVOUCHER:
                {
                    m_valueText1.color = new Color(255.0f / 255.0f, 219.0f / 255.0f, 34.0f / 255.0f);
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -20.0f);
                    meshSprite = transform.Find("sprite").GetComponent<UISprite>();
                    meshSprite.spriteName = "VOUCHER";
                    InitMode5();
                }break;
            case BloodType.TYPE_ADDHalloweenCake:
                {
                    m_valueText1.color = new Color(255.0f / 255.0f, 219.0f / 255.0f, 34.0f / 255.0f);
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -20.0f);
                    meshSprite = transform.Find("sprite").GetComponent<UISprite>();
                    meshSprite.spriteName = "icon_cake";
                    InitMode5();
                } break;
        }
    }
}
