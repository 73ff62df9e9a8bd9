/*
 * Runs an assassination through a thrown doll. Start restores the configured cooldown and puts the
 * player in the assassinate state, and the next update stops the skill. ThrowDoll launches a doll
 * from the left hand along the player's facing with DoAssassinate as its callback. When called,
 * and only if the player is still in the assassinate state, DoAssassinate does four things. It
 * leaves a decoy at the player, spawns smoke on the ground below the target, plays a sound when
 * sound is on, and passes the target to the state's DoAssassinate.
 */
using UnityEngine;

namespace BrariVex
{
    public class SpecialSkillAssassinate : Skill
    {
        private Transform leftHandTran;
        private Transform upperBodyRotate;
        /// <summary>
        /// Configured use interval, restored on each Start because KillCD sets the interval to
        /// zero.
        /// </summary>
        private float ori_CDTime;

        public SpecialSkillAssassinate(Skill.SkillInfo skill_info) : base(skill_info)
        {
            ori_CDTime = skill_info.m_UseTimeInterval;
        }

        #region KillCD_刺杀特殊处理_在被偷分开放
        /// <summary>
        /// After the base call the interval is set to 0 and stays there until Start restores
        /// ori_CDTime; only the master player's UI is told to stop the cooldown display.
        /// </summary>
        public override void KillCD()
        {
            base.KillCD();
            this.m_UseTimeInterval = 0f;
            if (GameApp.GetInstance().GetGameScene().IsMaster(base.m_Player))
            {
                GameApp.GetInstance().GetGameScene().GameUI.OnAutoStopSkillCD(SkillType);
            }
        }
        #endregion

        public override void HandleSkillInput(bool isStart)
        {
            if (isStart)
            {
                this.Start();
            }
        }

        protected override void Start()
        {
            base.Start();
            this.m_UseTimeInterval = ori_CDTime;
            this.m_Player.SetState(this.m_Player.ASSASSINATE_STATE);
        }

        public override void Update(float delta_time)
        {
            if (this.m_bStarted)
            {
                this.Stop();
            }
        }

        public void ThrowDoll()
        {
            // Bones are looked up by path in the Bip01 skeleton on each throw.
            this.leftHandTran = this.m_Player.GetTransform().Find("Bip01/UpBodyRotate/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Bip01 L Hand");
            this.upperBodyRotate = this.m_Player.GetTransform().Find("Bip01/UpBodyRotate");
            // A temporary child of the upper body is placed at the hand; its world position is
            // read as the doll's spawn point, and the object is then destroyed.
            GameObject tempStandingPointObj = new GameObject();
            tempStandingPointObj.transform.parent = this.upperBodyRotate;
            tempStandingPointObj.transform.position = this.leftHandTran.position;
            tempStandingPointObj.transform.localRotation = Quaternion.Euler(new Vector3(285.0f, 320.0f, 128.0f));
            Vector3 worldPosition = tempStandingPointObj.transform.position;
            GameObject.Destroy(tempStandingPointObj);
            GameObject doll = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/Doll"), worldPosition, Quaternion.identity) as GameObject;
            DollItem dollItem = doll.GetComponent<DollItem>();

            if (dollItem != null)
            {
                // The doll flies along the player's forward direction and calls DoAssassinate with
                // its target position.
                dollItem.Init(this.m_Player.GetTransform().forward, this.DoAssassinate);
            }
        }

        private void DoAssassinate(Vector3 targetPosition)
        {
            // If the player has left the assassinate state by the time the doll reports, nothing
            // happens.
            if (m_Player.GetState() == m_Player.ASSASSINATE_STATE)
            {
                GameObject fakeDoll = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/FakeDoll"));
                fakeDoll.transform.position = m_Player.GetTransform().position;
                fakeDoll.transform.rotation = m_Player.GetTransform().rotation;
                // Decoy copies the player's position and rotation and is removed after 3 seconds.
                GameObject.Destroy(fakeDoll, 3.0f);

                GameObject assassinateDoll = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/Ninja_Smoke"));
                // Smoke height defaults to the player's height and is replaced by the first wall
                // or floor hit within 20 units below the target.
                float y = m_Player.GetTransform().position.y;
                Ray ray = new Ray(targetPosition, Vector3.down);
                RaycastHit hitInfo;
                if (Physics.Raycast(ray, out hitInfo, 20, 1 << (int)PhysicsLayer.WALL | 1 << (int)PhysicsLayer.FLOOR))
                {
                    y = hitInfo.point.y;
                }
                assassinateDoll.transform.position = new Vector3(targetPosition.x, y, targetPosition.z);
                assassinateDoll.transform.rotation = Quaternion.identity;
                GameObject.Destroy(assassinateDoll, 3.0f);

                // 天降声音提示[神斩]
                if (Utils.SoundOn)
                {
                    // A temporary object plays the sound at the decoy's position and is destroyed
                    // after 1.2 seconds.
                    GameObject audioHelper = new GameObject("_AssassinateDollExplodeAudio");
                    audioHelper.transform.position = fakeDoll.transform.position;
                    TAudioController tAudioController = audioHelper.AddComponent<TAudioController>();
                    tAudioController.useAuidoEvent = true;
                    tAudioController.PlayAudio("Sarutobi_Skill_Lv2_1");
                    GameObject.Destroy(audioHelper, 1.2f);
                }

                (m_Player.GetState() as PlayerNinjaAssassinateState).DoAssassinate(targetPosition);
            }
        }
    }
}
