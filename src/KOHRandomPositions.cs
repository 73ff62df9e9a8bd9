/*
 * Chooses among a list of transforms, avoiding the current one whenever another exists, and
 * reports the chosen transform's position and index.
 */
using UnityEngine;
using System.Collections.Generic;

public class KOHRandomPositions : MonoBehaviour
{
    public List<Transform> positions = new List<Transform>();

    private Transform current;

    private List<Transform> temp = new List<Transform>();

    private int currentIndex = -1;

    /// <summary>
    /// With positions [A, B, C] and current B, the pick is from [A, C], and choosing C sets
    /// currentIndex to 2, its index in positions. With a single entry that is already current, that
    /// entry is returned again.
    /// </summary>
    public Vector3 GetRandomPosition()
    {
        temp.Clear();
        temp.AddRange(positions);

        if (null != current)
        {
            temp.Remove(current);
        }

        if (temp.Count > 0)
        {
            currentIndex = Random.Range(0, temp.Count);
            current = temp[currentIndex];
            currentIndex = positions.IndexOf(current);
        }

        return current.position;
    }

    /// <summary>
    /// Picks a position lazily on the first call.
    /// </summary>
    public Vector3 GetPosition()
    {
        if (null == current)
        {
            return GetRandomPosition();
        }
        else
        {
            return current.position;
        }
    }

    public void SetCurrent(int index)
    {
        if (index < positions.Count)
        {
            currentIndex = index;
            current = positions[index];
        }
    }

    public int GetCurrentIndex()
    {
        return currentIndex;
    }
}
