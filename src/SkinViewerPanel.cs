/*
 * Runs a skin-selection screen: it creates one button per library skin, puts owned skins first,
 * and on each pick previews that skin and shows one of the play, buy or cannot-buy buttons, based
 * on ownership and currency. A purchase buys the skin in the static focusSkinID, then replays the
 * pick so the view refreshes. Opening syncs LastAvailableSkinID from GameDataManager, previews
 * that skin and scrolls to it. Closing reapplies the last owned skin and saves to the cloud if
 * anything changed. Init must run before the panel opens, because every later lookup reads
 * buttonArray.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using FMODUnity;

public class SkinViewerPanel : UIPanelController{
    public Transform uiParent;
    public GameObject buttonPrefab;
        
    /// <summary>
    /// Refreshed after a purchase and bounced when a purchase fails.
    /// </summary>
    [SerializeField] private UIJuicyText currencyText;
    
    //Button
    [SerializeField]private Button playButton;
    [SerializeField]private Button buyButton;
    [SerializeField]private UIJuicyText buyPriceText;
    [SerializeField]private Button cannotBuyButton;
    [SerializeField]private UIJuicyText cannotBuyPriceText;
    [SerializeField, EventRef] private string _buySFXKey;

    /// <summary>
    /// Indexed by skin ID, because CreateSkinButtons stores button i at slot i, hidden ones
    /// included.
    /// </summary>
    private SkinItemButton[] buttonArray;

    // 粒子组件
    private ParticleSystem _buyButtonParticle;

    [SerializeField,EventRef] private string changeSkinSfx;

    [SerializeField, EventRef] private string _cannotBuySFX;

    /// <summary>
    /// Set by a purchase, or by closing on a skin other than the one the panel opened on; cleared
    /// on open; decides whether closing saves to the cloud.
    /// </summary>
    private bool changeCheck;

    [SerializeField]private ParticleSystem buySuccessParticles;

    /// <summary>
    /// Static, so all panel instances share it; it holds the last ID passed to FocusItemButton,
    /// which is the skin OnBuySkinButton tries to buy.
    /// </summary>
    static int focusSkinID;

    const string LAST_AVAILABLE_SKIN = "last_available_skin_id";

    private void Awake()
    {
        // OnBuySkinButton plays this particle, so the buy button needs one in its children.
        _buyButtonParticle = buyButton.GetComponentInChildren<ParticleSystem>();
    }

    public override void Init()
    {
        //创建皮肤按钮
        CreateSkinButtons();

        //将已拥有皮肤放在最前面
        SortSkinButtons();
    }

    private void CreateSkinButtons()
    {
        buttonArray = new SkinItemButton[SkinLibrary.AllSkin.Count];

        for (int i = 0; i < SkinLibrary.AllSkin.Count; i++)
        {
            GameObject obj = GameObject.Instantiate(buttonPrefab);
            SkinItemButton skinButton = obj.GetComponent<SkinItemButton>();
            skinButton.SetOwner(this);
            skinButton.skinID = i;

            // SetParent keeps the world position by default, so scale and local z are reset
            // afterwards to fit the parent layout.
            skinButton.transform.SetParent(uiParent);
            skinButton.transform.localScale = Vector3.one;
            skinButton.transform.localPosition = ClearZ(skinButton.transform.localPosition);

            skinButton.SetThumbnail(SkinLibrary.AllSkin[i].thumbnail);

            skinButton.InitHintView();

            //不显示无法购买的皮肤
            skinButton.gameObject.SetActive(SkinLibrary.AllSkin[i].isPurchasable);

            // Hidden buttons still take their slot, so lookups by ID stay valid.
            buttonArray[i] = skinButton;
        }
    }

    /// <summary>
    /// A stable partition: with skins 0 to 3 where only 1 and 3 are owned, the order becomes 1, 3,
    /// 0, 2 as sibling indices 0 to 3. It runs again on every open, so newly bought skins move
    /// forward.
    /// </summary>
    private void SortSkinButtons()
    {
        List<int> unlock = new List<int>();
        List<int> locked = new List<int>();

        for (int i = 0; i < SkinLibrary.AllSkin.Count; i++)
        {
            if (GameDataManager.GetSkinAvailable(i))
            {
                unlock.Add(i);
            }
            else
            {
                locked.Add(i);
            }
        }

        List<int> sortedList = new List<int>();
        sortedList.AddRange(unlock);
        sortedList.AddRange(locked);

        for (int i = 0; i < sortedList.Count; i++)
        {
            int id = sortedList[i];
            buttonArray[id].transform.SetSiblingIndex(i);
        }
    }

    Vector3 ClearZ(Vector3 v)
    {
        return new Vector3(v.x, v.y, 0);
    }

    public SkinItemButton GetSkinItemButtonByID(int skinID)
    {
        return buttonArray[skinID];
    }

    /// <summary>
    /// Plays the change or refusal sound by ownership, then hands off to the ID overload.
    /// </summary>
    public void OnSkinButton(SkinItemButton button)
    {
        if (GameDataManager.GetSkinAvailable(button.skinID))
        {
            RuntimeManager.PlayOneShot(changeSkinSfx);
        }
        else
        {
            RuntimeManager.PlayOneShot(_cannotBuySFX);
        }
        
        OnSkinButton(button.skinID);
    }

    /// <summary>
    /// Previews the skin even when it is locked, then picks a branch. Only the owned branch writes
    /// LastAvailableSkinID, so previewing a locked skin never changes the saved choice. Example:
    /// with 100 currency and price 150, the cannot-buy button shows "150".
    /// </summary>
    public void OnSkinButton(int id)
    {
        Skin skin = SkinLibrary.GetSkinByID(id);

        GameController.skinManager.SetSkin(id);

        FocusItemButton(id);

        if (GameDataManager.GetSkinAvailable(id))
        {
            playButton.gameObject.SetActive(true);
            buyButton.gameObject.SetActive(false);
            cannotBuyButton.gameObject.SetActive(false);

            LastAvailableSkinID = id;
        }
        else if (GameDataManager.CURRENCY >= skin.price)
        {
            playButton.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(true);
            cannotBuyButton.gameObject.SetActive(false);

            buyPriceText.SetTextAnimation(skin.price.ToString());

            TweenButton(buyButton.transform);
        }
        else
        {
            playButton.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(false);
            cannotBuyButton.gameObject.SetActive(true);

            cannotBuyPriceText.SetTextAnimation(skin.price.ToString());

            TweenButton(cannotBuyButton.transform);
        }
    }

    void TweenButton(Transform t)
    {
        // Completing any running tween first keeps quick repeated picks from stacking scale
        // tweens; the button then pops from zero to full size over one second.
        t.DOComplete();
        t.localScale = Vector3.zero;
        t.DOScale(1, 1).SetEase(Ease.OutElastic);
    }

    void RegistChangeCheck()
    {
        changeCheck = true;
    }

    void ClearChangeCheck()
    {
        changeCheck = false;
    }

    /// <summary>
    /// On success, calling OnSkinButton again takes the owned branch, which shows the play button
    /// and saves LastAvailableSkinID; the play button is then popped in. On failure, only the sound
    /// and a currency bounce play.
    /// </summary>
    public void OnBuySkinButton()
    {
        if (GameDataManager.BuySkin(focusSkinID))
        {
            RuntimeManager.PlayOneShot(_buySFXKey);
            OnSkinButton(focusSkinID);

            _buyButtonParticle.Play();
            GetSkinItemButtonByID(focusSkinID).PlayBuyVFX(); //按钮贺词

            playButton.transform.localScale = Vector3.zero;
            playButton.transform.DOScale(Vector3.one, 1).SetEase(Ease.OutElastic);

            currencyText.SetTextAnimation(GameDataManager.CURRENCY.ToString());

            buySuccessParticles.Play();

            RegistChangeCheck();
        }
        else
        {
            RuntimeManager.PlayOneShot(_cannotBuySFX);

            currencyText.transform.DOComplete();
            currencyText.transform.localScale = Vector3.zero;
            currencyText.transform.DOScale(1, 1).SetEase(Ease.OutElastic);
        } 
    }

    public static int LastAvailableSkinID
    {
        // Saved under LAST_AVAILABLE_SKIN; returns 0 when no value has been stored.
        get { return GameDataBridge.GetInt(LAST_AVAILABLE_SKIN, 0); }
        set { GameDataBridge.SetInt(LAST_AVAILABLE_SKIN, value); }
    }

    /// <summary>
    /// Marks only the button for the matching ID as focused and refreshes the hints on every
    /// button.
    /// </summary>
    void FocusItemButton(int id)
    {
        focusSkinID = id;

        var focusItem = buttonArray[id];

        foreach (var item in buttonArray)
        {
            item.SetFocused(item == focusItem);
            item.InitHintView();
        }
    }

    public override void OnBeforeOpenUI()
    {
        LastAvailableSkinID = GameDataManager.GetLastSkinID();
        // Read after the sync above, so OnBeforeCloseUI can tell whether the owned selection
        // changed while the panel was open.
        enter_skin_id = LastAvailableSkinID;
        OnSkinButton(LastAvailableSkinID);
        StartCoroutine(ScrollToButton());
        ClearChangeCheck();

        SortSkinButtons();

        GameController.instance.SetMusicState(GameController.MusicState.SKIN_VIEWER);

        if (GameDataManager.isShowTutorial)
        {
            skinViewerTutorial.Play("Show");
        }
    }

    [SerializeField]
    RectTransform scrollList;

    IEnumerator ScrollToButton()
    {
        // Checks once per frame until layout gives the list a width of at least 10 before
        // measuring.
        while (scrollList.rect.width < 10)
        {
            yield return null;
        }

        //滚动到最后使用的皮肤位置     

        RectTransform btn = buttonArray[LastAvailableSkinID].GetComponent<RectTransform>();

        Vector3 pos = scrollList.anchoredPosition;
        // Centres the button: with a list width of 1000 and button x 700, the list x becomes -200.
        pos = new Vector3((scrollList.rect.width) * 0.5f - btn.anchoredPosition.x, pos.y, pos.z);
        scrollList.anchoredPosition = pos;
    }

    /// <summary>
    /// Counts a skin change only when the final owned skin differs from the one on entry, then
    /// reapplies that skin so a previewed locked skin does not stay on.
    /// </summary>
    public override void OnBeforeCloseUI()
    {
        if (enter_skin_id != LastAvailableSkinID)
        {
            GameDataManager.IncreaseSkinChangeCount();
            RegistChangeCheck();
        }

        OnSkinButton(LastAvailableSkinID);

        if (changeCheck)
        {
            GameDataManager.SaveToCloud();
        }

        if (GameDataManager.isShowTutorial)
        {
            skinViewerTutorial.Play("Close");
            // Clearing the flag means the tutorial plays only until its first close.
            GameDataManager.isShowTutorial = false;
        }
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            UIManager.SwitchUITo("menu");
        }
    }

    /// <summary>
    /// One page is listWidth units; moving the list left reveals the next page.
    /// </summary>
    public void OnNextPage()
    {
        StartCoroutine(SmoothScroll(-listWidth));
    }

    public void OnPrePage()
    {
        StartCoroutine(SmoothScroll(listWidth));
    }

    /// <summary>
    /// Each frame removes the previous eased offset and adds the new one, so other moves made to
    /// the list during the scroll are kept. Progress grows by deltaTime / duration; with 0.2 s at
    /// 60 fps that is about 12 frames. The final step adds whatever is left, so the total move is
    /// exactly offset.
    /// </summary>
    IEnumerator SmoothScroll(float offset)
    {
        Vector2 pos = scrollList.anchoredPosition;
        Vector2 wide = new Vector2(offset, 0);

        float progress = 0;
        float v = 1f / smoothScrollDuration;

        float lastValue = 0;

        while (progress < 1.0f)
        {
            float easeValue = DOVirtual.EasedValue(0.0f, 1.0f, progress, smoothScrollEase);
            
            pos = scrollList.anchoredPosition;
            pos -= wide * lastValue;
            pos += wide * easeValue;

             lastValue = easeValue;

            progress += Time.deltaTime * v;

            scrollList.anchoredPosition = pos;
            yield return null;
        }

        pos = scrollList.anchoredPosition;
        pos -= wide * lastValue;
        pos += wide;

        scrollList.anchoredPosition = pos;
    }

    /// <summary>
    /// Scroll distance of one page, in anchored-position units.
    /// </summary>
    const float listWidth = 190;

    [SerializeField] private UISimpleAnimator skinViewerTutorial;

    private int enter_skin_id;

    [SerializeField]
    private float smoothScrollDuration = 0.2f;
    [SerializeField]
    private Ease smoothScrollEase = Ease.OutCubic;
}
