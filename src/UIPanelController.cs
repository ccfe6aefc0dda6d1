using UnityEngine;

/// <summary>
/// A panel that UIManager opens and closes; the hooks do nothing unless a panel overrides them.
/// </summary>
public class UIPanelController : MonoBehaviour
{
    public virtual void Init()
    {
    }

    public virtual void OnBeforeOpenUI()
    {
    }

    public virtual void OnAfterOpenUI()
    {
    }

    public virtual void OnBeforeCloseUI()
    {
    }

    public virtual void OnAfterCloseUI()
    {
    }
}
