// The host's part, as Unity's editor would hold it: the scenes (lobby 0, game 1, ending 2) and the prefabs
// they load, built from the game's own components and registered with the engine stand-in. The example and
// the tests both use it.
using System;
using System.Linq;
using Candlelight.UI;
using DDDControl;
using DDDUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Every object and scene here is built in code and handed to Host by name or scene index. The
/// names given to Host.Register are the Resources paths the game later loads.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The order is shared by the music clips and by GameResult's sprites and icons, so index i
    /// names the same floor in each.
    /// </summary>
    public static readonly string[] floors = { "tutorial", "dungeon", "ice", "lava", "city", "void" };

    public static void Register()
    {
        // The prefabs are built before any scene is added, because Game fetches them with
        // Resources.Load under the names registered there.
        Host.Build(Prefabs);
        Host.AddScene(0, Lobby);
        Host.AddScene(1, Game);
        Host.AddScene(2, () => Make<Canvas>("Ending"));
    }

    /// <summary>A player presses a button for a frame and lets it go for the next.</summary>
    public static void Tap(int player, string action, bool negative = false)
    {
        // The player number is a position in ReInput's list. The button is held for exactly one
        // frame and then released, so a button-down check sees one press.
        Rewired.Player input = Rewired.ReInput.players.GetPlayers()[player];
        input.Press(action, negative);
        Host.Frame();
        input.Release(action, negative);
        Host.Frame();
    }

    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        // The listed components are added at creation. SetParent with false keeps the local
        // position, rotation and scale as they were set, not the world ones.
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Make<T>(string name, Transform parent = null) where T : Component => Make(name, parent, typeof(T)).GetComponent<T>();

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Make<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Returns the deactivated object so it can be stored straight into a GameObject field, as with
    /// newProfilePanel.
    /// </summary>
    static GameObject Hidden(Component c)
    {
        c.gameObject.SetActive(false);
        return c.gameObject;
    }

    /// <summary>
    /// Each name becomes both the clip entry's name and its AudioClip's name, which is why Program
    /// can print the music as a floor name.
    /// </summary>
    static void Music(params string[] names) =>
        Make("Music", null, typeof(AudioSource), typeof(MusicManager)).GetComponent<MusicManager>().musicClips =
            names.Select(n => new MusicClip { name = n, clip = new AudioClip { name = n } }).ToArray();

    /// <summary>
    /// The button's child label shows its name, which is what Show prints for it.
    /// </summary>
    static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction click)
    {
        Button button = Make<Button>(name, parent);
        Label("Label", button.transform, name);
        button.onClick.AddListener(click);
        return button;
    }

    static void Prefabs()
    {
        SceneLoader loader = Make<SceneLoader>("SceneLoader");
        Make<Image>("Fade", loader.transform);
        Host.Register("SceneLoader", loader.gameObject);
        // Stats and PlayerControl share one object, so either can be reached from the other with
        // GetComponent.
        Stats player = Make("Player", null, typeof(Stats), typeof(PlayerControl)).GetComponent<Stats>();
        // Starts with full HP and stamina (100 of 100, 60 of 60), so the HUD bars read 100%.
        player.currentStats = new StatStruct { maxHP = 100, maxStamina = 60 };
        player.currentHP = 100;
        player.currentStamina = 60;
        Host.Register("Player", player.gameObject);
        HPBar hp = Make("HPbar", null, typeof(RectTransform), typeof(HPBar)).GetComponent<HPBar>();
        hp.bar = Make<RectTransform>("Bar", hp.transform);
        Host.Register("HPbar", hp.gameObject);
        StaminaBar stamina = Make("StaminaBar", null, typeof(RectTransform), typeof(StaminaBar)).GetComponent<StaminaBar>();
        stamina.bar = Make<RectTransform>("Bar", stamina.transform);
        Host.Register("StaminaBar", stamina.gameObject);
        PlayerInfo info = Make("playerInfo", null, typeof(RectTransform), typeof(PlayerInfo)).GetComponent<PlayerInfo>();
        info.label = Label("Label", info.transform);
        Host.Register("playerInfo", info.gameObject);
        // Loaded by GameResult.cross under this path.
        Host.Register("UI/Cross", Make<Image>("Cross").gameObject);
        // Each item name is a DroppedItem prefab under Prefabs/Items. DroppedItem.SetItem decides
        // by key whether it becomes a weapon, an accessory or a plain item.
        foreach (string item in new[] { "sword", "axe", "spear", "bow", "ring", "boots", "crown", "itemBox" })
            Host.Register("Prefabs/Items/" + item, Make<DroppedItem>(item).gameObject);
        // Every room shares a left door at (0,3) and a bottom door at (3,0). Their positions stay
        // valid even in the 10-wide and 10-tall rooms.
        Point left = new Point(0, 3), down = new Point(3, 0);
        // Start is the only room with a starting point, so TryLayout always begins with it. Its
        // four doors sit at the middle of each edge of a 6 by 6 grid.
        Room("Start", 6, 6, true, false, left, down, new Point(6, 3), new Point(3, 6));
        Room("Hall", 10, 6, false, false, left, down, new Point(7, 0), new Point(10, 3), new Point(3, 6), new Point(7, 6));
        Room("Tower", 6, 10, false, false, left, down, new Point(0, 7), new Point(6, 3), new Point(6, 7), new Point(3, 10));
        // Stairs is the only room with hasStairs, so DungeonMaker can use it only as a floor's
        // last room.
        Room("Stairs", 6, 6, false, true, left, down, new Point(6, 3), new Point(3, 6));
        CutsceneCanvas cutscene = Make("Cutscene", null, typeof(RectTransform), typeof(CutsceneCanvas)).GetComponent<CutsceneCanvas>();
        cutscene.upperCurtain = Make<RectTransform>("UpperCurtain", cutscene.transform);
        cutscene.lowerCurtain = Make<RectTransform>("LowerCurtain", cutscene.transform);
        // Both curtains span the full width of the canvas's 1920 reference size.
        cutscene.upperCurtain.sizeDelta = cutscene.lowerCurtain.sizeDelta = new Vector2(1920, 150);
        cutscene.keyText = Make<HyperText>("Key", cutscene.transform);
        Host.Register("Cutscene", cutscene.gameObject);
        Textbox box = Make("Textbox", null, typeof(RectTransform), typeof(AudioSource), typeof(Textbox)).GetComponent<Textbox>();
        box.text = Label("Text", box.transform);
        Host.Register("Textbox", box.gameObject);
    }

    /// <summary>A room of the given grid size, its doors at grid points on its edges, two units a step.</summary>
    static void Room(string name, int width, int height, bool start, bool stairs, params Point[] doors)
    {
        RoomComponent room = Make<RoomComponent>(name);
        room.roomData = new RoomData { id = name, room = room, roomWidth = width, roomHeight = height, hasStartingPoint = start, hasStairs = stairs };
        foreach (Point door in doors)
        {
            // Doors are added in the order given. DungeonMaker pairs a room's markers with its
            // marker data by the order of GetComponentsInChildren, so this order is the order of
            // markerDatas.
            JointMarker marker = Make("Door", room.transform, typeof(Collider2D), typeof(AudioSource), typeof(JointMarker)).GetComponent<JointMarker>();
            marker.room = room;
            marker.X = door.x;
            marker.Y = door.y;
            // Each grid step is two units, shifted by -2. Door (0,3) lands at (-2,4) and door
            // (3,0) at (4,-2).
            marker.transform.localPosition = new Vector3(door.x * 2 - 2, door.y * 2 - 2);
            Make<MeshRenderer>("Model", marker.transform);
        }
        if (start)
        {
            PlayerSpawner spawner = Make<PlayerSpawner>("Spawner", room.transform);
            spawner.spawnPositions = Enumerable.Range(0, 4).Select(i => Make<Transform>("Spawn" + (i + 1), spawner.transform)).ToArray();
            // i % 2 picks the column and i / 2 the row, giving local spawns at (3,3), (5,3), (3,5)
            // and (5,5).
            for (int i = 0; i < 4; i++) spawner.spawnPositions[i].localPosition = new Vector3(3 + i % 2 * 2, 3 + i / 2 * 2);
        }
        Host.Register("Rooms/" + name, room.gameObject);
    }

    static void Lobby()
    {
        Make<EventSystem>("EventSystem");
        // PlayerManager marks itself DontDestroyOnLoad in Awake, so the players who join here are
        // still there in the game scene.
        Make<PlayerManager>("PlayerManager");
        Music("lobby");
        Transform canvas = Make<Canvas>("Canvas").transform;
        PlayerList list = Make<PlayerList>("PlayerList", canvas);
        // Prompt assigns these styles by index as PlayStation, Xbox and keyboard, so this order
        // must match it. All slots share the same three instances.
        HyperTextStyles[] styles = new[] { "PlayStation", "Xbox", "Keyboard" }.Select(n =>
        {
            HyperTextStyles s = ScriptableObject.CreateInstance<HyperTextStyles>();
            s.name = n;
            return s;
        }).ToArray();
        // Four slots, matching the four entries of PlayerList.statuses. PlayerList indexes slots
        // with a status index, so there must be at least four.
        list.slots = Enumerable.Range(0, 4).Select(i => Slot(i, list.transform, styles)).ToArray();
        list.countdown = Make("Countdown", canvas, typeof(Text), typeof(Countdown)).GetComponent<Countdown>();
        // The countdown stays hidden until PlayerList starts it.
        Hidden(list.countdown);
    }

    static PlayerListComponent Slot(int index, Transform parent, HyperTextStyles[] styles)
    {
        PlayerListComponent slot = Make<PlayerListComponent>("Slot" + (index + 1), parent);
        // The join prompt is the only panel left visible at first; the profile select, new-profile
        // and ready panels are all hidden below.
        slot.joinPanel = Label("Join", slot.transform, "Press <Accept> to join").gameObject;
        ProfileSelect select = slot.profileSelect = Make<ProfileSelect>("ProfileSelect", slot.transform);
        select.profileName = Label("ProfileName", select.transform);
        select.playerIndex = Label("PlayerIndex", select.transform);
        select.leftArrow = Label("Left", select.transform, "<").gameObject;
        select.rightArrow = Label("Right", select.transform, ">").gameObject;
        select.text = Prompt(select.transform, styles, "<Accept> Select <Use> New <Cancel> Leave");
        select.availableProfileColor = Color.white;
        select.usedProfileColor = new Color(0.4f, 0.4f, 0.4f);
        Hidden(select);
        Transform newProfile = Make<Transform>("NewProfile", slot.transform);
        VisualKeyboard keyboard = Make<VisualKeyboard>("Keyboard", newProfile);
        keyboard.profileName = Label("ProfileName", newProfile);
        // One VisualKey with a letter label is made for each entry of the keyboard's keys.
        foreach (char key in keyboard.keys)
        {
            VisualKey visualKey = Make<VisualKey>("Key", keyboard.transform);
            visualKey.letter = Label("Letter", visualKey.transform);
        }
        // Hidden until SetNewProfile activates it and finds the VisualKeyboard inside it.
        slot.newProfilePanel = Hidden(newProfile);
        Ready ready = slot.ready = Make<Ready>("Ready", slot.transform);
        ready.profileName = Label("ProfileName", ready.transform);
        ready.inputType = Label("InputType", ready.transform);
        ready.text = Prompt(ready.transform, styles, "Ready! <Smash> Cancel");
        Hidden(ready);
        return slot;
    }

    static HyperTextHandler Prompt(Transform parent, HyperTextStyles[] styles, string text)
    {
        // The HyperText and its handler share one object, and the handler gets the three
        // controller styles.
        GameObject go = Make("Prompt", parent, typeof(HyperText), typeof(HyperTextHandler));
        go.GetComponent<HyperText>().text = text;
        HyperTextHandler handler = go.GetComponent<HyperTextHandler>();
        handler.playstation = styles[0];
        handler.xbox = styles[1];
        handler.keyboard = styles[2];
        return handler;
    }

    static void Game()
    {
        Make<EventSystem>("EventSystem");
        // The camera stands at z = -10. CameraFollowPlayer keeps that depth and moves only x and
        // y.
        Make("Camera", null, typeof(Camera), typeof(CameraFollowPlayer)).transform.position = new Vector3(0, 0, -10);
        // PlayerStatus and GameProgress share one object.
        Make("PlayerStatus", null, typeof(PlayerStatus), typeof(GameProgress));
        Make<LightModifier>("Light");
        Make<ItemSpawner>("ItemSpawner");
        // The floor clips in floor order, then "gameover".
        Music(floors.Append("gameover").ToArray());
        FloorManager floor = Make<FloorManager>("FloorManager");
        // The player prefab comes from the registered "Player" object.
        floor.playerPrefab = Resources.Load<GameObject>("Player");
        floor.dungeonMaker = Make<DungeonMaker>("DungeonMaker");
        // Start comes first in this list, but TryLayout picks the start room by hasStartingPoint,
        // not by position.
        floor.dungeonMaker.roomPrefabs = new[] { "Start", "Hall", "Tower", "Stairs" }
            .Select(n => Resources.Load<GameObject>("Rooms/" + n).GetComponent<RoomComponent>()).ToArray();
        Transform canvas = Make<Canvas>("Canvas").transform;
        InGameHUD hud = Make<InGameHUD>("HUD", canvas);
        // Four HUD panels, one for each possible player.
        hud.huds = Enumerable.Range(0, 4).Select(i =>
        {
            PlayerHUD panel = Make<PlayerHUD>("PlayerHUD" + (i + 1), hud.transform);
            panel.playerName = Label("Name", panel.transform);
            panel.hpBar = Make<RectTransform>("HP", panel.transform);
            panel.staminaBar = Make<RectTransform>("Stamina", panel.transform);
            return panel;
        }).ToArray();
        GameOver over = Make<GameOver>("GameOver", canvas);
        over.background = Make<Image>("Background", over.transform);
        // The game-over background, "You died" text and countdown all start hidden.
        over.background.enabled = false;
        over.youDied = Label("YouDied", over.transform, "You died");
        over.countdown = Label("Countdown", over.transform);
        Hidden(over.youDied);
        Hidden(over.countdown);
        GameResult result = Make("Result", over.transform, typeof(RectTransform), typeof(GameResult)).GetComponent<GameResult>();
        // One sprite and one icon are made for each floor, in the same order, so icon i can take
        // sprite i.
        result.stageIconSprites = floors.Select(n => new Sprite { name = n }).ToArray();
        result.stageIcons = floors.Select(n => Make<Image>("Stage", result.transform)).ToArray();
        result.cross = Resources.Load<GameObject>("UI/Cross");
        result.description = Label("Description", result.transform);
        // Each button calls the GameResult method it is named for.
        result.continueButton = Button("Continue", result.transform, result.Continue);
        result.retryButton = Button("Retry", result.transform, result.Restart);
        result.exitButton = Button("Exit", result.transform, result.ToMainMenu);
        // The result panel starts hidden.
        Hidden(result);
    }
}
