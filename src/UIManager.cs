using System;
using UnityEngine;

/// <summary>
/// Holds the scene's panels, each known by its GameObject's name, and shows one at a time.
/// </summary>
public class UIManager : MonoBehaviour
{
    [SerializeField]
    private UIPanelController[] panels;

    private static UIManager instance;

    private UIPanelController currentPanel;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        foreach (var panel in panels)
        {
            panel.Init();
            panel.gameObject.SetActive(false);
        }

        SwitchUITo("menu");
    }

    public static void SwitchUITo(string panelName)
    {
        var next = Array.Find(instance.panels, panel => panel.gameObject.name == panelName);
        var current = instance.currentPanel;

        if (current != null)
        {
            current.OnBeforeCloseUI();
            current.gameObject.SetActive(false);
            current.OnAfterCloseUI();
        }

        instance.currentPanel = next;
        // Activated first, so the panel's coroutines can start and activeInHierarchy holds.
        next.gameObject.SetActive(true);
        next.OnBeforeOpenUI();
        next.OnAfterOpenUI();
    }
}
