using UnityEngine;

/// <summary>
/// An overlay that blocks the UI while something loads, such as an ad.
/// </summary>
public class UILoadingBlock : MonoBehaviour
{
    [SerializeField]
    private GameObject block;

    private static UILoadingBlock instance;

    private void Awake()
    {
        instance = this;
    }

    public static void OpenLoadingBlock()
    {
        instance.block.SetActive(true);
    }

    public static void CloseLoadingBlock()
    {
        instance.block.SetActive(false);
    }
}
