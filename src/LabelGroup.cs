/*
 * Wraps a serialized list of UILabel components so other scripts can read how many there are and
 * get one by index, without changing the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class LabelGroup : MonoBehaviour
{
    [SerializeField]
    private List<UILabel> labels = new List<UILabel>();

    public int Count
    {
        get { return labels.Count; }
    }

    public UILabel this[int index]
    {
        get { return labels[index]; }
    }
}
