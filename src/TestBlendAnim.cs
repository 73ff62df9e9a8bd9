/*
 * Drives a character's Animation component: Start loops Run01_Rocket on layer 0 and caches the
 * Fire01_Rocket length, and Update, while a fire start time is set, fades the fire clip out over
 * its last 0.06 s as the run clip fades back in. SetAnims splits several clips into lower- and
 * upper-body copies masked to skeleton branches, and AnimOK sets up a looping Down45 pose with a
 * partly weighted UpFire01 over it.
 */
using UnityEngine;

public class TestBlendAnim : MonoBehaviour
{
    public GameObject m_WeaponObj;

    private float m_FireAnimLength;

    /// <summary>
    /// Negative means no fire fade is in progress; Update sets it back to -1 once the fire clip has
    /// ended.
    /// </summary>
    private float m_FireStartTime = -1.0f;
    private float m_FireAnimWeight = 1.0f;

    void Start()
    {
 
        string runAnimName = "Run01_Rocket";
        GetComponent<Animation>()[runAnimName].wrapMode = WrapMode.Loop;
        GetComponent<Animation>()[runAnimName].layer = 0;
        GetComponent<Animation>()[runAnimName].speed = 1.0f;
        GetComponent<Animation>().CrossFade(runAnimName);

        string fireAnimName = "Fire01_Rocket";
        // Cached so Update can time the fade-out against the clip's length.
        m_FireAnimLength = GetComponent<Animation>()[fireAnimName].length;
    }

    void Update()
    {
        
        // Entered only in the final 0.06 s window of the fire clip.
        if ((m_FireStartTime >= 0) && (Time.time - m_FireStartTime >= m_FireAnimLength - 0.06f))
        { 
            if (Time.time - m_FireStartTime <= m_FireAnimLength)
            {
                // Linear ramp over that window: with a 1.0 s clip and 0.97 s elapsed, weight =
                // (1.0 - 0.97) / 0.06 = 0.5.
                m_FireAnimWeight = (m_FireAnimLength - (Time.time - m_FireStartTime)) / 0.06f;
                string fireAnimName = "Fire01_Rocket";
                GetComponent<Animation>()[fireAnimName].blendMode = AnimationBlendMode.Blend;
                GetComponent<Animation>()[fireAnimName].weight = m_FireAnimWeight;
                
                string runAnimName = "Run01_Rocket";
                // Run weight is the complement, so the two weights sum to 1 throughout the fade.
                GetComponent<Animation>()[runAnimName].weight = 1.0f - m_FireAnimWeight;
                
            }
            else
            {
                // Past the clip's end: stop blending until a new start time is set.
                m_FireStartTime = -1;
                
            }
        }
    }

    void SetAnims()
    {
        // LowerBody(的部分)
        Transform lowerBody = transform.Find("Bip01");
        // Each group copies an existing clip under a new name with AddClip, then limits the copy
        // with AddMixingTransform to one branch of the skeleton.
        AnimationClip IdleLowerBodyClip = GetComponent<Animation>()["Idle01"].clip;
        GetComponent<Animation>().AddClip(IdleLowerBodyClip, "Idle01_LowerBody");
        // 创建Mixing遮罩 表示只影响LowerBody的部分
        GetComponent<Animation>()["Idle01_LowerBody"].AddMixingTransform(lowerBody);
        // Lower-body copies sit on layer 0, and upper-body copies on layer 1 take precedence on
        // the bones both cover.
        GetComponent<Animation>()["Idle01_LowerBody"].layer = 0;

        // IdleUpperBody(的部分)
        IdleLowerBodyClip = GetComponent<Animation>()["Idle01"].clip;
        GetComponent<Animation>().AddClip(IdleLowerBodyClip, "Idle01_UpperBody");
        // 创建Mixing遮罩 表示只影响UpperBody的部分
        lowerBody = transform.Find("Bip01/UpBodyRotate");
        // The upper-body mask starts at Bip01/UpBodyRotate, a child of Bip01, so its bones are
        // also inside the lower-body mask.
        GetComponent<Animation>()["Idle01_UpperBody"].AddMixingTransform(lowerBody);
        GetComponent<Animation>()["Idle01_UpperBody"].layer = 1;

        // Run（LowerBody）(的部分)
        IdleLowerBodyClip = GetComponent<Animation>()["Run01"].clip;
        GetComponent<Animation>().AddClip(IdleLowerBodyClip, "Run01_LowerBody");
        // 创建Mixing遮罩 表示只影响 LowerBody 的部分
        lowerBody = transform.Find("Bip01");
        GetComponent<Animation>()["Run01_LowerBody"].AddMixingTransform(lowerBody);
        GetComponent<Animation>()["Run01_LowerBody"].layer = 0;

        // Run（UpperBody）(的部分)
        IdleLowerBodyClip = GetComponent<Animation>()["Run01"].clip;
        GetComponent<Animation>().AddClip(IdleLowerBodyClip, "Run01_UpperBody");
       
        // 创建Mixing遮罩 表示只影响 UpperBody 的部分
        lowerBody = transform.Find("Bip01/UpBodyRotate");
        GetComponent<Animation>()["Run01_UpperBody"].AddMixingTransform(lowerBody);
        GetComponent<Animation>()["Run01_UpperBody"].layer = 1;

        // Forward（LowerBody）(的部分)
        IdleLowerBodyClip = GetComponent<Animation>()["Forward01"].clip;
        GetComponent<Animation>().AddClip(IdleLowerBodyClip, "Forward01_LowerBody");
        // 创建Mixing遮罩 表示只影响 LowerBody 的部分
        lowerBody = transform.Find("Bip01");
        GetComponent<Animation>()["Forward01_LowerBody"].AddMixingTransform(lowerBody);
        GetComponent<Animation>()["Forward01_LowerBody"].layer = 0;

        // Forward（UpperBody）(的部分)
        IdleLowerBodyClip = GetComponent<Animation>()["Forward01"].clip;
        GetComponent<Animation>().AddClip(IdleLowerBodyClip, "Forward01_UpperBody");
 
        // 创建Mixing遮罩 表示只影响 UpperBody 的部分
        lowerBody = transform.Find("Bip01/UpBodyRotate");
        GetComponent<Animation>()["Forward01_UpperBody"].AddMixingTransform(lowerBody);
        GetComponent<Animation>()["Forward01_UpperBody"].layer = 1;

        lowerBody = transform.Find("Bip01/UpBodyRotate");
        // UpFire01 and DownFire01 are first set as additive layer-2 overlays on the upper body,
        // starting at zero weight.
        GetComponent<Animation>()["UpFire01"].blendMode = AnimationBlendMode.Additive;
        GetComponent<Animation>()["UpFire01"].AddMixingTransform(lowerBody);
        GetComponent<Animation>()["UpFire01"].layer = 2;
   
        GetComponent<Animation>()["UpFire01"].weight = 0;
       
        GetComponent<Animation>()["DownFire01"].blendMode = AnimationBlendMode.Additive;
        GetComponent<Animation>()["DownFire01"].AddMixingTransform(lowerBody);
        GetComponent<Animation>()["DownFire01"].layer = 2;
        

        GetComponent<Animation>()["DownFire01"].weight = 0;



        lowerBody = transform.Find("Bip01/UpBodyRotate");
        // UpFire01 is then set to a normal blend on layer 1; these later assignments replace its
        // additive layer-2 settings above.
        GetComponent<Animation>()["UpFire01"].blendMode = AnimationBlendMode.Blend;
        GetComponent<Animation>()["UpFire01"].AddMixingTransform(lowerBody);
        GetComponent<Animation>()["UpFire01"].layer = 1;

        GetComponent<Animation>()["UpFire01"].weight = 0;


        // Down45 uses the same upper-body mask on layer 1, starting at zero weight.
        GetComponent<Animation>()["Down45"].blendMode = AnimationBlendMode.Blend;
        GetComponent<Animation>()["Down45"].AddMixingTransform(lowerBody);
        GetComponent<Animation>()["Down45"].layer = 1;

        GetComponent<Animation>()["Down45"].weight = 0;



        // Fire（LowerBody）(的部分)
        IdleLowerBodyClip = GetComponent<Animation>()["Fire01"].clip;
        // Fire01 gets the same lower/upper split as Idle01, Run01 and Forward01.
        GetComponent<Animation>().AddClip(IdleLowerBodyClip, "Fire01_LowerBody");
        // 创建Mixing遮罩 表示只影响 LowerBody 的部分
        lowerBody = transform.Find("Bip01");
        GetComponent<Animation>()["Fire01_LowerBody"].AddMixingTransform(lowerBody);
        GetComponent<Animation>()["Fire01_LowerBody"].layer = 0;

        // Fire（UpperBody）(的部分)
        IdleLowerBodyClip = GetComponent<Animation>()["Fire01"].clip;
        GetComponent<Animation>().AddClip(IdleLowerBodyClip, "Fire01_UpperBody");

        // 创建Mixing遮罩 表示只影响 UpperBody 的部分
        lowerBody = transform.Find("Bip01/UpBodyRotate");
        GetComponent<Animation>()["Fire01_UpperBody"].AddMixingTransform(lowerBody);
        GetComponent<Animation>()["Fire01_UpperBody"].layer = 1;

    }


    /// <summary>
    /// Higher layers take their weight first, so UpFire01 at 0.2 on layer 2 leaves the remaining
    /// 80% to Down45 on layer 1.
    /// </summary>
    void AnimOK()
    {

        GetComponent<Animation>()["UpFire01"].blendMode = AnimationBlendMode.Blend;
        GetComponent<Animation>()["UpFire01"].wrapMode = WrapMode.Loop;
        GetComponent<Animation>()["UpFire01"].layer = 2;
        GetComponent<Animation>()["UpFire01"].enabled = true;

        GetComponent<Animation>()["UpFire01"].weight =(0.2f);

        GetComponent<Animation>()["Down45"].wrapMode = WrapMode.Loop;
        GetComponent<Animation>()["Down45"].layer = 1;
        GetComponent<Animation>()["Down45"].weight = 1;
        // Play with the default mode stops other clips on layer 1 and starts Down45.
        GetComponent<Animation>().Play("Down45");
    }


}
