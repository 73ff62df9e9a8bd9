/*
 * Runs a timed self-buff. Start does nothing if the buff is already running. Otherwise it takes
 * 20% of max HP through GetHealed with a negative amount, halves the weapon's fire interval and
 * attaches an effect to the player. Update stops the buff 10 seconds after start, and releasing
 * the input stops it earlier. Stop removes the effect and restores the interval saved at Start.
 */
using UnityEngine;

namespace BrariVex
{
    public class SpecialSkillAvatar013 : Skill
    {
        private const float skillDuration = 10.0f;
        private float oriFireInterval;
        private GameObject strenghParticle;

        public SpecialSkillAvatar013(Skill.SkillInfo skillInfo) : base(skillInfo)
        {

        }

        #region CanUse
        public override bool CanUse()
        {
            bool ret = base.CanUse();

            return ret;
        }
        #endregion

        public override void HandleSkillInput(bool isStart)
        {
            if (isStart)
            {
                Start();
            }
            else
            {
                Stop();
            }
        }

        protected override void Start()
        {
            if (this.m_bStarted)
            {
                return;
            }

            base.Start();

            // Amount is rounded, then negated: for example, a max HP of 333 gives 66.6, rounded to
            // 67 and passed as -67.
            m_Player.GetHealed(-Mathf.RoundToInt(m_Player.GetMaxHp() * 0.2f));
            oriFireInterval = m_Player.GetWeapon().GetFireIntervalTime();
            // Halving the interval doubles the rate of fire, e.g. 0.4 seconds becomes 0.2.
            m_Player.ChangeFireInterval(oriFireInterval * 0.5f);

            strenghParticle = (GameObject)GameObject.Instantiate(
                                    PrefabCache.Load<GameObject>("SkillEffect/Skill_Avatar013"));
            strenghParticle.transform.parent = m_Player.GetTransform();
            strenghParticle.transform.localPosition = Vector3.zero;
            strenghParticle.transform.rotation = Quaternion.identity;

            m_Player.PlayAudio("skill_Absorb01");

        }

        public override void Update(float delta_time)
        {
            if (this.m_bStarted)
            {
                float dif_start = Time.time - this.m_LastStartTime;

                if (dif_start > skillDuration)
                {
                    this.Stop();
                }
            }
        }
        
        protected override void Stop()
        {
            base.Stop();
            if (strenghParticle != null)
            {
                GameObject.Destroy(strenghParticle);
            }

            // Puts back the interval saved by the most recent Start, whether Stop came from a
            // timeout or an input release.
            m_Player.ChangeFireInterval(oriFireInterval); 
        }
    }
}
