/*
 * Runs a killable target that runs between hide points and drops gold. Update hands each frame to
 * the current state's OnUpdate, and SetState calls the old state's OnExit, then the new one's
 * OnEnter. Idle switches to a fresh move state when the player is within 10 units. Move sends the
 * NavMeshAgent to a random hide point and goes idle on arrival; damage waits out its clip, then
 * moves; dead plays a death clip, drops gold and destroys the object after the clip. OnHit lowers
 * hit points and enters dead at zero or below, or move from idle.
 */
using UnityEngine;
using BrariVex;

public class PilgrimsSpyScript : ItemScript
{
    #region state

    /// <summary>
    /// The default hooks are empty, so a state overrides only the ones it needs. Each hook receives
    /// the spy, which lets the shared idle, dead and damage instances serve every spy.
    /// </summary>
    public class BaseState
    {
        public virtual void OnEnter(PilgrimsSpyScript phigrims_spy) { }
        public virtual void OnExit(PilgrimsSpyScript phigrims_spy) { }
        public virtual void OnUpdate(float deltaTime, PilgrimsSpyScript phigrims_spy) { }
    }

    /// <summary>
    /// idle state
    /// </summary>
    public class StateIdle : BaseState
    {
        public override void OnEnter(PilgrimsSpyScript phigrims_spy)
        {
            string[] idleList = { "Idle01", "Idle02" };
            // Integer Random.Range excludes its upper bound, so this picks index 0 or 1, either
            // idle clip with equal chance.
            string playClipName = idleList[Random.Range(0, idleList.Length)];
            phigrims_spy.gameObject.animation[playClipName].wrapMode = WrapMode.Loop;
            phigrims_spy.gameObject.animation.CrossFade(playClipName);
        }

        public override void OnExit(PilgrimsSpyScript phigrims_spy)
        {

        }

        public override void OnUpdate(float deltaTime, PilgrimsSpyScript phigrims_spy)
        {
            if (GameApp.GetInstance().GetGameScene() != null
                && GameApp.GetInstance().GetGameScene().GetPlayer() != null)
            {
                float distance = Vector3.Distance(phigrims_spy.gameObject.transform.position,
                                        GameApp.GetInstance().GetGameScene().GetPlayer().GetTransform().position);
                if (distance < 10f)
                {
                    // A fresh StateMove is created here, as each spy keeps its own target position.
                    phigrims_spy.SetState(new StateMove());
                }
            }
        }
    }

	/// <summary>
	/// move state
	/// </summary>
    public class StateMove : BaseState
    {
		private Vector3 m_NextPosition; // the next move position

        public override void OnEnter(PilgrimsSpyScript phigrims_spy)
        {
            string[] moveList = { "Run01" };
            string playClipName = moveList[Random.Range(0, moveList.Length)];
            phigrims_spy.gameObject.animation[playClipName].wrapMode = WrapMode.Loop;
            phigrims_spy.gameObject.animation.CrossFade(playClipName);

			// The run clip starts first. The agent then walks to the chosen point, while OnUpdate
			// only checks for arrival.
			ChooseNextPos(phigrims_spy);
        }

        public override void OnExit(PilgrimsSpyScript phigrims_spy)
        {
            
        }

        public override void OnUpdate(float deltaTime, PilgrimsSpyScript phigrims_spy)
        {
			float distance = Vector3.Distance(phigrims_spy.gameObject.transform.position,
			                                  m_NextPosition);
			// Arrival means being within 0.1 units of the chosen point; until then the state does
			// not change.
			if(distance < 0.1f)
			{
				// arrive here! go idle
				phigrims_spy.SetState(PILGRIMSSPY_IDLE);
			}
        }

		void ChooseNextPos(PilgrimsSpyScript phigrims_spy)
		{
			// check  all hide points, choose one

			Transform[] t_all_hide_points = phigrims_spy.m_PilgrimsSpyHidePointRoot.GetComponentsInChildren<Transform>();
			int pt = Random.Range(0, t_all_hide_points.Length);
			m_NextPosition = t_all_hide_points[pt].position;
			NavMeshAgent nav_agent = phigrims_spy.GetComponent<NavMeshAgent>();
			nav_agent.SetDestination(m_NextPosition);
		}
		
    }

	/// <summary>
	/// dead state
	/// </summary>
    public class StateDead : BaseState
    {
        public override void OnEnter(PilgrimsSpyScript phigrims_spy)
        {
            string[] DeadList = { "Death02", "Death03", "Death04" };
            string playClipName = DeadList[Random.Range(0, DeadList.Length)];
            phigrims_spy.gameObject.animation[playClipName].wrapMode = WrapMode.Once;
            phigrims_spy.gameObject.animation.CrossFade(playClipName);

            // Passing the clip length delays the destroy until the death clip ends, while gold
            // drops at once.
            phigrims_spy.OnDead(phigrims_spy.gameObject.animation[playClipName].length);
        }

        public override void OnExit(PilgrimsSpyScript phigrims_spy)
        {

        }

        public override void OnUpdate(float deltaTime, PilgrimsSpyScript phigrims_spy)
        {

        }
    }

	/// <summary>
	/// damage state
	/// </summary>
    public class StateDamage : BaseState
    {
        public override void OnEnter(PilgrimsSpyScript phigrims_spy)
        {
            string[] damageList = { "Damage01", "Damage02", "Damage03" };
            string playClipName = damageList[Random.Range(0, damageList.Length)];
            phigrims_spy.gameObject.animation[playClipName].wrapMode = WrapMode.Once;
            phigrims_spy.gameObject.animation.CrossFade(playClipName);

            // The start time and length live on the spy because the damage state instance is
            // shared by all spies.
            phigrims_spy.m_curDamageAnimStartTime = Time.time;
            phigrims_spy.m_curDamageAnimLength = phigrims_spy.gameObject.animation[playClipName].length;
        }

        public override void OnExit(PilgrimsSpyScript phigrims_spy)
        {

        }

        public override void OnUpdate(float deltaTime, PilgrimsSpyScript phigrims_spy)
        {
            // A 0.8 s clip started at time 5.0 ends this state at 5.8 or later.
            if (Time.time - phigrims_spy.m_curDamageAnimStartTime >= phigrims_spy.m_curDamageAnimLength)
            {
                // back to move state
                phigrims_spy.SetState(new StateMove());
            }
        }
    }
    #endregion

    public GameObject m_PilgrimsSpyHidePointRoot;
    public GameObject m_GoldModel;

    #region weapon parms
    private float m_MaxHp = 100f;
    private float m_Hp = 100f;
    private float m_MoveSpeed = 3f;
    #endregion

    // state
    private BaseState m_State= null;
    /// <summary>
    /// Shared static instances let OnHit and the damage state compare or reuse states by reference;
    /// StateMove keeps its target position, so each spy enters its own new StateMove instead.
    /// </summary>
    private static StateIdle PILGRIMSSPY_IDLE = new StateIdle();
    private static StateDead PILGRIMSSPY_DEAD = new StateDead();
    private static StateDamage PILGRIMSSPY_DAMAGE = new StateDamage();

    // cur damage animation
    private float m_curDamageAnimStartTime = -1f;
    private float m_curDamageAnimLength;

    void Start()
    {
        SetState(PILGRIMSSPY_IDLE);
    }

    // Update is called once per frame
    void Update()
    {
        if (null != m_State)
        {
            // Before Start sets the first state, m_State is null and the frame is skipped.
            m_State.OnUpdate(Time.deltaTime, this);
        }
    }

    public override void OnHit(WeaponHitInfo hitInfo, Player playerCauseHit)
    {
        // At 100 hp, a hit of 40 leaves 60 and the spy keeps its state unless it is idle. A
        // further hit of 70 leaves -10, which enters dead.
        m_Hp -= hitInfo.damage;
        if (m_Hp <= 0f)
        {
            // Hits after death land here again; this check keeps the death clip, gold drop and
            // destroy from repeating.
            if (m_State != PILGRIMSSPY_DEAD)
            {
                SetState(PILGRIMSSPY_DEAD);
            }
        }
        else
        {
            // Only the idle state reacts to a hit the spy survives; a spy already moving keeps its
            // current target.
            if (m_State == PILGRIMSSPY_IDLE)
            {
                // start run
                SetState(new StateMove());
            }
        }
    }

    /// <summary>
    /// on object dead!
    /// </summary>
    public void OnDead(float delayTime = 0f)
    {
        DropGold();
        GameObject.DestroyObject(this.gameObject, delayTime);
    }

    void DropGold()
    {
        if (null != m_GoldModel)
        {
            // Integer Random.Range excludes 7, so 3 to 6 pieces drop, each one unit above the spy.
            int dropNum = UnityEngine.Random.Range(3, 7);
            for (int i = 0; i < dropNum; i++)
            {
                GameObject goldObj = GameObject.Instantiate(m_GoldModel,
                            transform.position + new Vector3(0f, 1f, 0f), Quaternion.identity) as GameObject;
                Rigidbody body = goldObj.rigidbody;
                if (null != body)
                {
                    Vector3 forcevect = new Vector3(Random.Range(-0.5f, 0.5f),
                                                    Random.Range(0.5f, 1f),
                                                    Random.Range(-0.5f, 0.5f));
                    // The direction has x and z in -0.5..0.5 and y in 0.5..1. Times 8, the upward
                    // impulse is 4 to 8, with sideways scatter of up to 4 each way.
                    body.AddForce(forcevect * 8f, ForceMode.Impulse);
                }
            }
        }
    }

    public void SetState(BaseState state)
    {
        if(null != m_State)
        {
            m_State.OnExit(this);
        }

        m_State = state;
        // The state passed in must not be null, since OnEnter is called on it directly.
        m_State.OnEnter(this);
    }
}
