/*
 * Builds each scene's objects in code and puts one builder per build index into Engine.Scenes, so
 * that loading an index runs its builder. Small helpers create named GameObjects, parent them,
 * attach components and wire button listeners, and the builders use them to fill the public fields
 * that the game's MonoBehaviours read. The startup builder also registers prefab objects with
 * Engine under resource paths, one of them AdMobBannerBackground.PREFAB_PATH, the path
 * AdMobManager.Start passes to Resources.Load. Objects share names across scenes and rows, so any
 * lookup by name alone can match more than one.
 */
using System.Collections.Generic;
using System.Linq;
using TouchScript.Gestures;
using Torvotor.MoreApps;
using Torvotor.MoreApps.GUI;
using Torvotor.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects, components and field values in code, by build index: 0 startup,
/// 1 main menu, 2 loading, 3 game, 4 shop (empty: the shop's code is not part of this project),
/// 5 more apps. The art is blank placeholder sprites.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.Scenes[0] = Startup;
        Engine.Scenes[1] = Menu;
        // The lambda drops the LoadingScene that Loading returns, since a scene entry here is a
        // builder that returns nothing.
        Engine.Scenes[2] = () => Loading();
        Engine.Scenes[3] = Game;
        Engine.Scenes[4] = () => { };
        Engine.Scenes[5] = MoreApps;
    }

    static GameObject Make(string name, GameObject parent = null, bool prefab = false)
    {
        // With prefab set, the object comes from Engine.Prefab instead of a plain new GameObject;
        // a null parent gives SetParent(null), which leaves the object at the root.
        var go = prefab ? Engine.Prefab(name) : new GameObject(name);
        go.transform.SetParent(parent?.transform);
        return go;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        // Each call makes a new GameObject, so every component returned here sits on its own
        // object, even when two calls use the same name.
        return Make(name, parent).AddComponent<T>();
    }

    static Text Label(string name, string text, GameObject parent = null)
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static Button Press(string name, UnityAction action, GameObject parent = null)
    {
        var button = Add<Button>(name, parent);
        // The action is added as a listener, so the button runs it through onClick.Invoke, the
        // call the player's click command makes.
        button.onClick.AddListener(action);
        return button;
    }

    static SpriteRenderer Art(GameObject go, string sprite)
    {
        var renderer = go.AddComponent<SpriteRenderer>();
        // The sprite carries only the given name, which the show command prints beside the
        // object's position.
        renderer.sprite = new Sprite { name = sprite };
        return renderer;
    }

    static LoadingScene Loading()
    {
        var loading = Add<LoadingScene>("LoadingScene");
        // The Tip label is a child of the LoadingScene object and starts with empty text.
        loading.myText = Label("Tip", "", loading.gameObject);
        return loading;
    }

    static void Startup()
    {
        var camera = Add<Camera>("Main Camera");
        camera.tag = "MainCamera";
        // Unity's orthographic size is half the view height, so 5.12 shows 10.24 world units from
        // top to bottom.
        camera.orthographicSize = 5.12f;
        camera.transform.position = new Vector3(0, 0, -10);
        // Only the camera survives later scene loads this way; the other startup objects rely on
        // their own Awake calling DontDestroyOnLoad.
        Object.DontDestroyOnLoad(camera);
        // The list holds one sprite, so GetCardbackSprite works only while the saved Cardback
        // index is 0; any other index is out of range.
        Add<SALMethods>("SALMethods").cardbackSprites = new List<Sprite> { new Sprite { name = "cardback" } };
        var music = Add<MusicManager>("MusicManager");
        music.loseSound = music.gameObject.AddComponent<AudioSource>();
        Add<AdMobManager>("AdMobManager");
        // Scene 0 also gets a LoadingScene with its Tip label, built the same way as scene 2's.
        Loading();

        var app = Make("AppItem", null, true);
        app.AddComponent<MoreAppsItem>();
        // The ReleaseGesture sits on the item's root, where the player's click command finds it
        // through GetComponentInChildren.
        app.AddComponent<ReleaseGesture>();
        var appFrame = Make("App", app);
        Add<Text>("Text", Make("AppName", appFrame));
        var icon = Make("Icon", appFrame);
        icon.AddComponent<SpriteRenderer>();
        Add<SpriteRenderer>("Light", icon);
        // Registered under Prefabs/App so it can be fetched by that path.
        Engine.Register("Prefabs/App", app);

        var banner = Make("BannerBackground", null, true);
        banner.AddComponent<AdMobBannerBackground>();
        Art(Make("Background", banner), "banner background");
        Art(Make("Line", banner), "banner line");
        // AdMobManager.Start instantiates this prefab and calls SetHeight on its
        // AdMobBannerBackground when the banner loads.
        Engine.Register(AdMobBannerBackground.PREFAB_PATH, banner);
    }

    static void Menu()
    {
        var menu = Add<MainMenu>("MainMenu");
        menu.aboutUsMenu = Make("AboutPanel");
        menu.aboutusMenuAnimator = menu.aboutUsMenu.AddComponent<Animator>();
        menu.aboutusMenuAnimator.SetBool("goToIdle", true);
        Label("AboutText", "About us", menu.aboutUsMenu);
        Press("AboutBack", menu.AboutUsGoBack, menu.aboutUsMenu);
        menu.moreAppsMenuAnimator = Add<Animator>("MoreAppsPanel");
        var buttons = new[]
        {
            Press("Play", menu.PlayButton), Press("Exit", menu.ExitButton), Press("Achievements", menu.ShowAchi),
            Press("Shop", menu.EnterShop), Press("NoAds", menu.NoAds), Press("About", menu.AboutUs),
            Press("MoreApps", menu.MoreApps), Press("MoreAppsBack", menu.MoreAppsGoBack), Press("RateUs", menu.OpenWWW),
            Press("Social", () => menu.OpenSocial("https://www.facebook.com/YOUR_PAGE")),
        };
        // Index 4 is the NoAds button, so reordering the array above changes which object becomes
        // noAdsButton.
        menu.noAdsButton = buttons[4].gameObject;
        // Each button in the array gets its own Animator, listed in array order; AboutBack is made
        // separately and gets none.
        menu.buttonAnimatorList = buttons.Select(b => b.gameObject.AddComponent<Animator>()).ToList();
        var icon = Make("Icon");
        // The RectTransform is added to the same object that holds IconShake.
        icon.AddComponent<IconShake>().iconTransform = icon.AddComponent<RectTransform>();
        Art(icon, "icon");
    }

    static GameObject Card(int value)
    {
        var card = Make("Card " + value, null, true);
        Art(card, "card " + value);
        card.AddComponent<Animator>();
        // The collider measures 1.4 by 2 world units.
        card.AddComponent<BoxCollider2D>().size = new Vector2(1.4f, 2f);
        card.AddComponent<CardBehaviour>().value = value;
        return card;
    }

    static void Game()
    {
        var pooler = Add<ObjectPooler>("ObjectPooler");
        // Range(2, 13) yields 2 to 14 in order, which ObjectPooler.GetCard depends on: value 14
        // gives cardPrefabs[14 - 2], the last entry, index 12.
        pooler.cardPrefabs = Enumerable.Range(2, 13).Select(Card).ToList();
        pooler.chipPrefab = Make("Chip", null, true);
        Art(pooler.chipPrefab, "chip");
        pooler.chipPrefab.AddComponent<Animator>();
        pooler.chipPrefab.AddComponent<AudioSource>();
        pooler.chipPrefab.AddComponent<ChipBehaviour>();
        pooler.chipScoreTextPrefab = Make("ChipScore", null, true);
        Art(pooler.chipScoreTextPrefab, "+10");
        pooler.chipScoreTextPrefab.AddComponent<ChipScoreBehaviour>();

        var touch = Add<TouchManager>("TouchManager");
        // White with alpha 0 is fully transparent; ChooseCard gives this colour to the cards that
        // were not chosen.
        touch.exitColor = new Color(1, 1, 1, 0);
        touch.twoCardButtons = Make("TwoCardButtons", touch.gameObject);
        // Both rows have buttons named Left and Right, so a lookup by name alone can match either
        // row.
        Press("Left", () => touch.ChooseCard(1), touch.twoCardButtons);
        Press("Right", () => touch.ChooseCard(2), touch.twoCardButtons);
        touch.threeCardButtons = Make("ThreeCardButtons", touch.gameObject);
        Press("Left", () => touch.ChooseCard(1), touch.threeCardButtons);
        Press("Middle", () => touch.ChooseCard(2), touch.threeCardButtons);
        Press("Right", () => touch.ChooseCard(3), touch.threeCardButtons);
        touch.twoCardButtons.SetActive(false);
        // Both rows start inactive; ActivateButtons turns on the one that matches the row's card
        // count.
        touch.threeCardButtons.SetActive(false);

        Label("ScoreText", "0").gameObject.AddComponent<ScoreText>();
        var timer = Label("Timer", "0").gameObject.AddComponent<Timer>();
        var edge = Add<BoxCollider2D>("EdgeOfTable");
        edge.size = new Vector2(20f, 0.2f);
        edge.isTrigger = true;
        // A trigger strip 20 wide and 0.2 tall, centred at y = -4.5.
        edge.transform.position = new Vector3(0, -4.5f, 0);

        var buttons = Add<ButtonBehaviour>("ButtonBehaviour");
        buttons.loseMenu = Make("LoseMenu", buttons.gameObject);
        Label("EarnedPointsText", "", buttons.loseMenu).gameObject.AddComponent<EarnedPointsText>();
        Press("PlayAgain", buttons.PlayAgain, buttons.loseMenu);
        Press("Menu", buttons.BackToMainMenu, buttons.loseMenu);
        buttons.continueButton = Press("Continue", buttons.ContinuePlay, buttons.loseMenu);
        // Player.Click skips buttons whose enabled flag is false, so Continue cannot be clicked
        // until that flag is set.
        buttons.continueButton.enabled = false;
        buttons.continueButtonImage = buttons.continueButton.gameObject.AddComponent<Image>();
        buttons.contiuneButtonText = Label("Text", "continue with an ad", buttons.continueButton.gameObject);
        // The button's image and its label start out grey.
        buttons.continueButtonImage.color = buttons.contiuneButtonText.color = Color.gray;
        buttons.loseMenu.SetActive(false);
        buttons.edgeOfTable = edge.gameObject;
        // One Timer is shared by ButtonBehaviour, TouchManager and EdgeOfTableBehaviour;
        // TouchManager stops it on a wrong choice.
        buttons.myTimer = touch.timer = timer;
        touch.buttonBehaviour = buttons;
        var edgeBehaviour = edge.gameObject.AddComponent<EdgeOfTableBehaviour>();
        edgeBehaviour.buttonbehaviourScript = buttons;
        edgeBehaviour.timer = timer;

        // defaultCardback is a separate sprite from SALMethods' cardback, although both are named
        // cardback.
        Add<GameManager>("GameManager").defaultCardback = new Sprite { name = "cardback" };
    }

    static void MoreApps()
    {
        Add<MoreAppsGUI>("MoreAppsGUI");
        Add<MoreAppsArcHorizontalList>("MoreAppsArcHorizontalList");
        // The player's click command matches a more-apps item by these names, for example click
        // Card Tower.
        Add<DefaultApps>("DefaultApps").Apps = new List<SimpleAppInfo>
        {
            new SimpleAppInfo("Card Tower", "https://play.google.com/store/apps/details?id=com.example.cardtower", new Sprite { name = "Card Tower" }),
            new SimpleAppInfo("Chip Stack", "https://play.google.com/store/apps/details?id=com.example.chipstack", new Sprite { name = "Chip Stack" }),
        };
    }
}
