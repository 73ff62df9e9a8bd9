/*
 * Runs a shootable target whose HP, score, energy and movement pattern come from a TrainEnemyCfg
 * passed to Init, which must run before Update reads that config. Incoming damage is scaled by the
 * weapon's training multiplier, and a kill reports score and energy to the owning
 * ITrainEnemyCallback before spawning a hit effect and destroying the object. Type2 and Type3
 * ping-pong between the x bounds through chained iTween oncomplete callbacks. Type4 and Type5
 * alternate timed move and stand phases in Update. Type5 also falls over after a fixed lifetime,
 * notifying the callback first.
 */
using System;
using UnityEngine;
using BrariVex;

public class TrainEnemyScript : ItemScript {

    /// <summary>
    /// The owner is told about kills and auto-disappearance; it is set in Init.
    /// </summary>
    private ITrainEnemyCallback m_TriggerBelongTo;
    private DataConfig.TrainEnemyCfg m_TrainEnemyCfg;

    private bool m_bMove = false;
    private bool m_bFallingDown = false;
	private float m_MaxHp = 500.0f;
	private float m_Hp = 500.0f;
    /// <summary>
    /// x holds the left limit and y the right limit on world x; Awake's defaults are replaced in
    /// Init.
    /// </summary>
    private Vector2 m_v2MoveBound = Vector2.zero;
    private Vector3 m_v3StartPos = Vector3.zero;
    private float m_fMoveSpeed = 1.0f;
    private bool m_bMoveStartWithRight = true;
    /// <summary>
    /// Type4 and Type5 state: m_bMove alternates moving and standing, m_fTimer04 counts the current
    /// phase, m_fMoveTime04 is its random length, and m_fStandTime04 is the fixed pause.
    /// </summary>
    private float m_fMoveSpeed04 = 1.0f;
    private float m_fMoveTime04 = 2.5f;
    private float m_fStandTime04 = 1.5f;
    private float m_fTimer04 = -1.0f;
    /// <summary>
    /// Seconds after Init before a Type5 enemy falls over by itself.
    /// </summary>
    private float m_fAutoDisappearTime = 6f;
    private float m_fStartTime = -1;



    public override ItemObjType GetItemType()
    {
        return ItemObjType.TrainEnemy;
    }

	public float MaxHP
	{
		get { return m_MaxHp; }
		set { m_MaxHp = value; }
	}

	public float HP
	{
		get { return m_Hp; }
		set { m_Hp = value; }
	}

    /// <summary>
    /// Damage from a real weapon is scaled by that weapon's level-0 m_trainDmgPer; for example, 100
    /// damage with 0.5 becomes 50. The HP &gt; 0 guard ensures the kill is reported to the callback
    /// only once.
    /// </summary>
    public override void GotHit(ItemOnHitInfo hitInfo)
    {
		if (hitInfo.WeaponCategory != WeaponCategory.NoWeapon)
		{
			WeaponInfo weaponInfo = ConfigManager.Instance().GetDataConfig().GetWeaponInfo(hitInfo.WeaponCategory, 0);
			if (null != weaponInfo)
			{
				hitInfo.Damage = hitInfo.Damage * weaponInfo.m_trainDmgPer;
			}
		}

		if (HP > 0)
		{
			HP -= hitInfo.Damage;
			if (HP <= 0)
			{
				m_TriggerBelongTo.EnemyKilled(this, m_TrainEnemyCfg.m_TrainEnemyScore, m_TrainEnemyCfg.m_TrainEnemyEnergy);
				OnDead();
			}
		}
    }

    void Awake()
    {
        m_v3StartPos = transform.position;
        m_v2MoveBound = new Vector2(-10f, 10f);
    }

    void Start()
    {

    }

    void Update()
    {
        // Once FallDown starts, per-frame logic stops. Type1 to Type3 do nothing here, since Type2
        // and Type3 movement runs as iTween chains.
        if (!m_bFallingDown)
        {
            if (m_TrainEnemyCfg.m_TrainEnemyType == DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type1)
            {

            }
            else if (m_TrainEnemyCfg.m_TrainEnemyType == DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type2)
            {

            }
            else if (m_TrainEnemyCfg.m_TrainEnemyType == DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type3)
            {

            }
            else if (m_TrainEnemyCfg.m_TrainEnemyType == DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type4)
            {
                if (m_bMove)
                {
                    // Both phases share the timer: moving lasts a random 1 to 3 seconds, then
                    // standing lasts 1.5 seconds, and the timer resets at each switch.
                    m_fTimer04 += Time.deltaTime;
                    if (m_fTimer04 > m_fMoveTime04)
                    {
                        m_bMove = false;
                        m_fTimer04 = 0.0f;
                    }
                    else
                    {
                        if (m_bMoveStartWithRight)
                        {
                            transform.Translate(m_fMoveSpeed04 * Time.deltaTime, 0, 0, Space.World);
                            // The direction flips only after the x position crosses a bound, so it
                            // can overshoot by one frame's step, for example 0.1 at speed 5 and dt
                            // 0.02.
                            if (transform.position.x > m_v2MoveBound.y)
                                m_bMoveStartWithRight = false;
                        }
                        else
                        {
                            transform.Translate(-m_fMoveSpeed04 * Time.deltaTime, 0, 0, Space.World);
                            if (transform.position.x < m_v2MoveBound.x)
                                m_bMoveStartWithRight = true;
                        }
                    }
                }
                else
                {
                    m_fTimer04 += Time.deltaTime;
                    if (m_fTimer04 > m_fStandTime04)
                    {
                        m_bMove = true;
                        m_fTimer04 = 0.0f;
                        m_fMoveTime04 = GetRandom04MoveTime();
                    }
                }
            }
            else if (m_TrainEnemyCfg.m_TrainEnemyType == DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type5)
            {
                if (m_bMove)
                {
                    m_fTimer04 += Time.deltaTime;
                    if (m_fTimer04 > m_fMoveTime04)
                    {
                        m_bMove = false;
                        m_fTimer04 = 0.0f;
                    }
                    else
                    {
                        if (m_bMoveStartWithRight)
                        {
                            transform.Translate(m_fMoveSpeed04 * Time.deltaTime, 0, 0, Space.World);
                            if (transform.position.x > m_v2MoveBound.y)
                                m_bMoveStartWithRight = false;
                        }
                        else
                        {
                            transform.Translate(-m_fMoveSpeed04 * Time.deltaTime, 0, 0, Space.World);
                            if (transform.position.x < m_v2MoveBound.x)
                                m_bMoveStartWithRight = true;
                        }
                    }
                }
                else
                {
                    m_fTimer04 += Time.deltaTime;
                    if (m_fTimer04 > m_fStandTime04)
                    {
                        m_bMove = true;
                        m_fTimer04 = 0.0f;
                        m_fMoveTime04 = GetRandom04MoveTime();
                    }
                }

                // After 6 seconds from Init, the callback is told the enemy disappeared without a
                // kill. FallDown sets m_bFallingDown, so this fires only once.
                if (Time.time - m_fStartTime > m_fAutoDisappearTime)
                {
                    if (m_TriggerBelongTo != null)
                    {
                        m_TriggerBelongTo.EnemyAutoDisappear();
                    }

                    FallDown();
                }
            }
        }
        
    }

    /// <summary>
    /// Resets HP and bounds from the config and starts the type's movement. Every type first lies
    /// flat, rotated 90 degrees on x, and tweens upright over 0.6 seconds.
    /// </summary>
    public void Init(DataConfig.TrainEnemyCfg trainEnemyCfg, ITrainEnemyCallback triggerBelongTo, Vector2 v2MoveBound)
    {
		m_TrainEnemyCfg = trainEnemyCfg;
		m_TriggerBelongTo = triggerBelongTo;
        m_v2MoveBound = v2MoveBound;
        m_fStartTime = Time.time;
        m_v3StartPos = transform.position;
        m_bFallingDown = false;

		MaxHP = trainEnemyCfg.m_TrainEnemyHp;
		HP = trainEnemyCfg.m_TrainEnemyHp;

        if (m_TrainEnemyCfg.m_TrainEnemyType == DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type1)
        {
            
        }
        else if (m_TrainEnemyCfg.m_TrainEnemyType == DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type2)
        {
            m_fMoveSpeed = 1.0f;
            // Random.Range over the integers 0 to 99 gives an even chance of starting toward
            // either bound.
            m_bMoveStartWithRight = UnityEngine.Random.Range(0, 100) < 50 ? true : false;
            iTween.MoveTo(this.gameObject, iTween.Hash("x", m_bMoveStartWithRight ? m_v2MoveBound.y : m_v2MoveBound.x, 
                                                               "speed", m_fMoveSpeed, "easetype", iTween.EaseType.linear,
                                                               "oncomplete", "MoveOverStage1"));
        }
        else if (m_TrainEnemyCfg.m_TrainEnemyType == DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type3)
        {
            m_fMoveSpeed = 2.0f;
            // Type3 keeps the current m_bMoveStartWithRight, true unless it was changed, and moves
            // at twice Type2's speed.
            iTween.MoveTo(this.gameObject, iTween.Hash("x", m_bMoveStartWithRight ? m_v2MoveBound.y : m_v2MoveBound.x,
                                                                "speed", m_fMoveSpeed, "easetype", iTween.EaseType.linear,
                                                                "oncomplete", "MoveOverStage1"));
        }
        else if (m_TrainEnemyCfg.m_TrainEnemyType == DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type4)
        {
            m_fMoveSpeed04 = 5.0f;
            m_fMoveTime04 = GetRandom04MoveTime();
            m_bMove = true;
            m_fTimer04 = 0.0f;
            Move04Stage();
        }
        else if (m_TrainEnemyCfg.m_TrainEnemyType == DataConfig.TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type5)
        {
            m_fMoveSpeed04 = 5.0f;
            m_fMoveTime04 = GetRandom04MoveTime();
            m_bMove = true;
            m_fTimer04 = 0.0f;
        }

        transform.localRotation = Quaternion.Euler(90f, 0, 0);
        iTween.RotateTo(this.gameObject, iTween.Hash("x", 0, "time", 0.6, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "StandUpDone"));
    }

    public void StandUpDone()
    {

    }

    /// <summary>
    /// Stops Update's movement logic and tips the enemy back to 90 degrees on x, then removes it
    /// when the tween completes.
    /// </summary>
    public void FallDown()
    {
        m_bFallingDown = true;
        iTween.RotateTo(this.gameObject, iTween.Hash("x", 90, "time", 0.6, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "FallDownDone"));
    }

    /// <summary>
    /// iTween calls this by the name given in the oncomplete string, so renaming it would leave the
    /// object in place.
    /// </summary>
    private void FallDownDone()
    {
        Destroy(this.gameObject);
    }


    public void MoveOverStage1()
    {
        // Heads to the bound opposite the starting side; MoveOverStage2 then returns, and each
        // completion calls the other, looping until the object is destroyed.
        iTween.MoveTo(this.gameObject, iTween.Hash("x", m_bMoveStartWithRight ? m_v2MoveBound.x : m_v2MoveBound.y,
                                                    "speed", m_fMoveSpeed, "easetype", iTween.EaseType.linear,
                                                    "oncomplete", "MoveOverStage2"));
    }

    public void MoveOverStage2()
    {
        iTween.MoveTo(this.gameObject, iTween.Hash("x", m_bMoveStartWithRight ? m_v2MoveBound.y : m_v2MoveBound.x,
                                                                "speed", m_fMoveSpeed, "easetype", iTween.EaseType.linear,
                                                                "oncomplete", "MoveOverStage1"));
    }

    public void Move04Stage()
    {
        if (m_bMoveStartWithRight)
        {
            

        }
        else
        {
            
        }
    }

    private float GetRandom04MoveTime()
    {
        // Unity's float Random.Range includes both ends, so the move phase lasts between 1 and 3
        // seconds.
        return UnityEngine.Random.Range(1.0f, 3.0f);
    }

	public override void OnDead()
	{
		// Spawns the hit effect one unit along the enemy's up axis; it lasts 2 seconds and plays
		// the break sound, then the enemy itself is destroyed.
		GameObject hitInstance = (GameObject)Instantiate(PrefabCache.Load<GameObject>("Misc/Hit_05"), gameObject.transform.position + (gameObject.transform.up * 1.0f), gameObject.transform.rotation);
        TimerDestroyScript timerDestroy = hitInstance.AddComponent<TimerDestroyScript>();
		timerDestroy.m_Life = 2.0f;
        TAudioController audioController = hitInstance.AddComponent<TAudioController>();
		audioController.PlayAudio("skills_shield_broken");

		Destroy(gameObject);
	}
}
