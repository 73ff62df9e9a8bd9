/*
 * Controls a dropped pickup item. It hops up from the ground, or for a KOHBag flies along a
 * velocity set from outside, then lands and spins until the local player touches it. The collider
 * stays off from Awake until landing, so nothing can be picked up in flight. Touching the item
 * only sends a lock request with ID through GameSetup. MakeBonus is the separate step that grants
 * the reward, and for a CandyBag or KOHBag it first rolls a concrete item type.
 */
using UnityEngine;

public class PickupItemScript : MonoBehaviour
{
	public static int GoldValue = 100;

	public static int CrystalValue = 1;

	public enum enItemType
	{
		None = -1,

		Gold,

		Crystal,

		Voucher,

		HalloweenCake,

		/// <summary>
		/// Count marks the end of the four concrete rewards, Gold through HalloweenCake. MakeBonus
		/// rolls only indices 0 to 3, so the bag types after it are never the result of a roll.
		/// </summary>
		Count,

        CandyBag,
        KOHBag,
    }

    public enItemType Type;

    public const int VoucherValueMax = 4;

    public const int HalloweenCakeValueMax = 4;

    public static float[] ItemProbabilities = { 0.2f, 0.1f, 0.3f, 0f };

    public static float CandyBagProbability = 0.5f;
    /// <summary>
    /// Weights for Gold, Crystal and Voucher, summed in order by MakeBonus; they add up to 1.
    /// </summary>
    public static float[] CandyBagItemProbabilities = { 0.35f, 0.1f, 0.55f };

    public static float KOHBagProbability = 1.0f;
    /// <summary>
    /// Same layout as the candy bag weights, plus a fourth weight for HalloweenCake, which is zero
    /// here.
    /// </summary>
    public static float[] KOHBagItemProbabilities = { 0.35f, 0.1f, 0.55f, 0f };

	private bool isCollisionChecked = false;

	public int ID = -1;
	public int owner = -1;

    private Vector3 flySpeed;
    private float endYPosition;
	private bool isFly = false;
    private const float height = 5f;
    private const float gravity = 15f;

    public float YOffset = 1f;

    void Awake()
    {
        gameObject.GetComponent<Collider>().enabled = false;
    }

	void Start()
	{
        if (Type != enItemType.KOHBag)
        {
            // Ground height comes from a ray cast straight down from 5 units above the item,
            // reaching up to 100 units, against layer 9 only. With no hit, endYPosition keeps
            // 10000.1.
            Ray ray = new Ray(transform.position + Vector3.up * height, Vector3.down);
            endYPosition = 10000.1f;

            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, 100, 1 << 9))
            {
                endYPosition = hitInfo.point.y;
            }

            transform.position = new Vector3(transform.position.x, endYPosition + YOffset, transform.position.z);

    		// Launch speed is sqrt(2 * 5 * 15), about 12.25 units per second upward, so the item
    		// rises 5 units and falls back to endYPosition + YOffset.
    		float initSpeed = Mathf.Sqrt(height * gravity * 2);

    		flySpeed = Vector3.up * initSpeed;
        }
		isFly = true;

		// The sound plays only when this code adds a new TAudioController; an existing one is left
		// silent here.
		TAudioController tac = this.GetComponent<TAudioController>();
		if(tac == null)
		{
			tac = this.gameObject.AddComponent<TAudioController>();

			tac.PlayAudio("sfx_presentbag");
		}
	}

    public Vector3 FlySpeed
    {
        get { return flySpeed; }
    }

    public void SetKOHBagFly(Vector3 position, Vector3 flySpeed)
    {
        // The ground height is sampled below the item's current position, before the item is moved
        // to position.
        Ray ray = new Ray(transform.position + Vector3.up * height, Vector3.down);
        endYPosition = 10000.1f;

        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, 100, 1 << 9))
        {
            endYPosition = hitInfo.point.y;
        }

        transform.position = position;

        this.flySpeed = flySpeed;
    }

    /// <summary>
    /// Inside this method the parameter height hides the constant of the same name.
    /// </summary>
    public void SetKOHBagFly(Vector3 position, float minRadius, float maxRadius, float height)
    {
        float heightOnMax = 0.5f;

        float radius = Random.Range(minRadius, maxRadius);
        // The int overload of Random.Range gives whole degrees from 0 to 359.
        float angle = Random.Range(0, 360);

        // Example: radius 4 and height 1.5 give time sqrt(2 * (2 + 1.5) / 15), about 0.68 seconds.
        // That yields a horizontal speed of about 5.86 and an upward speed of about 2.93.
        float time = Mathf.Sqrt(2 * (heightOnMax * radius + height) / PickupItemScript.gravity);

        Vector3 vH = (Quaternion.AngleAxis(angle, Vector3.up) * Vector3.forward) * radius / time;
        Vector3 vV = Vector3.up * heightOnMax * radius / time;

        this.flySpeed = vH + vV;

        this.SetKOHBagFly(position, this.flySpeed);
    }

	void FixedUpdate()
	{
		if(isFly)
		{
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the movement and the
            // gravity update below use the same step.
            transform.Translate(flySpeed * Time.deltaTime, Space.World);
            
            flySpeed = flySpeed - Vector3.up * gravity * Time.fixedDeltaTime;

			// The item lands when it drops below its rest height. It is snapped back to that
			// height and only then becomes collectable.
			if(this.transform.position.y < endYPosition + YOffset)
			{
				isFly = false;

				gameObject.GetComponent<Collider>().enabled = true;

                this.transform.position = new Vector3(this.transform.position.x, endYPosition + YOffset, this.transform.position.z);
            }
		}
		else
		{
			// Once landed, the item spins at 45 degrees per second about the vertical axis.
			Vector3 rotSpeed = new Vector3(0, 45, 0);
			
			this.transform.Rotate(rotSpeed * Time.fixedDeltaTime);
		}
	}

	public void MakeBonus()
	{
		BrariVex.GameScene scene = BrariVex.GameApp.GetInstance().GetGameScene();
        enItemType type = Type;
        if (Type == enItemType.CandyBag)
        {
            float p = 0f;
            // Random.Range with ints yields 0 to 999, so randomNum runs from 0 to 0.999. Example:
            // 0.4 is not below the running sum 0.35 for Gold but is below 0.45, so it picks
            // Crystal.
            float randomNum = Random.Range(0, 1000) / 1000.0f;
            for(int i = 0; i < (int)enItemType.Count; ++i)
            {
                p += CandyBagItemProbabilities[i];
                if (randomNum < p)
                {
                    type = (enItemType)i;
                    break;
                }
            }
        }
        else if (Type == enItemType.KOHBag)
        {
            float p = 0f;
            float randomNum = Random.Range(0, 1000) / 1000.0f;
            for (int i = 0; i < (int)enItemType.Count; ++i)
            {
                // Example: 0.6 is not below 0.35 or 0.45 but is below 1.0, so it picks Voucher.
                // HalloweenCake's zero weight leaves the sum unchanged.
                p += KOHBagItemProbabilities[i];
                if (randomNum < p)
                {
                    type = (enItemType)i;
                    break;
                }
            }
        }

        switch (type)
        {
        case enItemType.Gold:
            BrariVex.GameApp.GetInstance().GetGameData().AddGold(GoldValue, true);

            scene.CreateUI2DText(PickupItemScript.GoldValue.ToString(), scene.GetPlayer().GetTransform().position + Vector3.up * 2f, UI2DTextContainer.enUI2DTextType.TYPE_ADDMONYE, true);
            break;
        case enItemType.Crystal:
            BrariVex.GameApp.GetInstance().GetGameData().AddCrystal(PickupItemScript.CrystalValue, true);

            scene.CreateUI2DText(PickupItemScript.CrystalValue.ToString(), scene.GetPlayer().GetTransform().position + Vector3.up * 2f, UI2DTextContainer.enUI2DTextType.TYPE_ADDCRYSTAL, true);
            break;
        case enItemType.Voucher:
            // Int Random.Range excludes its upper bound, so the voucher count is 1 to 4; the cake
            // count below is 2 to 4.
            int random = UnityEngine.Random.Range(1, PickupItemScript.VoucherValueMax + 1);

            BrariVex.GameApp.GetInstance().GetGameData().AddVoucher(random, true);

            scene.CreateUI2DText(random.ToString(), scene.GetPlayer().GetTransform().position + Vector3.up * 2f, UI2DTextContainer.enUI2DTextType.TYPE_ADDVOUCHER, true);
            break;
        case enItemType.HalloweenCake:
            int randomValue = UnityEngine.Random.Range(2, PickupItemScript.HalloweenCakeValueMax + 1);

            BrariVex.GameApp.GetInstance().GetGameData().AddHalloweenCake(randomValue, true);

            scene.CreateUI2DText(randomValue.ToString(), scene.GetPlayer().GetTransform().position + Vector3.up * 2f, UI2DTextContainer.enUI2DTextType.TYPE_ADDHalloweenCake, true);
            break;
        }
	}
    protected void OnTriggerEnter(Collider collider)
	{
		if (isCollisionChecked)
		{
			return;
		}

        // Only a collider on layer 11 whose root is the local player's object counts.
        if (collider.gameObject.layer == 11 &&
            collider.transform.root.gameObject == BrariVex.GameApp.GetInstance().GetGameScene().GetPlayer().PlayerObject)
        {
            if (Type == enItemType.KOHBag)
            {
                // A KOHBag is locked only by a player whose group ID equals owner. Otherwise
                // isCollisionChecked stays false, and a later contact can try again.
                if (owner == BrariVex.GameApp.GetInstance().GetGameScene().GetPlayer().m_iNGroupID)
                {
                    GameSetup.Instance.SendLockPickupItem(ID);

                    isCollisionChecked = true;
                }
            }
            else
            {
                GameSetup.Instance.SendLockPickupItem(ID);

                isCollisionChecked = true;
            }
        }
	}
}
