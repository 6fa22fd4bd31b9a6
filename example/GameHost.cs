// The host's part (what Unity's scenes and prefabs would hold): builds the first scene's prefabs in
// code, builds the menu and match scenes when they load, prints the screen and dispatches clicks.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using Assets.Content.Scripts.Core;
using Assets.Content.Scripts.Core.UI;
using Assets.Content.Scripts.Core.UI.Screens;
using Assets.Content.Scripts.Core.UI.Screens.MatchBall;
using Assets.Content.Scripts.Core.Pawn;
using Assets.Content.Scripts.System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class GameHost
{
    static readonly Assembly Game = typeof(ApplicationController).Assembly;

    // The screen class behind each ScreenType; where the tree holds two versions, the fuller one.
    static readonly Dictionary<ScreenType, string> Screens = new()
    {
        [ScreenType.Start] = "Start.StartScreen",
        [ScreenType.LoginScreen] = "Login.LoginScreen",
        [ScreenType.LoadingScreen] = "Loading.LoadingScreen",
        [ScreenType.CriticalUpdateScreen] = "CriticalUpdate.CriticalUpdateScreen",
        [ScreenType.QuickLoadingScreen] = "QuickLoadingScreen.QuickLoadingScreen",
        [ScreenType.SeasonCompletedScreen] = "SeasonCompletedScreen.SeasonCompletedScreen",
        [ScreenType.NoInternetScreen] = "NoInternetScreen.NoInternetScreen",
        [ScreenType.RatingScreen] = "Rating.RatingScreen",
        [ScreenType.Options] = "Options.OptionsScreen",
        [ScreenType.CountrySelectionScreen] = "CountrySelectionScreen.CountrySelectionScreen",
        [ScreenType.NewGameWarningScreen] = "Warning.NewLeageWarningScreen",
        [ScreenType.HallOfFameScreen] = "HallOfFame.HallOfFameScreen",
        [ScreenType.TeamSelection] = "TeamSelection.TeamSelection",
        [ScreenType.CupSelection] = "Cup.CupSelection.CupSelectionScreen",
        [ScreenType.GroupStage] = "Cup.GroupStage.GroupStageScreen",
        [ScreenType.PlayOff] = "Cup.PlayOff.PlayOffScreen",
        [ScreenType.NextMatch] = "Matches.NextMatch.NextMatchScreen",
        [ScreenType.Victory] = "TournamentResult.Victory.VictoryScreen",
        [ScreenType.Defeat] = "TournamentResult.Defeat.DefeatScreen",
        [ScreenType.SecondPlace] = "TournamentResult.SecondPlace.SecondPlaceScreen",
        [ScreenType.LeageTable] = "Leage.Main.LeageTableScreen",
        [ScreenType.Store] = "Store.StoreScreen",
        [ScreenType.MatchBall] = "MatchBall.MatchBallScreen",
        [ScreenType.NeedUpdate] = "NeedUpdate.NeedUpdateScreen",
    };

    // Screens that start-up shows before the dictionaries are loaded: they get no localised title.
    static readonly ScreenType[] Untitled = { ScreenType.LoadingScreen, ScreenType.NoInternetScreen, ScreenType.CriticalUpdateScreen };

    // Captions of the tab toggles, by screen, in the order of the screen's tabs.
    static readonly Dictionary<string, string[]> TabCaptions = new()
    {
        ["RatingScreen"] = new[] { "Teams", "Players", "Statistics" },
        ["HallOfFameScreen"] = new[] { "Teams", "Players" },
    };

    // The store's coin packs (product ids of UnityIAP), index for index with Store._coinRewards.
    static readonly string[] CoinPacks = { "coins_small", "coins_medium", "coins_large" };

    // Sizes of serialized arrays that a scene would hold, as the code indexes them ("Class._field").
    public static readonly Dictionary<string, int> ArraySizes = new()
    {
        ["InMatchView._userTeamShots"] = 5, ["InMatchView._aiTeamShots"] = 5, ["InMatchView._userCompletedShots"] = 5,
        ["InMatchView._aiCompletedShots"] = 5, ["Wall._players"] = 3, ["OldUIController._changeTeamButtons"] = 3,
        ["PlayOffView._firstPlayOffStageMatchViews"] = 8, ["PlayOffView._secondPlayOffStageMatchViews"] = 4,
        ["PlayOffView._quaterFinalMatchViews"] = 2, ["PlayOffView._finalMatchView"] = 1,
        ["VictoryScreen._cupInResultScreenIcons"] = 8, ["VictoryScreen._leageInResultScreenIcons"] = 8,
        ["OldUIController._cupInResultScreenIcons"] = 8, ["OldUIController._leageInResultScreenIcons"] = 8,
        ["CupSelectionScreen._tournamentViews"] = 8,
        ["Store._shopItems"] = CoinPacks.Length,
        ["TeamSelection._teamButtons"] = 32,
        ["TeamSelection._teamIconHolders"] = 32,
        ["StartScreen._gameExistsStateObjects"] = 1,
        ["StartScreen._gameAbsendStateObjects"] = 1,
        ["TabTogglesGroup._contentToggles"] = 3,
        ["TabTogglesGroup._toggleLabels"] = 3,
        ["HallOfFameScreen._tabTogglesGroup._contentToggles"] = 2,
        ["SeasonInfoView._elementsInRatingViews"] = 3,
        ["Ticker._tickerContentViews"] = 2,
        ["HallOfFameScreen._tabTogglesGroup._toggleLabels"] = 2,
    };

    // The rating tables' highlight colours of the first three places (gold, silver, bronze).
    static readonly Color[] PlaceColors = { new Color(1, 0.8f, 0, 1), new Color(0.75f, 0.75f, 0.75f, 1), new Color(0.8f, 0.5f, 0.2f, 1) };

    // Values a scene would hold for serialized fields that are not references ("Class._field").
    public static readonly Dictionary<string, object> Values = new()
    {
        ["Renderer.m_Materials"] = new[] { new Material(), new Material(), new Material() },
        ["SoccerPlayer._soccerPlayerRole"] = SoccerPlayerRole.Walling,
        // Shop items outside the store (AdMob's, the options screen's) sell the no-ads product.
        ["ShopItem.id"] = "no_ads",
        ["ShopItem.type"] = UnityEngine.Purchasing.ProductType.NonConsumable,
        ["Store._coinRewards"] = new[] { 100, 500, 1200 },
        ["AdMob.autoGameOver"] = true,
        ["SoundButton._trueStateText"] = "Sound: on",
        ["SoundButton._falseStateText"] = "Sound: off",
        ["Toggle.m_IsOn"] = true,
        ["PlayersRatingViewRule._totalElementsNumber"] = 20,
        ["RatingScreen._ratingHighlightColors"] = PlaceColors,
        ["StartScreen._ratingHighlightColors"] = PlaceColors,
        ["RatingScreen._ratingTabLabelValues"] = new[] { "COUNTRY", "WORLD" },
        ["RatingScreen._ratingTabIconValues"] = new Sprite[2],
        ["HallOfFameScreen._seasonInfoViewsInPanelCount"] = 4,
        ["StartScreen._criticalDaysNumber"] = 3,
        ["OldUIController._highlightColor"] = new Color(1, 0.8f, 0, 1),
        ["OldUIController._defaultColor"] = Color.white,
        ["HallOfFameScreen._ratingHighlightColors"] = PlaceColors,
    };

    // Builders of the scenes that SceneManager loads; each gets the scene's root objects made.
    public static readonly Dictionary<string, Action> Scenes = new()
    {
        [LevelLoader.MenuSceneName] = BuildMenu,
        [LevelLoader.MatchSceneName] = BuildMatch,
    };

    // Scene parts a screen holds besides its own script, a child each.
    static readonly Dictionary<ScreenType, Type[]> ScreenParts = new()
    {
        [ScreenType.Store] = new[] { typeof(CurrencyView) },
    };

    static UIController _ui;
    static UIController Live => Object.FindObjectOfType<UIController>();

    /// <summary>Boots the first scene: ApplicationController with its prefabs, as Unity would.</summary>
    public static void Boot()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (Scenes.TryGetValue(scene.name, out var build)) build();
        };
        GameObject app;
        using (Engine.AssetScope())
        {
            var ui = BuildUi();
            app = new GameObject("ApplicationController", typeof(ApplicationController));
            Set(app.GetComponent<ApplicationController>(), new()
            {
                ["_uiControllerPrefab"] = ui.gameObject,
                ["_adMobPrefab"] = Prefab("AdMob", typeof(AdMob)).GetComponent<AdMob>(),
                ["_googleAnalyticsPrefab"] = Prefab("GoogleAnalytics", typeof(GoogleAnalyticsV4)).GetComponent<GoogleAnalyticsV4>(),
                ["_unityIAPPrefab"] = Prefab("UnityIAP", typeof(UnityIAP)).GetComponent<UnityIAP>(),
                ["_levelLoaderPrefab"] = Prefab("LevelLoader", typeof(LevelLoader)).GetComponent<LevelLoader>(),
                ["_playGamesConnectorPrefab"] = Prefab("PlayGamesConnector", typeof(PlayGamesConnector)).GetComponent<PlayGamesConnector>(),
                ["_buildVersion"] = 1,
            });
        }
        Object.Instantiate(app);
    }

    static GameObject Prefab(string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        foreach (var c in go.GetComponents<MonoBehaviour>()) Fill(c, 0);
        return go;
    }

    static UIController BuildUi()
    {
        var root = new GameObject("UI", typeof(Canvas), typeof(UIController));
        _ui = root.GetComponent<UIController>();
        var identifiers = new List<ScreenIdentifier>();
        foreach (var (type, className) in Screens)
        {
            var screenType = Game.GetType("Assets.Content.Scripts.Core.UI.Screens." + className, true);
            var screen = new GameObject(type.ToString(), screenType);
            screen.transform.SetParent(root.transform, false);
            screen.SetActive(false);
            Fill(screen.GetComponent(screenType), 0);
            foreach (var part in ScreenParts.GetValueOrDefault(type, Type.EmptyTypes))
                Prefab(part.Name, part).transform.SetParent(screen.transform, false);
            // The screen's title, localised by its key.
            if (!Untitled.Contains(type)) Localised(new GameObject("title"), screen.transform, "title_" + type.ToString().ToLower());
            var id = new ScreenIdentifier();
            Set(id, new() { ["_screenType"] = type, ["_screenRootGameObject"] = screen });
            identifiers.Add(id);
        }
        Set(_ui, new() { ["_screenIdentifiers"] = identifiers });
        // The start screen's state objects: Continue while a saved cup exists, New game while none does.
        Localised(root.transform.Find("Start/gameExistsStateObjects0").gameObject, null, "button_continue");
        Localised(root.transform.Find("Start/gameAbsendStateObjects0").gameObject, null, "button_newgame");
        // The rating screen's player tables (country, world) are the pages of its players' scroll view.
        var rating = root.transform.Find("RatingScreen");
        foreach (var table in new[] { "playerCountryRatingContentHolder", "playerWorldRatingContentHolder" })
            rating.Find(table).SetParent(rating.Find("playersRatingScrollRect").GetComponent<UnityEngine.UI.ScrollRect>().content, false);
        // Each tab toggle holds its caption, so "press LABEL" switches it.
        foreach (var (name, captions) in TabCaptions)
            for (int i = 0; i < captions.Length; i++)
            {
                var label = root.transform.Find($"{name}/toggleLabels{i}");
                label.SetParent(root.transform.Find($"{name}/contentToggles{i}"), false);
                label.GetComponent<UnityEngine.UI.Text>().text = captions[i];
            }
        // The shop buttons' captions, and the restore results hidden until a restore answers.
        foreach (var noAd in root.GetComponentsInChildren<NoAdButton>(true))
            Label(new GameObject("label"), noAd.transform, "Remove ads");
        foreach (var restore in root.GetComponentsInChildren<RestoreButton>(true))
        {
            Label(new GameObject("label"), restore.transform, "Restore purchases");
            foreach (var (shown, text) in new[] { (restore.onRestored, "Restore finished"), (restore.onSuccess, "Purchases restored"), (restore.onFail, "Restore failed") })
                Label(shown, null, text).SetActive(false);
        }
        return _ui;
    }

    static GameObject Label(GameObject go, Transform parent, string text)
    {
        if (parent != null) go.transform.SetParent(parent, false);
        go.AddComponent<UnityEngine.UI.Text>().text = text;
        return go;
    }

    static void Localised(GameObject go, Transform parent, string key)
    {
        if (parent != null) go.transform.SetParent(parent, false);
        Set(go.AddComponent<LocalisationController>(), new() { ["_key"] = key });
    }

    static void BuildMenu()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var old = Spawn("GameManager", typeof(GameManager), typeof(Cup), typeof(Leage), typeof(FriendlyMatch),
            typeof(UIInputHandler), typeof(OldUIController)).GetComponent<OldUIController>();
        // The old UI's screens (each with its own id) and windows start hidden, as in the scene.
        var oldScreens = old.GetComponentsInChildren<UIScreen>(true);
        for (int i = 0; i < oldScreens.Length; i++) Set(oldScreens[i], new() { ["_id"] = i + 1 });
        Set(old, new() { ["_screens"] = oldScreens });
        foreach (var hidden in oldScreens.Select(v => v.transform).Concat(new[] { "unlockWindow", "newChampWarningWindow", "groupStageMask" }.Select(old.transform.Find)))
            hidden.gameObject.SetActive(false);
        // The group stage mask is part of the old UI's group stage screen.
        old.transform.Find("groupStageMask").SetParent(old.transform.Find("groupStageScreen"), false);
        Spawn("AudioManager", typeof(AudioManager));
        // The menu's own sound toggle: active from the start, so its saved state reaches the audio.
        Spawn("SoundButton", typeof(SoundButton));
        var shop = Spawn("Shop", typeof(Store), typeof(UnityAds), typeof(UISoundHandler));
        var items = shop.GetComponentsInChildren<ShopItem>();
        for (int i = 0; i < items.Length; i++)
            (items[i].id, items[i].type) = (CoinPacks[i], UnityEngine.Purchasing.ProductType.Consumable);
    }

    // The match scene: the gameplay kit, the players (the AI's kicker, forward and goalkeeper pawns,
    // the wall) and MatchLogic with its views; the match ball is the UI's MatchBall screen.
    static void BuildMatch()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        Spawn("Ball", typeof(Ball));
        Spawn("GameplayKit", typeof(Shoot), typeof(GoalDetermine), typeof(GoalKeeper), typeof(GoalKeeperLevel), typeof(Wall), typeof(StadiumFlags));
        Spawn("Kicker", typeof(Kicker));
        Spawn("Forward", typeof(PawnController));
        Set(Spawn("Goalkeeper", typeof(PawnController)).GetComponent<PawnController>(), new() { ["_soccerPlayerType"] = PawnRole.Goalkeeper });
        Values["MatchLogic._matchBallScreen"] = Live.GetComponentInChildren<MatchBallScreen>(true);
        Spawn("MatchLogic", typeof(MatchLogic));
    }

    /// <summary>Builds a scene object with its serialized fields filled, then lets it wake.</summary>
    public static GameObject Spawn(string name, params Type[] components)
    {
        GameObject template;
        using (Engine.AssetScope()) template = Prefab(name, components);
        var go = Object.Instantiate(template);
        go.name = name;
        Object.Destroy(template);
        return go;
    }

    static IEnumerable<FieldInfo> SerializedFields(Type type)
    {
        for (; type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute)) : f.IsDefined(typeof(SerializeField)))
                    yield return f;
    }

    static void Set(object target, Dictionary<string, object> values)
    {
        foreach (var (name, value) in values)
            SerializedFields(target.GetType()).First(f => f.Name == name).SetValue(target, value);
    }

    /// <summary>
    /// Gives every empty serialized reference of a component what the scene would: the one
    /// UIController, or a child object of the field's type (a template stays inactive).
    /// </summary>
    static void Fill(object target, int depth, Transform owner = null, string path = null)
    {
        owner = (target as Component)?.transform ?? owner;
        foreach (var f in SerializedFields(target.GetType()))
        {
            var key = target.GetType().Name + "." + f.Name;
            // A plain class's field may be set per owner: "Owner._field._inner" before "Class._inner".
            if (path != null && (ArraySizes.ContainsKey(path + "." + f.Name) || Values.ContainsKey(path + "." + f.Name))) key = path + "." + f.Name;
            if (Values.TryGetValue(key, out var v)) { f.SetValue(target, v); continue; }
            var t = f.FieldType;
            var value = f.GetValue(target);
            if (t.IsArray && IsReference(t.GetElementType()))
            {
                var array = (Array)value;
                if (array == null || ArraySizes.ContainsKey(key))
                    f.SetValue(target, array = Array.CreateInstance(t.GetElementType(), ArraySizes.GetValueOrDefault(key)));
                for (int i = 0; i < array.Length; i++)
                    array.SetValue(array.GetValue(i) ?? Make(t.GetElementType(), $"{f.Name.TrimStart('_')}{i}", owner, depth), i);
            }
            else if (t.IsArray && ArraySizes.TryGetValue(key, out var size))
                f.SetValue(target, Array.CreateInstance(t.GetElementType(), size));
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsReference(t.GetGenericArguments()[0]))
            {
                var list = (IList)value ?? (IList)Activator.CreateInstance(t);
                for (int i = list.Count; i < ArraySizes.GetValueOrDefault(key); i++)
                    list.Add(Make(t.GetGenericArguments()[0], $"{f.Name.TrimStart('_')}{i}", owner, depth));
                f.SetValue(target, list);
            }
            else if (IsReference(t) && (value == null || value is Object o && !o))
                f.SetValue(target, Make(t, f.Name.TrimStart('_'), owner, depth, key));
        }
    }

    static bool IsReference(Type t) =>
        typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject) || t.IsInterface ||
        (t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute)) && t.Assembly == Game);

    static object Make(Type t, string name, Transform owner, int depth, string path = null)
    {
        if (t == typeof(UIController)) return Live ? Live : _ui;
        if (depth > 5 || t.IsInterface || t.IsAbstract) return null;
        if (!typeof(Object).IsAssignableFrom(t))
        {
            var plain = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            Fill(plain, depth + 1, owner, path);
            return plain;
        }
        var go = new GameObject(name);
        if (owner != null) go.transform.SetParent(owner, false);
        if (name.Contains("Prefab") || name.Contains("Template")) go.SetActive(false);
        if (t == typeof(GameObject)) return go;
        var c = typeof(Transform).IsAssignableFrom(t) && go.GetComponent(t) != null ? go.GetComponent(t) : go.AddComponent(t);
        Fill(c, depth + 1);
        return c;
    }

    /// <summary>The active screens (the top one last), each with its non-empty texts.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        if (!Live) return "(no UI)\n";
        // The UI's screens, then the match scene's views.
        foreach (Transform screen in Live.transform.Cast<Transform>().Concat(Object.FindObjectsOfType<MatchLogic>().Select(m => m.transform)))
        {
            if (!screen.gameObject.activeSelf) continue;
            sb.Append("== ").Append(screen.name).Append(" ==\n");
            // Texts of one row (one parent object) on one line.
            foreach (var row in screen.GetComponentsInChildren<UnityEngine.UI.Text>()
                         .Where(t => !string.IsNullOrEmpty(t.text))
                         .GroupBy(t => t.transform.parent == screen ? t.transform : t.transform.parent))
                sb.Append("  ").Append(row.Key.name).Append(": ").Append(string.Join(" | ", row.Select(t => t.text))).Append('\n');
        }
        var old = Object.FindObjectOfType<OldUIController>();
        if (old)
            foreach (Transform part in old.transform)
                if (part.gameObject.activeSelf && (part.GetComponent<UIScreen>() || part.name.EndsWith("Window") || part.name.EndsWith("Mask")))
                    sb.Append("== old UI: ").Append(part.name).Append(" ==\n");
        return sb.ToString();
    }

    /// <summary>
    /// Runs one typed line: "Type.Method [args]" calls that public method on the active component
    /// of that type (a click); "run seconds" lets time pass; "press LABEL" clicks the button of the
    /// view that shows LABEL (a row of a list, e.g. a country), or switches on the toggle that shows it.
    /// </summary>
    public static void Click(string line)
    {
        var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return;
        if (parts[0] == "run") { Engine.Run(float.Parse(parts[1], CultureInfo.InvariantCulture)); return; }
        if (parts[0] == "press")
        {
            var label = Object.FindObjectsOfType<UnityEngine.UI.Text>().First(t => t.gameObject.activeInHierarchy && t.text == line.Trim()[6..]);
            var toggle = label.transform.parent.GetComponent<UnityEngine.UI.Toggle>();
            if (!toggle)
            {
                label.transform.parent.GetComponentsInChildren<UnityEngine.UI.Button>()[0].onClick.Invoke();
                return;
            }
            // On, then the other toggles beside it off, as a toggle group switches them.
            toggle.isOn = true;
            foreach (var other in toggle.transform.parent.Cast<Transform>().Select(t => t.GetComponent<UnityEngine.UI.Toggle>()))
                if (other && other != toggle) other.isOn = false;
            return;
        }
        var dot = parts[0].LastIndexOf('.');
        var typeName = parts[0][..dot];
        var target = Game.GetTypes().Where(t => t.Name == typeName || t.FullName == typeName)
                         .SelectMany(t => Object.FindObjectsOfType(t)).Cast<Component>()
                         .FirstOrDefault(c => c.gameObject.activeInHierarchy)
                     ?? throw new ArgumentException($"no active {typeName}");
        var type = target.GetType();
        var args = parts.Skip(1).ToArray();
        var method = type.GetMethods().FirstOrDefault(m => m.Name == parts[0][(dot + 1)..] && m.GetParameters().Length == args.Length)
                     ?? throw new ArgumentException($"no method {parts[0]} with {args.Length} arguments");
        method.Invoke(target, method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray());
    }

    static object Convert(string s, Type t) =>
        t.IsEnum ? Enum.Parse(t, s, true) : System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
}
