/*
 * Runs a deployable shield item that a player places. Init binds the owner and refills hit points.
 * If a build object is set, Init shows the build effect and hides the shield body; otherwise it
 * shows the body at once. It then plays an activation sound. Update waits for the build time after
 * Init, then turns on the body's particles and looping animations, and cancels the shield if the
 * owner dies first. Damage arrives through GotHit, usually via the base class OnHit, and reaching
 * zero hit points runs OnDead, which reports the destruction, releases the break effect and
 * destroys the shield.
 */
using UnityEngine;
using BrariVex;

public class AdvancingShieldScript : ItemScript
{
	public GameObject m_BuildingObj;
	public GameObject m_AdvancingShieldObj;
	public GameObject destroy_effect_;

	private float m_DamageAvoidPercent;
	private float m_MaxHp = 500;
	private float m_Hp = 500;
	/// <summary>
	/// Seconds between Init and the shield body appearing; the body shows on the first Update more
	/// than 0.01 s after Init.
	/// </summary>
	private float m_BuildTimeTotal = 0.01f;
	/// <summary>
	/// A negative value means no build is pending, so Update does nothing until Init stores the
	/// current time here; Update also reads m_Player, which Init sets in the same call.
	/// </summary>
	private float m_BuildStartTime = -1;

	private ItemObjType item_obj_type_ = ItemObjType.AdvancingShield;

	public float MaxHP
	{
		get
		{
			return m_MaxHp;
		}
		set
		{
			m_MaxHp = value;
		}
	}

	public float HP
	{
		get
		{
			return m_Hp;
		}
		set
		{
			m_Hp = value;
		}
	}

	public float DamageAvoidPercent
	{
		get
		{
			return m_DamageAvoidPercent;
		}
		set
		{
			m_DamageAvoidPercent = value;
		}
	}
	
	public override ItemObjType GetItemType()
    {
        return item_obj_type_;
    }
	
	protected override void CreateHitEffect(Vector3 effectPosition)
	{
        SceneHitParticleManager.Instance().CreateHitParticle(SceneHitParticleManager.enSceneHitParticleType.AdvancingShieldHit,
                                                             effectPosition);
    }

	public override void GotHit(ItemOnHitInfo hitInfo)
    {
		// With DamageAvoidPercent 0.25, Random.Range returns below 0.25 about one time in four and
		// the whole hit is dropped; at zero or below the roll is skipped.
		if (m_DamageAvoidPercent > 0.0f 
		    && Random.Range(0.0f, 1.0f) < m_DamageAvoidPercent)
		{
			return;
		}
		
		float realDamage = hitInfo.Damage;

        // Shield-ignoring hits are tripled against this shield: 40 damage with ShieldIgnore set
        // removes 120, taking a fresh 500 HP shield to 380.
        if (hitInfo.ShieldIgnore)
        {
            realDamage = hitInfo.Damage * 3;
        }

        m_Hp -= realDamage;
        if (m_Hp <= 0)
        {
            OnDead();
        }
    }

    public override void OnDead()
    {
        SendItemDestroy();
        if (destroy_effect_ != null)
        {
            // The break effect is a child that is detached and enabled here. It removes itself after 2
            // seconds through TimerDestroyScript.
            destroy_effect_.transform.parent = null;
            destroy_effect_.SetActive(true);
            TimerDestroyScript _timerdestory = destroy_effect_.AddComponent<TimerDestroyScript>();
            _timerdestory.m_Life = 2.0f;
            TAudioController audiocontroller = destroy_effect_.AddComponent<TAudioController>();
            audiocontroller.PlayAudio("skills_shield_broken");
        }
        // Destroy is deferred to the end of the frame, and because destroy_effect_ was unparented
        // above it outlives the shield and plays the broken-shield sound.
        Destroy(gameObject);
    }

	public void Init(Player player, ItemObjType item_obj_type)
    {
		m_Player = player;
        item_obj_type_ = item_obj_type;
        // Hit points are refilled here and again when the build finishes in Update, so damage
        // taken during the build does not carry over.
        m_Hp = m_MaxHp;
        m_BuildStartTime = Time.time;
        if (m_BuildingObj != null)
        {
            if (!m_BuildingObj.activeInHierarchy)
            {
                m_BuildingObj.SetActive(true);
            }
            ParticleSystem buildparticlesystem = m_BuildingObj.GetComponent<ParticleSystem>();
            if (buildparticlesystem != null)
            {
                // Clear then Play restarts the build effect from scratch, so a reused object shows
                // no leftover particles; looping keeps it emitting past a single cycle.
                buildparticlesystem.Clear(true);
                buildparticlesystem.loop = true;
                buildparticlesystem.enableEmission = true;
                buildparticlesystem.Play(true);

                // The timer component is reused if already present, so repeated Init calls do not
                // stack a second one; its active time follows the build particle duration.
                DisactiveTimerScript timerscript = m_BuildingObj.GetComponent<DisactiveTimerScript>();
                if (timerscript == null)
                {
                    timerscript = m_BuildingObj.AddComponent<DisactiveTimerScript>();
                }
                timerscript.activeTime = buildparticlesystem.duration;
                timerscript.Init();
            }
            // While building, the shield body stays hidden until Update reveals it.
            if (m_AdvancingShieldObj != null)
            {
                m_AdvancingShieldObj.SetActive(false);
            }
        }
        else if (m_AdvancingShieldObj != null)
        {
            // Without a build object the body is shown immediately; Update still runs its
            // completion step once the build time passes, because m_BuildStartTime was set above.
            m_AdvancingShieldObj.SetActive(true);
        }
        if (destroy_effect_ != null)
        {
            destroy_effect_.SetActive(false);
        }

        // The audio component is reused on repeat Init calls rather than added again.
        TAudioController audiocontroller = gameObject.GetComponent<TAudioController>();
        if (audiocontroller == null)
        {
            audiocontroller = gameObject.AddComponent<TAudioController>();
        }
        audiocontroller.PlayAudio("skills_shield_active");
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if (m_BuildStartTime >= 0)
        {
            // If the owner dies before the build completes, the shield is removed without running
            // OnDead, so no destroy message or break effect is produced.
            if (m_Player.HP <= 0)
            {
                m_BuildStartTime = -1;
                Destroy(gameObject);
                return;
            }
            if (Time.time - m_BuildStartTime > m_BuildTimeTotal)
            {
                // Resetting to -1 makes this completion block run only once per Init.
                m_BuildStartTime = -1;
                m_Hp = m_MaxHp;
                m_AdvancingShieldObj.SetActive(true);

                ParticleSystem shieldparticlesystem = m_AdvancingShieldObj.GetComponent<ParticleSystem>();
                if (shieldparticlesystem != null)
                {
                    shieldparticlesystem.Clear(true);
                    shieldparticlesystem.enableEmission = true;
                    shieldparticlesystem.Play(true);
                }

                // Every child Animation that has a clip is switched to looping and started by its
                // clip name.
                Animation[] shieldanimations = m_AdvancingShieldObj.GetComponentsInChildren<Animation>();
                if (shieldanimations != null)
                {
                    foreach (Animation anim in shieldanimations)
                    {
                        if (anim.clip != null)
                        {
                            anim.wrapMode = WrapMode.Loop;
                            anim.Play(anim.clip.name);
                        }
                    }
                }
            }
        }
	}
}
