using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Builds in code the scene Unity would load (Engine, UI with its screens and windows) and plays the
/// host's part: frames, taps and what is on screen.
/// </summary>
public static class SceneBuilder
{
    public const float FrameTime = 1f / 30f;

    // Runtime references that a scene leaves empty.
    static readonly HashSet<string> Unwired = new HashSet<string> { "EditorFolderViewer.FolderItem" };

    /// <summary>
    /// Destroys whatever was there (Host.Reset), builds the scene with its roots inactive, then
    /// activates them so Awake and OnEnable run in hierarchy order.
    /// </summary>
    public static void Build(string serverUrl)
    {
        Host.Reset();
        var engine = Inactive("Engine");
        BuildEngine(engine, serverUrl);
        var ui = Inactive("UI");
        ui.AddComponent<UI>();
        BuildScreens(ui);
        BuildWindows(ui);
        foreach (var c in ui.GetComponentsInChildren<MonoBehaviour>(true))
            Fill(c);
        engine.SetActive(true);
        ui.SetActive(true);
    }

    static void BuildEngine(GameObject go, string serverUrl)
    {
        var engine = go.AddComponent<Engine>();
        foreach (var f in typeof(Engine).GetFields(BindingFlags.Public | BindingFlags.Instance))
            if (f.FieldType == typeof(string))
                f.SetValue(engine, "example-" + f.Name);
        engine.PromoAds = Add<Animation>(go, "PromoAds", false);

        var sound = go.AddComponent<ASound>();
        sound.MusicSource = go.AddComponent<AudioSource>();
        sound.EffectSource = go.AddComponent<AudioSource>();
        sound.Musics = new[] { AudioClip.Create("music_1", 120), AudioClip.Create("music_2", 90) };
        sound.MusicVolume = 1;
        var effects = new[] { "Rotate1", "Rotate2", "pathsound", "Win" };
        sound.Effects = new SoundItem[effects.Length];
        for (int i = 0; i < effects.Length; i++)
            sound.Effects[i] = new SoundItem { Name = effects[i], Clip = AudioClip.Create(effects[i], 0.5f) };
        sound.Sounds = new SoundPack { Items = new SoundItem[0] };

        go.AddComponent<HttpRequestMaster>().ServerUrl = serverUrl;
    }

    static void BuildScreens(GameObject ui)
    {
        var complexity = Add<ComplexityControl>(Add<BaseScreen>(ui, "MainScreen", false), "Complexity");
        complexity.Names = new[] { "lng_character_1", "lng_character_2", "lng_character_3" };
        complexity.Characters = new[] { "character_1", "character_2", "character_3" };
        complexity.ComplexityConts = new[] { 1f, 2f, 3f };

        var stage = Add<StageScreen>(ui, "StageScreen", false);
        stage.Stages = new[] { "stage_1", "stage_2" };
        stage.MoveSence = 100;
        stage.MainBack = Add<UITexture>(stage, "MainBack");
        stage.SupportBack = Add<UITexture>(stage, "MovedBackground", false);
        stage.MovedBackground = stage.SupportBack.transform;
        stage.Grid = Add<UIGrid>(stage, "Grid");
        stage.Grid.maxPerLine = 4;
        stage.MovedObjects = stage.Grid.transform;
        stage.BoxPull = Pull(stage.Grid.gameObject, "LevelBox", typeof(LevelBox));
        var levelBox = stage.BoxPull.Prefab.GetComponent<LevelBox>();
        levelBox.Star = Marker(levelBox, "Star");
        levelBox.StarAnimation = levelBox.Star.AddComponent<Animation>();
        stage.Popup = Marker(stage, "Popup", false);
        stage.PopupStars = Add<UILabel>(stage.Popup, "PopupStars");
        stage.PopupMaxStars = Add<UILabel>(stage.Popup, "PopupMaxStars");
        stage.StarFill = Add<UITexture>(stage.Popup, "StarFill");
        stage.Soon = Child(stage, "Soon", false);
        stage.MoreLevels = Child(stage, "MoreLevels", false);
        stage.StageControlls = new[] { Marker(stage, "Prev"), Marker(stage, "Next") };

        BuildGameScreen(Add<BaseScreen>(ui, "GameScreen", false));

        Add<VictoryScreen>(ui, "Victory", false);
        Add<TourScreen>(ui, "OnlineScreen", false);
        var tour = Add<TournamentTopScreen>(ui, "TournamentTopScreen", false);
        tour.TopList = TopList(tour, out tour.Shower, out tour.UserScore, out tour.UserPlace);
        Add<BaseScreen>(ui, "EndChalangeScreen", false);
        Add<BlizStartScreen>(ui, "BlizStartScreen", false);
        Marker(Add<BlizEndScreen>(ui, "BlizEndScreen", false), "NewGame").AddComponent<StartBattleGenerate>();
        var top = Add<ProfileTopScreen>(ui, "ProfileTopScreen", false);
        top.TopList = TopList(top, out top.Shower, out top.UserScore, out top.UserPlace);

        var profile = Add<ProfileScreen>(ui, "ProfileScreen", false);
        profile.Items = new AvatarListItem[GameData.Avatars.items.Length];
        for (int i = 0; i < profile.Items.Length; i++)
            profile.Items[i] = Add<AvatarListItem>(profile, "Avatar" + (i + 1));

        var daily = Add<DailyBonusScreen>(ui, "DailyBonusScreen", false);
        daily.Animations = new Animation[5];
        daily.DayLabel = new UILabel[5];
        daily.PrizeLabel = new UILabel[5];
        for (int i = 0; i < 5; i++)
        {
            daily.Animations[i] = Add<Animation>(daily, "Day" + (i + 1));
            daily.DayLabel[i] = Add<UILabel>(daily.Animations[i], "Day");
            daily.PrizeLabel[i] = Add<UILabel>(daily.Animations[i], "Prize");
        }
        daily.CharacterPanels = new[] { Marker(daily, "Character1"), Marker(daily, "Character2") };

        var settings = Add<SettingsScreen>(ui, "SettingsScreen", false);
        settings.Sound = Toggle(settings, "Sound");
        settings.Music = Toggle(settings, "Music");
        settings.Ads = Toggle(settings, "Ads");

        BuildEditorScreen(Add<EditorScreen>(ui, "EditorScreen", false));
    }

    static void BuildGameScreen(BaseScreen game)
    {
        // Tutorial wakes before Battle: Battle.OnEnable resets the tutorial.
        var tutorial = Add<Tutorual>(game, "Tutorial");
        var battle = Add<Battle>(game, "Battle");
        var battleUI = Add<BattleUI>(game, "BattleUI");
        var input = Add<BattleInput>(game, "BattleInput");

        battle.Colors = new[] { "box_orange", "box_green", "box_red" };
        battle.BoxPull = Pull(Child(battle, "BoxPull"), "Box", typeof(Box), typeof(Animation));
        var box = battle.BoxPull.Prefab.GetComponent<Box>();
        box.Anim = box.GetComponent<Animation>();
        battle.TowerPull = Pull(Child(battle, "TowerPull"), "Tower", typeof(Tower), typeof(Animation), typeof(BoxCollider));
        var tower = battle.TowerPull.Prefab.GetComponent<Tower>();
        tower.Anim = tower.GetComponent<Animation>();
        tower.TowerCollider = tower.GetComponent<BoxCollider>();
        tower.TowerCollider.size = new Vector3(145, 145, 0.1f);
        battle.BoxMiniPull = Pull(Child(battle, "BoxMiniPull"), "BoxMini", typeof(AnimatedAlpha), typeof(Animation));

        battleUI.Battle = battle;
        battleUI.Tutorial = tutorial.gameObject;
        battleUI.HelpButton = Marker(battleUI, "HelpButton");
        battle.ButtonHelp = battleUI.HelpButton.AddComponent<Animation>();
        battleUI.GameButtons = Child(battleUI, "GameButtons");
        battleUI.EditorButtons = Child(battleUI, "EditorButtons");
        battleUI.SaveButton = Marker(battleUI.EditorButtons.transform, "SaveButton");
        tutorial.HelpButtonReal = battleUI.HelpButton;
        tutorial.BackButtonReal = Marker(battleUI.GameButtons.transform, "BackButton");
        tutorial.ResetButtonReal = Marker(battleUI.GameButtons.transform, "ResetButton");
        tutorial.ResetButtonReal.AddComponent<Animation>();

        // The input catcher lies in front of the board (smaller z) and covers it.
        input.Battle = battle;
        input.transform.localPosition = new Vector3(0, 0, -1);
        var catcher = input.gameObject.AddComponent<BoxCollider>();
        catcher.size = new Vector3(2000, 2000, 1);
        battleUI.EditorInput = catcher;
        input.EditorCursor = Marker(input, "EditorCursor", false).transform;
        input.EditorControls = Marker(input, "EditorControls", false).transform;
    }

    static void BuildEditorScreen(EditorScreen editor)
    {
        editor.FolderGrid = Add<UIGrid>(editor, "Folders");
        editor.FolderPull = Pull(editor.FolderGrid.gameObject, "Folder", typeof(EditorFolderItem));
        editor.LevelGrid = Add<UIGrid>(editor, "Levels");
        editor.LevelPull = Pull(editor.LevelGrid.gameObject, "Level", typeof(EditorLevelItem));
        var level = editor.LevelPull.Prefab.GetComponent<EditorLevelItem>();
        level.Selected = Add<UIToggle>(level, "Selected");
        level.Selected.onChange.Add(new EventDelegate(level.OnSelected));
        editor.WidthInput = Add<NumberInput>(editor, "WidthInput");
        editor.HeightInput = Add<NumberInput>(editor, "HeightInput");
        foreach (var size in new[] { editor.WidthInput, editor.HeightInput })
        {
            size.Min = 3;
            size.Max = 9;
            size.Value = 5;
        }
    }

    static void BuildWindows(GameObject ui)
    {
        var note = Add<Notification>(ui, "Notification", false);
        note.Tweener = note.gameObject.AddComponent<TweenAlpha>();
        note.Tweener.from = 0;
        note.Tweener.duration = 0.3f;
        note.Tweener.onFinished.Add(new EventDelegate(note.HideNotification));

        Add<EditorLevelViewer>(ui, "EditorLevelViewer", false);
        Add<EditorFolderViewer>(ui, "EditorFolderViewer", false);

        foreach (var name in new[] { "RateProposelWindow", "HelpProposelWindow", "ChargeProposelWindow", "FishProposelWindow",
            "InternetNotReachableWindow", "InternetNotReachableAdsWindow", "AuthSocialGameWindow", "NotEnoughFishWindow", "FullProposelWindow" })
            Add<BaseWindow>(ui, name, false);
    }

    // The shower reveals the player's row and place, then the list's rows.
    static TopListItem[] TopList(Component screen, out UIControlsShower shower, out TopListItem userScore, out UILabel userPlace)
    {
        shower = Add<UIControlsShower>(screen, "TopList");
        shower.NativeControl = true;
        userScore = Add<TopListItem>(screen, "UserScore");
        userPlace = Add<UILabel>(screen, "UserPlace");
        var controls = new List<GameObject> { userScore.gameObject, userPlace.gameObject };
        var rows = new TopListItem[10];
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i] = Add<TopListItem>(shower, "Row" + (i + 1));
            controls.Add(rows[i].gameObject);
        }
        shower.Settings = new UIControlSettings[controls.Count];
        for (int i = 0; i < controls.Count; i++)
            shower.Settings[i] = new UIControlSettings { Control = controls[i], Delay = 0.05f * i };
        return rows;
    }

    static UIToggle Toggle(SettingsScreen settings, string name)
    {
        var toggle = Add<UIToggle>(settings, name);
        // Starts on, as the scene holds it, so Init only reports real changes.
        toggle.value = true;
        toggle.onChange.Add(new EventDelegate(settings.OnValueUpdate));
        toggle.gameObject.AddComponent<BoxCollider>();
        toggle.gameObject.AddComponent<UIPlaySound>();
        toggle.gameObject.AddComponent<SwipeToggle>().Toggle = toggle;
        return toggle;
    }

    /// <summary>
    /// A pool on go whose prefab is an inactive child holding the given components.
    /// </summary>
    static GameObjectPull Pull(GameObject go, string prefabName, params Type[] components)
    {
        var pull = go.AddComponent<GameObjectPull>();
        pull.Prefab = Child(go, prefabName, false);
        foreach (var type in components)
            pull.Prefab.AddComponent(type);
        return pull;
    }

    /// <summary>
    /// Gives every still-empty public Component or GameObject field a new child named after it (a
    /// GameObject gets a marker label) and fills the new components the same way. Arrays and
    /// cross-references are set by hand.
    /// </summary>
    static void Fill(Component c)
    {
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var type = f.FieldType;
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), true) || f.GetValue(c) != null
                || Unwired.Contains(f.DeclaringType.Name + "." + f.Name))
                continue;
            if (type == typeof(GameObject))
                f.SetValue(c, Marker(c, f.Name));
            else if (type == typeof(Transform))
                f.SetValue(c, Child(c, f.Name).transform);
            else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var added = Child(c, f.Name).AddComponent(type);
                f.SetValue(c, added);
                Fill(added);
            }
        }
    }

    /// <summary>
    /// A plain object (a sprite, a button) with a label naming it, so that show tells when it is up.
    /// </summary>
    static GameObject Marker(Component parent, string name, bool active = true)
    {
        var go = Child(parent, name, active);
        go.AddComponent<UILabel>().text = name;
        return go;
    }

    static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = Inactive(name);
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    static GameObject Child(Component parent, string name, bool active = true)
    {
        return Child(parent.gameObject, name, active);
    }

    static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Child(parent, name, active).AddComponent<T>();
    }

    static T Add<T>(Component parent, string name, bool active = true) where T : Component
    {
        return Add<T>(parent.gameObject, name, active);
    }

    // Host's part

    /// <summary>
    /// Whether Run keeps pace with the clock, as a player's device does (the program); tests run
    /// frames as fast as they can.
    /// </summary>
    public static bool RealTime;

    /// <summary>
    /// Runs frames of FrameTime for that many seconds.
    /// </summary>
    public static void Run(float seconds)
    {
        for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
        {
            Host.RunFrame(FrameTime);
            if (RealTime)
                System.Threading.Thread.Sleep((int)(FrameTime * 1000));
        }
    }

    /// <summary>
    /// The object at a path such as "UI/GameScreen/Battle", inactive ones too; null when there is
    /// none. Where siblings share a name, "Name#2" is the second of them (as PathOf writes it), and
    /// a bare name is the first active one.
    /// </summary>
    public static GameObject Find(string path)
    {
        Transform found = null;
        var names = path.Split('/');
        foreach (var root in Host.Roots)
            if (root.name == names[0] && (found == null || root.activeSelf))
                found = root.transform;
        for (int i = 1; found != null && i < names.Length; i++)
        {
            var name = names[i];
            int index = 0, k = name.LastIndexOf('#');
            if (k > 0 && int.TryParse(name.Substring(k + 1), out index))
                name = name.Substring(0, k);
            Transform next = null;
            foreach (Transform child in found)
            {
                if (child.name != name)
                    continue;
                if (--index == 0)
                {
                    next = child;
                    break;
                }
                if (index < 0 && (next == null || !next.gameObject.activeSelf))
                    next = child;
            }
            found = next;
        }
        return found == null ? null : found.gameObject;
    }

    public static string PathOf(Transform t)
    {
        var path = "";
        for (; t.parent != null; t = t.parent)
        {
            int index = 0, count = 0;
            foreach (Transform child in t.parent)
            {
                if (child.name != t.name)
                    continue;
                count++;
                if (child == t)
                    index = count;
            }
            path = "/" + t.name + (count > 1 ? "#" + index : "") + path;
        }
        return t.name + path;
    }

    /// <summary>
    /// Taps board cell (x, y) as NGUI's camera would: OnClick goes to the front collider there.
    /// False when there is no such cell or nothing to hit.
    /// </summary>
    public static bool Tap(int x, int y)
    {
        var battle = Battle.Instance;
        if (battle == null || battle.Boxes == null || x < 0 || y < 0 || x >= battle.Boxes.GetLength(0)
            || y >= battle.Boxes.GetLength(1) || battle.Boxes[x, y] == null)
            return false;
        Input.mousePosition = battle.Boxes[x, y].transform.position;
        var hits = Physics.RaycastAll(UICamera.currentCamera.ScreenPointToRay(Input.mousePosition));
        if (hits.Length == 0)
            return false;
        var front = hits[0];
        foreach (var hit in hits)
            if (hit.distance < front.distance)
                front = hit;
        front.collider.SendMessage("OnClick");
        return true;
    }

    /// <summary>
    /// A typed argument: bool, int, float, "x,y" as a Vector2, else the text itself.
    /// </summary>
    public static object ParseArg(string text)
    {
        bool b;
        int i;
        float f, x, y;
        var inv = CultureInfo.InvariantCulture;
        if (bool.TryParse(text, out b))
            return b;
        if (int.TryParse(text, NumberStyles.Integer, inv, out i))
            return i;
        if (float.TryParse(text, NumberStyles.Float, inv, out f))
            return f;
        var xy = text.Split(',');
        if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, inv, out x) && float.TryParse(xy[1], NumberStyles.Float, inv, out y))
            return new Vector2(x, y);
        return text;
    }

    /// <summary>
    /// True when a component of go has a method of that name, as SendMessage would find it.
    /// </summary>
    public static bool HasMethod(GameObject go, string method)
    {
        foreach (var c in go.GetComponents<Component>())
            for (var type = c.GetType(); type != null; type = type.BaseType)
                if (type.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly) != null)
                    return true;
        return false;
    }

    /// <summary>
    /// The current screen, the open windows, every active label and toggle below them and, in a game, the
    /// board from the top row down with the moves.
    /// </summary>
    public static string Show()
    {
        var text = new StringBuilder();
        var shown = new List<BaseScreen>();
        if (UI.CurrentScreen != null)
            shown.Add(UI.CurrentScreen);
        text.AppendLine("screen: " + (UI.CurrentScreen != null ? UI.CurrentScreen.Name : "-"));
        var windows = new List<string>();
        foreach (var window in UI.Windows)
        {
            shown.Add(window);
            windows.Add(window.Name);
        }
        text.AppendLine("windows: " + (windows.Count == 0 ? "-" : string.Join(", ", windows)));
        foreach (var screen in shown)
            foreach (var c in screen.GetComponentsInChildren<MonoBehaviour>(false))
            {
                if (c is UILabel)
                    text.AppendLine(PathOf(c.transform) + ": " + ((UILabel)c).text.Replace("\n", "\\n"));
                if (c is UIToggle)
                    text.AppendLine(PathOf(c.transform) + ": " + (((UIToggle)c).value ? "on" : "off"));
            }
        if (UI.CurrentScreen != null && UI.CurrentScreen.Name == "GameScreen" && Battle.Instance.Boxes != null)
            text.Append(Board());
        return text.ToString();
    }

    /// <summary>
    /// One line per row from the top: O G R colours, . disabled, T Y X B C towers; then the moves.
    /// </summary>
    public static string Board()
    {
        var boxes = Battle.Instance.Boxes;
        var text = new StringBuilder();
        for (int y = boxes.GetLength(1) - 1; y >= 0; y--)
        {
            for (int x = 0; x < boxes.GetLength(0); x++)
                text.Append(boxes[x, y] == null ? ' ' : ".OGRTYXBC"[(int)boxes[x, y].Type + 1]);
            text.AppendLine();
        }
        text.AppendLine("moves: " + Battle.CurrentMoves + "/" + Battle.TargetMoves);
        return text.ToString();
    }
}
