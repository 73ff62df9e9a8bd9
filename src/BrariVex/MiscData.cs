/*
 * Static tuning values and helpers for creating and matching online rooms: team assignment by
 * seat, room size per mode, map pools, scene lookup and kd-based matching. To start a match,
 * RandomSelectMap picks a GameMapType from the mode's pool and GetBattleSceneLevel turns that mode
 * and map into a scene index. For matching, RoomLevelOfKD sorts a player into a bucket, and
 * CheckKDMatch and CheckRoomMatch_NoRule compare buckets. The rule they use comes from the static
 * rule fields and from the current play mode read from GameApp.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrariVex
{
    public class MiscData
    {
        public static float JoystickSensitivity = 3f;
        public static float JoystickSensPercentMin = 0.25f;
        public static float JoystickSensPercentMax = 3.0f;

        public static float SniperContinuousMove = 0.2f;
        public static float SniperDisContinuousMove = 0;

        public enum JoinRoomStrategy 
		{
			Not_Enter_InGame = 1,
			Allow_Enter_InGame = 2,
		}
		/// <summary>
		/// The rule CheckKDMatch uses to compare a room's value with the player's: exact equality,
		/// a sign-only comparison, or accepting everything.
		/// </summary>
		public enum JoinRoomMatchRule
		{
			UseKD = 1,
			LevelBase = 2,
			NoRule = 3,
		}
        public static JoinRoomStrategy joinRoomStrategy = JoinRoomStrategy.Not_Enter_InGame;
		public static JoinRoomMatchRule joinRoomMatch = JoinRoomMatchRule.UseKD;
        /// <summary>
        /// Used in place of joinRoomMatch only when the current mode is DeathMatch_Team_BOMB and
        /// joinRoomMatch_BombMode_Only is true.
        /// </summary>
        public static JoinRoomMatchRule joinRoomMatch_BombMode = JoinRoomMatchRule.UseKD;
        public static bool joinRoomMatch_BombMode_Only = false;
		
        public enum enTeam
        {
            Blue = 1,
            Red = 2,
        }
        /// <summary>
        /// Assigns teams by alternating seats: even seats go to Blue and odd seats to Red (0 is
        /// Blue, 1 is Red). In C# a negative odd index leaves a remainder of -1, so it also maps to
        /// Red.
        /// </summary>
        public static enTeam CheckTeamGroupByOddEven(int seatIndex)
        {
             return (seatIndex % 2 == 0) ? enTeam.Blue : enTeam.Red;           
        }
        /// <summary>
        /// Splits the seats into halves with integer division. With 8 seats, indices 0-3 are Blue
        /// and 4-7 are Red; with 5 seats the cut falls at 2, so Red gets the extra seat.
        /// </summary>
        public static enTeam GetTeamGroupByRange(int seatIndex, int maxUserCount)
        {
             return (seatIndex < maxUserCount / 2) ? enTeam.Blue : enTeam.Red;           
        }

        /// <summary>
        /// Room size is 2 for DeathMatch_Team_DouNiu and 8 for every other mode, including modes
        /// not named here.
        /// </summary>
        public static int GetMaxUserCountOfCreateRoom(GamePlayMode curPlayMode)
        {
            int maxUserCount = 8;
			if(curPlayMode == GamePlayMode.DeathMatch_Team)
	        {
                maxUserCount = 8;
			}
			else if(curPlayMode == GamePlayMode.DeathMatch_Team_ShaLu)
	        {
				maxUserCount = 8;
			}
			else if(curPlayMode == GamePlayMode.DeathMatch_Team_DouNiu)
	        {
				maxUserCount = 2;
			}
            else if (curPlayMode == GamePlayMode.DeathMatch_Team_KOH)
            {
                maxUserCount = 8;
            }
            else if (curPlayMode == GamePlayMode.DeathMatch_Team_BOMB)
            {
                maxUserCount = 8;
            }
			return maxUserCount;
		}
        /// <summary>
        /// These fields have no initializer, so they start at 0, or null for BombMode_Reward, until
        /// something assigns them.
        /// </summary>
        public static float BombModeBuff_HP;
        public static float BombModeBuff_Damage;
        public static float BombModeBuff_Speed;
        public static float BombMode_BombDamage;
        public static Dictionary<PickupItemScript.enItemType, int> BombMode_Reward;
        public static int EquipSlot2UnlockLevel;
        public static int EquipSlot3UnlockLevel;
        public static int EquipSlot3UnlockCrystal;
        /// <summary>
        /// Builds a new dictionary and new lists on every call, so callers may change the result
        /// freely. A mode with no entry makes the indexer throw KeyNotFoundException.
        /// </summary>
        public static List<GameMapType> GetMapTypeOfPlayMode(GamePlayMode playMode)
        {
            Dictionary<GamePlayMode, List<GameMapType>> dic = new Dictionary<GamePlayMode, List<GameMapType>>();
            dic[GamePlayMode.DeathMatch_Team] = new List<GameMapType> { GameMapType.MapType_001, GameMapType.MapType_002, GameMapType.MapType_003, GameMapType.MapType_004, GameMapType.MapType_005, GameMapType.MapType_009 };

            dic[GamePlayMode.DeathMatch_Team_ShaLu] = new List<GameMapType> { GameMapType.MapType_001, GameMapType.MapType_002, GameMapType.MapType_003, GameMapType.MapType_004, GameMapType.MapType_005, GameMapType.MapType_009 };

            dic[GamePlayMode.DeathMatch_Team_DouNiu] = new List<GameMapType> { GameMapType.MapType_001, GameMapType.MapType_002, GameMapType.MapType_003, GameMapType.MapType_004, GameMapType.MapType_005, GameMapType.MapType_009 };

            dic[GamePlayMode.DeathMatch_Team_KOH] = new List<GameMapType> { GameMapType.MapType_001, GameMapType.MapType_002, GameMapType.MapType_004 };

            dic[GamePlayMode.DeathMatch_Team_BOMB] = new List<GameMapType> { GameMapType.MapType_006, GameMapType.MapType_007, GameMapType.MapType_008 };

            return dic[playMode];
        }
        /// <summary>
        /// The int overload of Random.Range leaves out the upper bound, so the index is always
        /// valid for a non-empty pool. The chosen GameMapType is returned as its int value, not as
        /// a scene index.
        /// </summary>
        public static int RandomSelectMap(GamePlayMode playMode)
        {
            int mapLevel = 1;
            List<GameMapType> mapTypes = GetMapTypeOfPlayMode(playMode);
            int index = UnityEngine.Random.Range(0, mapTypes.Count);

            mapLevel = (int)mapTypes[index];

            return mapLevel;
        }
        /// <summary>
        /// Turns a mode and a map into a scene index through SceneName.GetSceneIndexByName. The
        /// three team deathmatch modes share one set of maps, while KOH and BOMB use their own
        /// scene variants.
        /// </summary>
        public static int GetBattleSceneLevel(GamePlayMode playMode, GameMapType curMapType)
        {
            // This default is kept for a team mode whose map has no branch below, and for any mode
            // outside the five handled here.
            int sceneLevel = SceneName.GetSceneIndexByName("BrariVex_Map010_Net");

            if (playMode == GamePlayMode.DeathMatch_Team
                || playMode == GamePlayMode.DeathMatch_Team_ShaLu
                || playMode == GamePlayMode.DeathMatch_Team_DouNiu)
            {
                if (curMapType == GameMapType.MapType_001)
                {
                    sceneLevel = SceneName.GetSceneIndexByName("BrariVex_Map010_Net");
                }
                else if (curMapType == GameMapType.MapType_002)
                {
                    sceneLevel = SceneName.GetSceneIndexByName("BrariVex_Map011_Net");
                }
                else if (curMapType == GameMapType.MapType_003)
                {
                    sceneLevel = SceneName.GetSceneIndexByName("BrariVex_Map012_Net");
                }
                else if (curMapType == GameMapType.MapType_004)
                {
                    sceneLevel = SceneName.GetSceneIndexByName("BrariVex_Map013_Net");
                }
                else if (curMapType == GameMapType.MapType_005)
                {
                    sceneLevel = SceneName.GetSceneIndexByName("BrariVex_Map014_Net");
                }
                else if (curMapType == GameMapType.MapType_009)
				{
					sceneLevel = SceneName.GetSceneIndexByName("BrariVex_Map018_Net");
				}
            }
            else if (playMode == GamePlayMode.DeathMatch_Team_KOH)
            {
                // Fallback for a KOH map that has no scene of its own; the BOMB branch below uses
                // the same fallback.
                sceneLevel = 7;
                if (curMapType == GameMapType.MapType_001)
                {
                    sceneLevel = SceneName.GetSceneIndexByName("BrariVex_Map010_Net_ModeKOH");
                }
                else if (curMapType == GameMapType.MapType_002)
                {
                    sceneLevel = SceneName.GetSceneIndexByName("BrariVex_Map011_Net_ModeKOH");
                }
                else if (curMapType == GameMapType.MapType_004)
                {
                    sceneLevel = SceneName.GetSceneIndexByName("BrariVex_Map013_Net_ModeKOH");
                }
            }
            else if (playMode == GamePlayMode.DeathMatch_Team_BOMB)
            {
                sceneLevel = 7;
                if (curMapType == GameMapType.MapType_006)
                {
                    sceneLevel = SceneName.GetSceneIndexByName("BrariVex_Map015_Net_ModeBOMB");
                }
                else if (curMapType == GameMapType.MapType_007)
                {
                    sceneLevel = SceneName.GetSceneIndexByName("BrariVex_Map016_Net_ModeBOMB");
                }
                else if (curMapType == GameMapType.MapType_008)
                {
                    sceneLevel = SceneName.GetSceneIndexByName("BrariVex_Map017_Net_ModeBOMB");
                }

            }

            return sceneLevel;
        }

        /// <summary>
        /// Returns true when the rule in force is NoRule. It reads joinRoomMatch_BombMode only in
        /// bomb mode with joinRoomMatch_BombMode_Only set, and joinRoomMatch otherwise.
        /// </summary>
        public static bool CheckRoomMatch_NoRule()
        {
            if (GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_BOMB && joinRoomMatch_BombMode_Only)
                return joinRoomMatch_BombMode == JoinRoomMatchRule.NoRule;
            else
                return joinRoomMatch == JoinRoomMatchRule.NoRule;
        }

        /// <summary>
        /// Compares a room's value with the player's, both normally from RoomLevelOfKD, picking the
        /// rule the same way as CheckRoomMatch_NoRule. UseKD needs the values to be equal, while
        /// LevelBase compares only their sign: -1 matches -1, and 0, 1 and 2 all match each other.
        /// For example, a target of 2 and a player value of 0 fail UseKD but pass LevelBase.
        /// </summary>
        public static bool CheckKDMatch( int targetKD, int myKD )
        {
            if (GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_BOMB && joinRoomMatch_BombMode_Only)
            {
                if (joinRoomMatch_BombMode == JoinRoomMatchRule.UseKD)
                    return myKD.Equals(targetKD);
                else if (joinRoomMatch_BombMode == JoinRoomMatchRule.LevelBase)
                {
                    if (targetKD < 0)
                        return (myKD < 0);
                    else
                        return (myKD >= 0);
                }
                else if (joinRoomMatch_BombMode == JoinRoomMatchRule.NoRule)
                    return true;
            }
            else
            {
                if (joinRoomMatch == JoinRoomMatchRule.UseKD)
                    return myKD.Equals(targetKD);
                else if (joinRoomMatch == JoinRoomMatchRule.LevelBase)
                {
                    if (targetKD < 0)
                        return (myKD < 0);
                    else
                        return (myKD >= 0);
                }
                else if (joinRoomMatch == JoinRoomMatchRule.NoRule)
                    return true;
            }
            // Reached only when the selected rule holds a value outside the three enum members.
            return false;
        }
        /// <summary>
        /// Maps kd to a step multiplier: [0,1) gives 0.5, [1,3) gives 1, [3,6) gives 2, [6,10)
        /// gives 3, and 10 or more gives 4. A negative kd or NaN fails every test and returns 0.
        /// </summary>
        public static float RateOfKD(float kd)
        {
            float rate = 0;
            if (kd >= 0 && kd < 1)
            {
                rate = 0.5f;
            }
            else if (kd >= 1 && kd < 3)
            {
                rate = 1f;
            }
            else if (kd >= 3 && kd < 6)
            {
                rate = 2f;
            }
            else if (kd >= 6 && kd < 10)
            {
                rate = 3f;
            }
            else if (kd >= 10)
            {
                rate = 4f;
            }

            return rate;
        }
        /// <summary>
        /// Sorts players into matching buckets. A player at level 8 or below gets -1 whatever kd
        /// is. Above that, kd in [0,1) gives 0, [1,2) gives 1, and 2 or more gives 2; a negative kd
        /// keeps the starting 0. For example, level 12 with kd 1.5 gives 1.
        /// </summary>
        public static int RoomLevelOfKD(int level, float kd)
        {
            int roomLevelkD = 0;
            if (level <= 8)
            {
                roomLevelkD = -1;
            }
            else if (kd >= 0 && kd < 1)
            {
                roomLevelkD = 0;
            }
            else if (kd >= 1 && kd < 2)
            {
                roomLevelkD = 1;
            }
            else if (kd >= 2)
            {
                roomLevelkD = 2;
            }

            return roomLevelkD;
        }
    }
}
