// The start: the host's part that the engine would do. It builds the scenes "Menu" and "MainGame"
// in code, as the engine would load them from their scene files, loads "Menu", then reads touches
// from standard input, one command a line, and runs frames of 1/60 s (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each "wait" is cut into frames of this length: "wait 0.5" gives Math.Round(30) = 30 frames,
    /// and a wait under half a frame, such as "wait 0.008", gives none.
    /// </summary>
    const float FrameTime = 1f / 60f;

    // The controls on the screen: the command that touches each ("ready 0", "shoot 1", "cell 0 2",
    // "restart"), its object, and what pressing and letting go of it call.
    static readonly List<(string command, GameObject button, Action down, Action up)> controls =
        new List<(string, GameObject, Action, Action)>();

    /// <summary>
    /// Register has to come before Load, because Load looks the builder up in Engine.Scenes. The
    /// loop ends at the end of input, when ReadLine gives null.
    /// </summary>
    public static void Main()
    {
        Register();
        Engine.Load("Menu");
        string line;
        while ((line = Console.ReadLine()) != null)
            Command(line);
    }

    public static void Register()
    {
        Engine.Scenes["Menu"] = BuildMenu;
        Engine.Scenes["MainGame"] = BuildMainGame;
    }

    /// <summary>
    /// The first word picks the kind of command, and the rest, joined with single spaces, names the
    /// control: "down ready 0" touches "ready 0" and "tap 1 2" touches "cell 1 2". A tap only
    /// presses, so cells get no up call. A cell number above 4 passes these checks but finds no
    /// control. A player other than 0 or 1, a negative or unreadable number, or extra words after
    /// "key space", "restart" or "show" all end as "cannot read".
    /// </summary>
    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = string.Join(" ", words.Skip(1));
        bool player = words.Length == 3 && (words[2] == "0" || words[2] == "1");
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out float seconds) && seconds >= 0)
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
                Engine.Frame(FrameTime);
        else if (player && (words[0] == "down" || words[0] == "up")
                 && new[] { "ready", "left", "right", "shoot" }.Contains(words[1]))
            Touch(command, words[0] == "down");
        else if (words.Length == 3 && words[0] == "tap" && (words[1] == "0" || words[1] == "1") && int.TryParse(words[2], out int cell) && cell >= 0)
            Touch("cell " + command, true);
        else if (line.Trim() == "key space")
            Engine.PressKey(KeyCode.Space);
        else if (line.Trim() == "restart")
            Touch("restart", true);
        else if (line.Trim() == "show")
            Engine.PrintScene();
        else
            Console.WriteLine("cannot read: " + line);
    }

    // A touch on a control that is not shown does nothing.
    static void Touch(string command, bool down)
    {
        // FirstOrDefault gives a tuple with null actions when nothing matches, and the ?. turns
        // that, and a control with no up action, into a no-op. Only the first shown match runs,
        // which matters for "restart": each panel has one, and only the shown panel's control
        // counts.
        var control = controls.FirstOrDefault(c => c.command == command && c.button.activeInHierarchy);
        (down ? control.down : control.up)?.Invoke();
    }

    /// <summary>
    /// The position is in world space and is set before the parent, since in this engine a parent
    /// does not move its children.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, Transform parent = null, bool active = true)
    {
        GameObject made = new GameObject(name);
        made.transform.position = new Vector3(x, y, 0);
        made.transform.parent = parent;
        made.SetActive(active);
        return made;
    }

    // Adds a component and sets its serialized fields, private ones too, as the scene file would.
    static T Add<T>(GameObject to, params object[] fields) where T : Component, new()
    {
        // Fields come in pairs, name then value, as in Add<CircleCollider2D>(to, "radius", 0.4f).
        // Each name goes to reflection exactly as written, and each value has to fit the field's
        // type, since SetValue rejects a value of the wrong type.
        T part = to.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(part, fields[i + 1]);
        return part;
    }

    /// <summary>
    /// Rise goes straight from 0 at t 0 to 1 at t 1. Punch climbs to 1 at t 0.5 and falls back to 0
    /// at t 1, so Rise gives 0.25 at t 0.25 and Punch gives 0.5.
    /// </summary>
    static AnimationCurve Rise() => new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    static AnimationCurve Punch() => new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));

    /// <summary>
    /// Only the name is set, and it is what the printed sound lines show, as in "sound Place".
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    static CircleCollider2D Collider(GameObject to, float radius) => Add<CircleCollider2D>(to, "radius", radius);

    static Text Label(string name, float x, float y, string text, float alpha, Transform parent = null) =>
        Add<Text>(Make(name, x, y, parent), "text", text, "color", new Color(1, 1, 1, alpha));

    static void Backdrop()
    {
        // The mesh starts with four vertices and no colours, and the printed scene lists colours
        // only once mesh.colors is filled.
        Mesh mesh = new Mesh { vertices = new Vector3[4] };
        Add<MeshFilter>(Make("Background"), "mesh", mesh).gameObject.AddComponent<GradientBackground>();
        Make("Decoration", 2, 3).AddComponent<Rotate>();
    }

    static void BuildMenu()
    {
        // controls is static and outlives a scene. Load drops objects from Engine.Objects without
        // making them inactive, so a stale entry would still pass Touch's shown check; clearing
        // first keeps only this scene's controls.
        controls.Clear();
        Backdrop();
        GameObject title = Make("Title", 0, 1);
        Text[] titleTexts = { Label("TitleAstro", -1, 1, "Astro", 1, title.transform), Label("TitleBlast", 1, 1, "Blast", 1, title.transform) };
        GameObject manager = Make("MenuManager");
        AudioSource audio = manager.AddComponent<AudioSource>();
        var radials = new GameObject[2];
        var buttons = new Button[2];
        var readyTexts = new Text[2];
        var defines = new Text[2];
        foreach (int p in new[] { 0, 1 })
        {
            // Player 0 sits at the bottom and player 1 at the top, with the texts further out: for
            // player 0 the hold text is at y -3.9 and the name at y -4.5.
            float y = p == 0 ? -3 : 3;
            buttons[p] = Make("Ready" + p, 0, y).AddComponent<Button>();
            radials[p] = Make("Radial" + p, 0, y);
            Image bar = Add<Image>(radials[p], "fillAmount", 0f);
            // AddComponent<RectTransform> replaces the plain Transform, so position and parent are
            // set after it, on the new one.
            RectTransform indicator = new GameObject("Indicator" + p).AddComponent<RectTransform>();
            indicator.position = new Vector3(0, y, 0);
            indicator.parent = radials[p].transform;
            Add<CircleHealth>(radials[p], "_bar", bar, "button", indicator);
            readyTexts[p] = Label("ReadyText" + p, 0, y * 1.3f, "Hold", 0.5f);
            defines[p] = Label("Define" + p, 0, y * 1.5f, "Player " + (p + 1), 0.5f);
        }
        // The names are the component's field names, passed to reflection as written; astroBlast
        // takes the whole array of title texts.
        MenuManagerScript menu = Add<MenuManagerScript>(manager,
            "player1", buttons[0], "player2", buttons[1], "player1ReadyText", readyTexts[0], "player2ReadyText", readyTexts[1],
            "player1Define", defines[0], "player2Define", defines[1], "astroBlast", titleTexts, "ready", Clip("Ready"),
            "audioSource", audio, "timeLeft", 1.5f, "player1Radial", radials[0], "player2Radial", radials[1],
            "speedupRadial", 70, "astroFadeSpeed", 1f, "astroBlaseManager", title, "pulseCurve", Rise(), "pulseSpeed", 0.5f);
        // Each foreach pass has its own p, so each pair of lambdas calls ButtonDown and ButtonUp
        // for its own player.
        foreach (int p in new[] { 0, 1 })
            controls.Add(("ready " + p, buttons[p].gameObject, () => menu.ButtonDown(p), () => menu.ButtonUp(p)));
    }

    static void BuildMainGame()
    {
        controls.Clear();
        Backdrop();
        GameObject centre = Make("GameController");
        for (int i = 0; i < 3; i++)
            centre.AddComponent<AudioSource>();
        // Controls starts inactive, and so do the left, right and shoot buttons parented to it, so
        // Touch ignores them until the object is turned on. The tests expect that once both grids
        // are ready or space is pressed.
        GameObject controlsObject = Make("Controls", active: false);

        GameObject popUp = Make("GameOverPopUp");
        // The pop-up starts at scale zero with both winner panels inactive, which also hides the
        // restart controls inside them.
        popUp.transform.localScale = new Vector3(0, 0, 0);
        GameObject[] panels = { Make("Panel0", 0, 0, popUp.transform, false), Make("Panel1", 0, 0, popUp.transform, false) };
        GameOverPopUp gameOver = Add<GameOverPopUp>(popUp, "ShowCurve", Rise(), "HideCurve", Rise(), "WinningPlayers", panels);

        // Prefabs are made inactive, so they take no frames and no contacts themselves;
        // GameObject.Instantiate gives active copies.
        GameObject wall = Make("Wall", active: false);
        Add<Wall>(wall, "m_PlaceCurve", Punch());
        Collider(wall, 0.4f);
        var grids = new WallGrid[2];
        foreach (int p in new[] { 0, 1 })
        {
            GameObject grid = Make("WallGrid" + p, 0, p == 0 ? -2 : 2);
            // Each grid has five cells, at x = -2.4 + 1.2c, that is -2.4, -1.2, 0, 1.2 and 2.4.
            // They sit on the grid's own row, y -2 for player 0 and y 2 for player 1.
            grids[p] = Add<WallGrid>(grid, "m_NumberOfBlocks", 3);
            for (int c = 0; c < 5; c++)
            {
                WallGridElement cell = Add<WallGridElement>(Make($"Cell{p}_{c}", -2.4f + 1.2f * c, grid.transform.position.y, grid.transform), "wallPrefab", wall);
                // A cell is its own button, so once TurnOff hides it, a further tap on it finds no
                // shown control.
                controls.Add(($"cell {p} {c}", cell.gameObject, cell.OnTap, null));
            }
        }

        var boxes = new List<GameObject>();
        // There is one zone prefab and one box prefab for each PowerUpType, and boxes keeps the
        // enum's order.
        foreach (PowerUpType type in Enum.GetValues<PowerUpType>())
        {
            GameObject zone = Make(type + "Zone", active: false);
            Add<PowerUp>(zone, "scaleUpCurve", Rise(), "scaleDownCurve", Rise(), "type", type);
            Collider(zone, 1.5f);
            GameObject box = Make(type + "Box", active: false);
            Add<PowerUpBox>(box, "type", type, "powerUpPrefab", zone, "scaleUpCurve", Rise(), "scaleDownCurve", Rise());
            Collider(box, 0.5f);
            boxes.Add(box);
        }

        GameObject bullet = Make("Bullet", active: false);
        Add<Bullet>(bullet, "speed", 5f, "shootScaleCurve", Rise(), "particles", Make("Particles", active: false));
        // The prefab's collider starts disabled, and the engine's contact check skips disabled
        // colliders.
        Collider(bullet, 0.1f).enabled = false;

        var players = new Player[2];
        foreach (int p in new[] { 0, 1 })
        {
            // Ship 0 is at y -4 and ship 1 at y 4, turned 180 degrees, so ship 1's transform.up
            // points down. Each shoot button sits at 1.15 times that height, y -4.6 or 4.6.
            float y = p == 0 ? -4 : 4;
            GameObject ship = Make("Player" + p, 0, y);
            ship.transform.localEulerAngles = new Vector3(0, 0, p * 180);
            GameObject shoot = Make("Shoot" + p, 0, y * 1.15f, controlsObject.transform);
            players[p] = Add<Player>(ship, "player", p, "speed", 0.05f, "reloadSpeed", 1f, "acceleration", 0.2f,
                "punchCurve", Punch(), "scaleDownCurve", Rise(), "bulletPrefab", bullet, "shootSound", Clip("Shoot"),
                "reloadSound", Clip("Reload"), "shootButton", Add<ShootButton>(shoot, "image", shoot.AddComponent<Image>()));
            ship.AddComponent<AudioSource>();
            Collider(ship, 0.4f);
            GameObject left = Make("Left" + p, -2, y * 1.15f, controlsObject.transform).AddComponent<Button>().gameObject;
            GameObject right = Make("Right" + p, 2, y * 1.15f, controlsObject.transform).AddComponent<Button>().gameObject;
            controls.Add(("left " + p, left, () => TouchController.Instance.OnLeftDown(p), () => TouchController.Instance.OnLeftUp(p)));
            controls.Add(("right " + p, right, () => TouchController.Instance.OnRightDown(p), () => TouchController.Instance.OnRightUp(p)));
            controls.Add(("shoot " + p, shoot, () => TouchController.Instance.OnShootDown(p), () => TouchController.Instance.OnShootUp(p)));
            GameObject restart = Make("Restart" + p, 0, -1, panels[p].transform);
            restart.AddComponent<Button>();
            // The lambdas read TouchController.Instance and GameController.Instance when touched,
            // not now, so they work although those components are added below.
            controls.Add(("restart", restart, () => GameController.Instance.Restart(), null));
        }
        Add<TouchController>(Make("TouchController"), "players", players);

        // ScreenLeft and ScreenRight, at x -3 and 3, are the edges at which the tests expect a
        // held arrow to stop a ship.
        Add<GameController>(centre, "ScreenLeft", Make("ScreenLeft", -3, 0, centre.transform).transform,
            "ScreenRight", Make("ScreenRight", 3, 0, centre.transform).transform, "m_Controls", controlsObject,
            "m_GameOverPopUp", gameOver, "wallGrids", grids, "PowerUpBoxPrefabs", boxes.ToArray(),
            "PowerUpSound", Clip("PowerUp"), "DestructionSound", Clip("Destruction"), "PlaceSound", Clip("Place"));
    }
}
