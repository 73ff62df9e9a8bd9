/*
 * Callbacks a player implements for reloading and for being killed, with details of the killer.
 */
using UnityEngine;

namespace BrariVex
{
    public interface IPlayerInterface
    {
        void OnReload();
        void OnKilled(int killerUserId, WeaponHitInfo weaponHitInfo, string killerName, int killerLevel, float killer_KD, string country, int bp);
    }

}
