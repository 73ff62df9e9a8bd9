/*
 * Tracks a damage multiplier that stacks on repeated hits against one target player within a short
 * window.
 */
using UnityEngine;
using BrariVex;


/// <summary>
/// special class for protoss weapon
/// </summary>
public class WeaponProtossBuff
{
    private const float BuffValue = 0.1f;
    private const float BuffDuration = 2f;

    private int buffEnemyPlayerID;
    private float currentBuff;
    private float startTime;
    public bool Enable;

    public WeaponProtossBuff()
    {
        Enable = false;
        buffEnemyPlayerID = -1;
        currentBuff = 1.0f;
        startTime = -BuffDuration;
    }

	/// <summary>
	/// Calculates the buff.
	/// </summary>
	/// <returns>The buff</returns>
	/// <param name="damagePlayerID">Damage player ID.</param>
    public float CalculateBuff(int damagePlayerID)
    {
        // While enabled, the first hit on a player returns 1.0, and each further hit on that
        // player within 2 s of that first hit adds 0.1, giving 1.1, 1.2 and so on. A different
        // player, or a hit after the window, restarts at 1.0 with a new window. An ID of -1 resets
        // to 1.0. When disabled, the last value is returned unchanged.
        if (Enable)
        {
            if (damagePlayerID != -1)
            {
                if (damagePlayerID == buffEnemyPlayerID && Time.time - startTime < BuffDuration)
                {
                    currentBuff += BuffValue;
                }
                else
                {
                    buffEnemyPlayerID = damagePlayerID;
                    currentBuff = 1.0f;
                    startTime = Time.time;
                }
            }
            else
            {
                buffEnemyPlayerID = -1;
            	currentBuff = 1.0f;
            }
        }

        return currentBuff;
    }
}
