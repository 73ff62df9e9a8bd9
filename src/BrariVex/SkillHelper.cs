using System.Collections.Generic;
using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Shared parts of the individual skills: area damage, the aimed enemy, and handing the local
    /// player's input and camera to a steered skill object and back.
    /// </summary>
    internal static class SkillHelper
    {
        /// <summary>
        /// Area damage resolved on the owner's master only: every enemy player and every item not
        /// of the owner's team inside the sphere is hit once, with damage falling off linearly
        /// from full at the centre to minPercent of it at the edge. Returns the players hit. Example: damage 300, radius 6, min 0.3 and a target
        /// 3 away gives 300 * (1 - 0.5 * 0.7) = 195.
        /// </summary>
        public static int AreaHit(Player owner, Skill.enSkillType type, int level, Vector3 center, float radius, float damage, float minPercent)
        {
            if (owner == null || radius <= 0f || !GameApp.GetInstance().GetGameScene().IsMaster(owner))
            {
                return 0;
            }

            int hits = 0;
            List<Player> hitPlayers = new List<Player>();
            int layerMask = (1 << PhysicsLayer.PLAYER) | (1 << PhysicsLayer.ENEMY) | (1 << PhysicsLayer.ITEMS);
            foreach (Collider col in Physics.OverlapSphere(center, radius, layerMask))
            {
                GameObject obj = col.transform.gameObject;
                float dist = Vector3.Distance(center, obj.transform.position);
                WeaponHitInfo hitInfo = new WeaponHitInfo();
                hitInfo.skillType = type;
                hitInfo.skillLevel = level;
                hitInfo.damage = damage * (1f - Mathf.Clamp01(dist / radius) * (1f - minPercent));
                hitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
                hitInfo.hitDir = new Vector3(obj.transform.position.x - center.x, 0f, obj.transform.position.z - center.z);

                if (PhysicsLayer.CollisionWithPlayer(obj))
                {
                    // Head and body colliders share the root, so each player is hit once.
                    Player target = PlayerManager.Instance.GetRecipientByObj(col.transform.root.gameObject, false);
                    if (target != null && !hitPlayers.Contains(target) && target.m_iNGroupID != owner.m_iNGroupID && target.HP > 0)
                    {
                        hitPlayers.Add(target);
                        target.NPlayerOnHitted(hitInfo);
                        PlayerHitProperty ret = target.OnHit(hitInfo, -1);
                        if (ret != null)
                        {
                            GameApp.GetInstance().GetGameScene().HandleHitResult(ret, target.GetTransform().position + new Vector3(0, 2.1f, 0));
                        }
                        hits++;
                    }
                }
                else if (PhysicsLayer.CollisionWithItems(obj))
                {
                    ItemScript item = obj.GetComponent<ItemScript>();
                    if (item != null && (item.GetOwnerPlayer() == null || item.GetOwnerPlayer().m_iNGroupID != owner.m_iNGroupID))
                    {
                        item.OnHit(hitInfo, owner);
                    }
                }
            }
            return hits;
        }

        /// <summary>
        /// The living enemy nearest to the ray from the player's chest toward the weapon's aim
        /// point, within maxAngle degrees and range; null when none.
        /// </summary>
        public static Player FindAimedEnemy(Player owner, float maxAngle, float range)
        {
            Vector3 eye = owner.GetTransform().position + new Vector3(0f, 1.5f, 0f);
            Vector3 aimDir = owner.GetWeapon() != null ? owner.GetWeapon().AimTargetPos - eye : owner.GetTransform().forward;
            if (aimDir == Vector3.zero)
            {
                aimDir = owner.GetTransform().forward;
            }
            Player best = null;
            float bestAngle = maxAngle;
            foreach (Player p in PlayerManager.Instance.GetRecipientPlayerList(true))
            {
                if (p == owner || p.m_iNGroupID == owner.m_iNGroupID || p.HP <= 0 || p.GetTransform() == null)
                {
                    continue;
                }
                Vector3 toTarget = p.GetTransform().position + new Vector3(0f, 1.5f, 0f) - eye;
                float angle = Vector3.Angle(aimDir, toTarget);
                if (toTarget.magnitude <= range && angle <= bestAngle)
                {
                    best = p;
                    bestAngle = angle;
                }
            }
            return best;
        }

        /// <summary>
        /// On the master, takes the player's input controller away (the player then stands
        /// still) and returns it for the steered object; remote copies get null.
        /// </summary>
        public static InputController TakeControl(Player player)
        {
            GameScene scene = GameApp.GetInstance().GetGameScene();
            if (!scene.IsMaster(player))
            {
                return null;
            }
            InputController ic = player.InputController;
            if (ic == null && scene.GameUI != null)
            {
                ic = scene.GameUI.CurInputController;
            }
            player.InputController = null;
            player.MoveDirection = Vector3.zero;
            player.IsFire = false;
            return ic;
        }

        /// <summary>
        /// Gives the master player its controller back and points the camera at it again, as
        /// Player.UseSkillSlot does.
        /// </summary>
        public static void ReturnControl(Player player)
        {
            GameScene scene = GameApp.GetInstance().GetGameScene();
            if (!scene.IsMaster(player))
            {
                return;
            }
            if (player.InputController == null && scene.GameUI != null)
            {
                player.InputController = scene.GameUI.CurInputController;
            }
            TPSSimpleCameraScript camera = scene.GetCamera() as TPSSimpleCameraScript;
            if (camera != null && player.GetTransform() != null)
            {
                camera.SetTarget(player.GetTransform());
                camera.CameraRotation = Vector2.zero;
            }
        }
    }
}
