using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One skin in the skin viewer's list: thumbnail, locked and new hints, focus frame and the
/// bought effect. A click hands the button to its owner panel.
/// </summary>
[RequireComponent(typeof(Button))]
public class SkinItemButton : MonoBehaviour
{
    public int skinID;

    [SerializeField]
    private Image thumbnailImage;
    [SerializeField]
    private GameObject lockedHint;
    [SerializeField]
    private GameObject newHint;
    [SerializeField]
    private GameObject focusFrame;
    [SerializeField]
    private ParticleSystem buyVFX;

    private SkinViewerPanel owner;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => owner.OnSkinButton(this));
    }

    public void SetOwner(SkinViewerPanel panel)
    {
        owner = panel;
    }

    public void SetThumbnail(Sprite sprite)
    {
        thumbnailImage.sprite = sprite;
    }

    public void InitHintView()
    {
        bool isAvailable = GameDataManager.GetSkinAvailable(skinID);
        lockedHint.SetActive(!isAvailable);
        // An owned skin not worn yet is marked new.
        newHint.SetActive(isAvailable && !GameDataManager.GetSkinIsUsed(skinID));
    }

    public void SetFocused(bool isFocused)
    {
        focusFrame.SetActive(isFocused);
    }

    public void PlayBuyVFX()
    {
        buyVFX.Play();
    }
}
