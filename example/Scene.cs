/*
 * Builds the scene under one root, which stays inactive while Add attaches each component and
 * writes its fields by reflection from name, value pairs, and is activated only at the end. The
 * helpers for the skin viewer, game over and bonus areas each build one subtree under the canvas.
 * BuildBonus reads two animators back out of the game-over panel, so that panel has to be built
 * first. Child gives every object a RectTransform, which the casts in Rect depend on.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code as the engine would load it: every object inactive while its
/// serialized fields are set, then activated (Awake, OnEnable). The skin button and the star are
/// inactive prefabs outside it.
/// </summary>
public static class Scene
{
    public static GameObject Build()
    {
        var scene = new GameObject("scene", typeof(RectTransform));
        // The root is inactive from here on, so no component added below runs Awake or OnEnable
        // before its fields are set.
        scene.SetActive(false);

        Add<Camera>(Child(scene, "camera")).transform.position = new Vector3(0, 0, -10);
        // GameController creates its music instance from musicEvent when it wakes, so this field
        // has to be set here.
        Add<GameController>(Child(scene, "game"), "musicEvent", "event:/Music/Main");

        var canvas = Child(scene, "canvas");
        // Panels are found by their object names: UIManager opens a panel by name and its Start
        // switches to "menu", so these names have to stay as they are.
        var menu = Add<UIPanelController>(Child(canvas, "menu"));
        var credits = Add<CreditsPanel>(Child(canvas, "credits"));
        var language = Add<LanguageUIPanel>(Child(canvas, "language"));
        var skinViewer = BuildSkinViewer(canvas);
        var gameOver = BuildGameOver(canvas);
        // The UIManager sits on the canvas itself and holds all five panels; the bonus and loading
        // areas below are not among them.
        Add<UIManager>(canvas, "panels", new UIPanelController[] { menu, credits, language, skinViewer, gameOver });
        // This call has to follow BuildGameOver, because it reads that panel's tutorial animators.
        BuildBonus(canvas, gameOver);
        var block = Child(canvas, "block");
        // The block starts hidden, and UILoadingBlock only toggles it.
        block.SetActive(false);
        Add<UILoadingBlock>(Child(canvas, "loading"), "block", block);

        // The star is an inactive prefab outside the scene; StarObjectPool clones it under
        // "stars", and each GetStar activates the clone.
        var star = new GameObject("star", typeof(SpriteRenderer));
        star.SetActive(false);
        Add<StarObjectPool>(Child(scene, "stars"), "starPrefab", star.GetComponent<SpriteRenderer>());

        // Five points one unit apart along x, so the polyline runs from 0 to 4, the same 4 that is
        // given as _lengh.
        var polyline = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(3, 0, 0), new Vector3(4, 0, 0) };
        Add<LineRendererView>(Child(scene, "line"), "_posProp", polyline, "_lengh", 4f, "progress", 0.3f);
        var puzzle = Child(scene, "puzzle");
        puzzle.AddComponent<LineRenderer>();
        Add<LineRendererPuzzleAnimation>(puzzle, "lineLength", 4f, "progress", 1.5f);

        // Activation comes last, so every cross reference set above already exists when the first
        // Awake runs.
        scene.SetActive(true);
        return scene;
    }

    static SkinViewerPanel BuildSkinViewer(GameObject canvas)
    {
        var panel = Child(canvas, "skinviewer");
        var scroll = Child(panel, "scroll");
        var viewport = Child(scroll, "viewport");
        // 570 is three times the 190-wide skin button, so the viewport shows exactly three
        // buttons.
        Rect(viewport).sizeDelta = new Vector2(570, 190);
        var list = Child(viewport, "list");
        list.AddComponent<HorizontalLayoutGroup>();
        // The list is the ScrollRect's content, and the same RectTransform is also the arrow
        // hint's grid and the panel's scroll list.
        Add<ScrollRect>(scroll, "content", Rect(list), "viewport", Rect(viewport));
        Add<SkinViewerArrowHint>(scroll, "_skinListGrid", Rect(list), "_leftImage", Add<Image>(Child(scroll, "left")),
            "_rightImage", Add<Image>(Child(scroll, "right")), "scrollRect", scroll.GetComponent<ScrollRect>());

        var buy = Add<Button>(Child(panel, "buy"));
        Add<ParticleSystem>(Child(buy.gameObject, "buyburst"));
        var cannotBuy = Add<Button>(Child(panel, "cannotbuy"));

        // The skin buttons are made from the inactive prefab returned by BuildSkinButton, placed
        // under uiParent, which is the list.
        return Add<SkinViewerPanel>(panel, "uiParent", list.transform, "buttonPrefab", BuildSkinButton(),
            "currencyText", Juicy(panel, "currency"), "playButton", Add<Button>(Child(panel, "play")),
            "buyButton", buy, "buyPriceText", Juicy(buy.gameObject, "buyprice"),
            "cannotBuyButton", cannotBuy, "cannotBuyPriceText", Juicy(cannotBuy.gameObject, "cannotbuyprice"),
            "_buySFXKey", "event:/UI/Buy", "changeSkinSfx", "event:/UI/ChangeSkin", "_cannotBuySFX", "event:/UI/CannotBuy",
            "buySuccessParticles", Add<ParticleSystem>(Child(panel, "buyparticles")), "scrollList", Rect(list),
            "skinViewerTutorial", Animator(panel, "skinviewertutorial"));
    }

    static GameObject BuildSkinButton()
    {
        var button = new GameObject("skinbutton", typeof(RectTransform), typeof(Image));
        // The prefab is inactive and outside the scene, so its own components never wake.
        button.SetActive(false);
        Rect(button).sizeDelta = new Vector2(190, 190);
        Add<SkinItemButton>(button, "thumbnailImage", Add<Image>(Child(button, "thumbnail")), "lockedHint", Child(button, "locked"),
            "newHint", Child(button, "new"), "focusFrame", Child(button, "focus"), "buyVFX", Add<ParticleSystem>(Child(button, "bought")));
        return button;
    }

    static GameOverUIPanel BuildGameOver(GameObject canvas)
    {
        var panel = Child(canvas, "gameover");
        var normal = Child(panel, "normal");
        // The game over's ad button sits inside the ad banner, which sits under the normal view.
        var adBanner = Animator(normal, "adbanner");
        var adButton = AdButton(adBanner.gameObject, "adbutton");
        adButton.transform.position = new Vector3(0, -2, 0);
        var rateUs = Child(panel, "rateus");
        // RateUsPanel's _animator is the UISimpleAnimator added to the same object.
        Add<RateUsPanel>(rateUs, "_iOS_ID", "000000000", "_android_ID", "com.example.puzzle", "_animator", rateUs.AddComponent<UISimpleAnimator>());

        // Each name has to match a field declared on GameOverUIPanel exactly, or Add throws.
        return Add<GameOverUIPanel>(panel, "topScoreText", Juicy(normal, "topscore"), "adBanner", adBanner,
            "adGameCurrencyText", Juicy(adBanner.gameObject, "adcoins"), "currencyText", Juicy(panel, "coins"),
            "rateUsPanel", rateUs.GetComponent<RateUsPanel>(), "highScoreParticles", Add<ParticleSystem>(Child(panel, "highscore")),
            "starBonusMotionRawTargetPos", new Vector3(-2, 14, 10), "adButtonTransform", adButton.transform,
            "giftTutorialAnimation", Animator(panel, "gifttutorial"), "skinViwerTutorialAnimation", Animator(panel, "skinviewerhint"),
            "photoPin", Rect(Child(panel, "photopin")), "photoPin_NormalPos", new Vector2(0, 120), "photoPin_TutorialPos", new Vector2(0, -60),
            "normalUI", normal, "tutorialUI", Child(panel, "tutorial"));
    }

    static void BuildBonus(GameObject canvas, GameOverUIPanel gameOver)
    {
        var bonus = Child(canvas, "bonus");
        var starTarget = Child(bonus, "startarget");
        starTarget.transform.position = new Vector3(-2, 4, 0);
        var adButton = AdButton(bonus, "bonusad");
        adButton.transform.position = new Vector3(0, -3, 0);
        // The two tutorial animators are the same instances the game-over panel holds, read back
        // through Field.
        Add<UIBonusCheck>(bonus, "adButton", adButton.GetComponent<Button>(), "bonusText", Juicy(bonus, "gift"),
            "currencyText", Juicy(bonus, "bonuscoins"), "animator", bonus.AddComponent<UISimpleAnimator>(),
            "canvasGroup", bonus.AddComponent<CanvasGroup>(), "starTransform", starTarget.transform, "adBanner", Child(bonus, "bonusbanner"),
            "spawnPos", new Vector3(0, 0, 0), "adButtonParticles", Add<ParticleSystem>(Child(bonus, "adparticles")),
            "giftParticles", Add<ParticleSystem>(Child(bonus, "giftparticles")), "giftDoubleSound", "event:/UI/GiftDouble",
            "gameOverTutorialAnimation", Field(gameOver, "giftTutorialAnimation"), "skinViwerTutorialAnimation", Field(gameOver, "skinViwerTutorialAnimation"));
    }

    static GameObject AdButton(GameObject parent, string name)
    {
        var button = Child(parent, name);
        button.AddComponent<Button>();
        Add<UIAdButtonView>(button, "normalViewObj", Child(button, "normallook"), "vipViewObj", Child(button, "viplook"));
        return button;
    }

    static GameObject Child(GameObject parent, string name)
    {
        // Every object made here gets a RectTransform, so the cast in Rect works on any of them.
        var child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent.transform);
        return child;
    }

    static RectTransform Rect(GameObject obj)
    {
        // Throws InvalidCastException for an object built without a RectTransform.
        return (RectTransform)obj.transform;
    }

    static UIJuicyText Juicy(GameObject parent, string name)
    {
        return Add<UIJuicyText>(Child(parent, name));
    }

    static UISimpleAnimator Animator(GameObject parent, string name)
    {
        return Add<UISimpleAnimator>(Child(parent, name));
    }

    // Adds the component and sets its serialized fields, given as name, value pairs.
    static T Add<T>(GameObject obj, params object[] fields) where T : Component
    {
        var component = obj.AddComponent<T>();
        // Pairs are read two at a time: an odd count throws at the last name's value, a name that
        // is not found leaves FieldOf null so SetValue throws, and a value of the wrong type
        // throws ArgumentException.
        for (int i = 0; i < fields.Length; i += 2)
        {
            // Fields are looked up on T, not on the component's runtime type.
            FieldOf(typeof(T), (string)fields[i]).SetValue(component, fields[i + 1]);
        }
        return component;
    }

    static object Field(object component, string name)
    {
        // This uses the runtime type, unlike Add.
        return FieldOf(component.GetType(), name).GetValue(component);
    }

    static FieldInfo FieldOf(Type type, string name)
    {
        // Finds public and non-public instance fields, including inherited public and protected
        // ones, but not private fields declared on a base class.
        return type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }
}
