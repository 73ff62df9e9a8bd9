using UnityEngine;

/// <summary>
/// Keeps touches meant for an NGUI panel away from the TUI screen under it: while the panel's
/// object is active, its TUIBlock swallows the TUI touches inside it.
/// </summary>
public class NGUI_TUIBlock : MonoBehaviour
{
    [SerializeField]
    private TUIBlock block;

    public void SetToTUIInputHandler()
    {
        block.m_bEnable = gameObject.activeInHierarchy;
    }

    void OnEnable()
    {
        if (block != null)
        {
            block.m_bEnable = true;
        }
    }

    void OnDisable()
    {
        if (block != null)
        {
            block.m_bEnable = false;
        }
    }
}
