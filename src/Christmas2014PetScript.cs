/*
 * Drives a pet that idles until Init binds it to a player. On even frames it plays a one-shot
 * skill animation with a hand-bone particle effect every five seconds while the player is not
 * dead, and between skills it switches to a looping move animation. SkillAnimEvent heals the bound
 * player by a share of their maximum health.
 */
using UnityEngine;

public class Christmas2014PetScript : MonoBehaviour
{
    public Transform mHandBone;
    public GameObject mSkillEffectPrefab;

    private const float mfTimeInterval = 5.0f;

    private Vector3 mHandBoneOffsetOfEffect = new Vector3(-0.1f, 0, 0);

    private readonly string mIdleAnim = "Idle";
    private readonly string mMoveAnim = "Move";
    private readonly string mSkillAnim = "Skill";
    private readonly float mfPercent = 0.15f;

    private ParticleSystem mSkillEffect = null;
    private BrariVex.Player mPlayer = null;
    /// <summary>
    /// A negative value means the cycle has not started. Awake sets it to -1 and Init sets it to
    /// the current time, so the skill cycle begins only after Init.
    /// </summary>
    private float mfTimer = -1;

    public void Init(BrariVex.Player player)
    {
        mPlayer = player;
        mfTimer = Time.time;
    }

    void Awake()
    {
        GetComponent<Animation>()[mIdleAnim].wrapMode = WrapMode.Loop;
        GetComponent<Animation>().CrossFade(mIdleAnim);
        mfTimer = -1;
    }

    void Start()
    {
        GetComponent<Animation>()[mMoveAnim].wrapMode = WrapMode.Loop;
    }

    void Update()
    {
        if (mPlayer == null)
        {
            return;
        }

        if((Time.frameCount % 2 == 0) && (mfTimer >= 0.0f))
        {
            if((Time.time - mfTimer) > mfTimeInterval)
            {
                if(mPlayer != null && mPlayer.GetState() != mPlayer.DEAD_STATE)
                {
                    mfTimer = Time.time;
                    GetComponent<Animation>()[mSkillAnim].wrapMode = WrapMode.Once;
                    GetComponent<Animation>().CrossFade(mSkillAnim);

                    // The effect is created once, parented to the hand bone at the offset, and
                    // then reused; its first child must carry the ParticleSystem.
                    if(mSkillEffect == null)
                    {
                        GameObject go = Instantiate(mSkillEffectPrefab) as GameObject;
                        go.transform.parent = mHandBone;
                        go.transform.localPosition = mHandBoneOffsetOfEffect;
                        mSkillEffect = go.transform.GetChild(0).GetComponent<ParticleSystem>();
                    }

                    mSkillEffect.Stop(true);
                    mSkillEffect.loop = false;
                    mSkillEffect.Play(true);
                }
                
            }
            else if((!GetComponent<Animation>().IsPlaying(mSkillAnim)) && (!GetComponent<Animation>().IsPlaying(mMoveAnim)))
            {
                GetComponent<Animation>().CrossFade(mMoveAnim);
            }
        }
    }

    public void SkillAnimEvent()
    {
        if(mPlayer != null)
        {
            float fcent = 0f;
            // Only the master player gets a heal amount: 15% of max HP, rounded, so 215 gives
            // 32.25 and then 32. For any other player, GetHealed still runs, with 0.
            if (BrariVex.GameApp.GetInstance().GetGameScene().IsMaster(mPlayer))
            {
                fcent = mPlayer.GetMaxHp() * mfPercent;
            }

            mPlayer.GetHealed(Mathf.RoundToInt(fcent), "SkillEffect/Skill_SantaHeal");
        }
    }
}
