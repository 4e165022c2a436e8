// The host: does the part that Unity plays for the game. It builds each scene in code, wired as
// the inspector would, runs 60 frames a second of game time, feeds the commands that it reads from
// standard input, one a line, and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.Characters.ThirdPerson;
using Object = UnityEngine.Object;

/// <summary>
/// Every member is static, so the scene builders and the command loop share easy, the material and
/// the engine's global state. Main must call Start before any command runs, because every command
/// looks up objects in the loaded scene.
/// </summary>
public static class Host
{
    /// <summary>The Level scene's playerSize.easy, from the argument "easy".</summary>
    public static bool easy;

    /// <summary>An asset: it outlives scene loads, as the player's colour does in Unity.</summary>
    static readonly Material playerMaterial = new Material();

    public static void Main(string[] args)
    {
        // Any argument equal to easy turns the flag on, wherever it stands. The first argument
        // also names the scene, so easy given alone loads Match, since the builder makes Match for
        // every name except Level.
        easy = args.Contains("easy");
        Start(args.Length > 0 ? args[0] : "Match");
        string line;
        // Reads one command a line until standard input ends. A failing command prints its
        // exception message and the loop goes on.
        while ((line = Console.ReadLine()) != null)
        {
            try { Console.Write(Do(line)); }
            catch (Exception e) { Console.WriteLine($"error: {e.Message}"); }
        }
    }

    /// <summary>Loads the scene and runs its first frame.</summary>
    public static void Start(string scene)
    {
        // The builder is set before the load because Engine.Load calls it, and later loads made
        // through SceneManager.LoadScene also go through it.
        Engine.build = name => { if (name == "Level") Level(); else Match(); };
        Engine.Load(scene);
        // This first frame sends Start to every live behaviour and moves Time.time on by 1/60 s
        // before any command runs.
        Engine.Frame();
    }

    public static void Wait(float seconds)
    {
        // Seconds are rounded to whole 60 Hz frames: 0.5 runs 30 frames, 0.005 (0.3 of a frame)
        // runs none, and a negative time runs none.
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Engine.Frame();
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on any machine. Text that is not a number
    /// throws FormatException, which Main reports.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// GameObject.Find here skips inactive objects, so a command that names anything under a hidden
    /// panel fails with this message.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException($"no object {name}");

    /// <summary>Runs one command and returns what it prints.</summary>
    public static string Do(string line)
    {
        // Splits into at most four words, and the fourth keeps any further spaces, so "click Obj
        // Method a b" passes "a b" as one argument. A missing word throws
        // IndexOutOfRangeException, which Main reports.
        var w = line.Trim().Split(' ', 4);
        switch (w[0])
        {
            case "click":
                return Click(Find(w[1]), w[2], w.Length > 3 ? w[3] : null);
            case "type":
                // Joins the words from the third on, so "type NameField Big Al" sets the text to
                // "Big Al". The text changes at once and no frame runs.
                Find(w[1]).GetComponent<InputField>().text = string.Join(' ', w.Skip(2));
                break;
            case "key":
                // KeyCode has only A here, so any other key name throws.
                var key = Enum.Parse<KeyCode>(w[1]);
                // "key A 0.1" holds A for 6 frames, and GetKeyDown is true only in the first of
                // them. The frame after the release lets code see the key let go.
                Input.keysHeld.Add(key);
                Wait(Number(w[2]));
                Input.keysHeld.Remove(key);
                Engine.Frame();
                break;
            case "press":
            case "drag":
                // Both commands hold the button at screen point (x, y) for one frame.
                // GetMouseButtonDown is true only if the previous frame had the button up, so a
                // press that follows a press acts as a drag.
                Input.mouseHeld = true;
                Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
                Engine.Frame();
                break;
            case "release":
                // GetMouseButtonUp is true in this one frame only.
                Input.mouseHeld = false;
                Engine.Frame();
                break;
            case "wait":
                Wait(Number(w[1]));
                break;
            case "show":
                return Show();
            // A blank line splits into a single empty word and does nothing.
            case "":
                break;
            default:
                return $"unknown command: {w[0]}\n";
        }
        // Only click, show and errors print anything, and every printed text ends in a newline.
        return "";
    }

    /// <summary>What a Button does: calls the method on the object's component that has it.</summary>
    static string Click(GameObject target, string method, string arg)
    {
        // Tries components in the order they were added, Transform first, and calls the first one
        // that has a public method of that name. GetMethod throws AmbiguousMatchException when
        // that name is overloaded.
        foreach (var c in target.GetComponents<MonoBehaviour>())
        {
            var m = c.GetType().GetMethod(method);
            if (m == null) continue;
            // Only the first parameter counts, and a method without parameters is called with
            // none.
            var type = m.GetParameters().Select(p => p.ParameterType).FirstOrDefault();
            // An int parameter takes the number truncated, so "2.7" gives 2 and "-1.5" gives -1.
            // Any other type treats arg as an object name and passes that object's first component
            // of the parameter type; First throws when there is none.
            object value = type == null ? null : type == typeof(int) ? (int)Number(arg) : type == typeof(float) ? Number(arg)
                : type == typeof(string) ? arg : Find(arg).GetComponents<Component>().First(type.IsInstanceOfType);
            // MethodInfo.Invoke wraps an exception thrown by the method in
            // TargetInvocationException, so Main prints the wrapper's message and not the method's
            // own.
            m.Invoke(c, type == null ? null : new[] { value });
            return "";
        }
        // No component has the method: nothing is called and no frame runs.
        return $"no {method} on {target.name}\n";
    }

    public static string Show()
    {
        // Each report starts with the game time, which only frames move on, 1/60 s each.
        var s = new StringBuilder($"-- {Time.time:0.00} s\n");
        // Lists active objects tagged Panel in creation order. The Home and Replay buttons carry
        // that tag too, so they appear here once shown.
        s.AppendLine("shown: " + string.Join(", ", GameObject.FindGameObjectsWithTag("Panel").Select(g => g.name)));
        // Finds only labels and fields under active objects, so those on hidden panels are left
        // out.
        foreach (var t in Object.FindObjectsOfType<Text>()) s.AppendLine($"{t.name}: {t.text}");
        foreach (var f in Object.FindObjectsOfType<InputField>()) s.AppendLine($"{f.name}: [{f.text}]");
        // Hole returns the builder, so the player's line is followed by a second line, indented
        // two spaces, with the shared colour and the count of sounds played.
        foreach (var p in Object.FindObjectsOfType<PlayerController>())
            Hole(s, p.nameText, p.hole, p.score, p.crown).AppendLine($"  colour {GameManager.instance.playerMaterial.color}, sounds {p.GetComponent<AudioSource>().plays}");
        foreach (var e in Object.FindObjectsOfType<EnemyController>()) Hole(s, e.nameText, e.hole, e.score, e.crown);
        // Arrows print x and y rounded to whole numbers and the z angle in degrees from 0 to 360.
        foreach (var a in GameObject.FindGameObjectsWithTag("Arrow"))
            s.AppendLine($"{a.name} at ({a.transform.position.x:0}, {a.transform.position.y:0}) angle {a.transform.eulerAngles.z:0}");
        // Only the Level scene has a playerSize, so these lines appear there alone. The saved
        // values come from the prefs file and read 0 when a key is absent.
        foreach (var p in Object.FindObjectsOfType<playerSize>())
            s.AppendLine($"score {p.score.score}, eaten {blackHoleGameplay.eaten}, inc {onTriggerDestroy.inc}, hole {p.player.transform.localScale}, collider {p.coll.localScale}, "
                + $"speed {p.GetComponent<ThirdPersonCharacter>().m_MoveSpeedMultiplier}, closest {p.close.closestDistance}\n"
                + $"saved: high score {PlayerPrefs.GetFloat("highScore")}, unlock {PlayerPrefs.GetInt("unlock")}");
        // Instantiate appends "(Clone)" to the copy's name, so this lists every spawned copy with
        // its world position.
        foreach (var t in Object.FindObjectsOfType<Transform>().Where(t => t.name.EndsWith("(Clone)"))) s.AppendLine($"{t.name} at {t.position}");
        // Only the Level scene's Body carries a Rigidbody2D.
        foreach (var b in Object.FindObjectsOfType<Rigidbody2D>()) s.AppendLine($"{b.name} velocity {b.velocity}");
        return s.ToString();
    }

    /// <summary>
    /// Size is the x scale to two decimals. " crown" is added when the crown object's own active
    /// flag is on, whatever its parents' state.
    /// </summary>
    static StringBuilder Hole(StringBuilder s, TextMesh label, Transform hole, int score, GameObject crown) =>
        s.AppendLine($"hole {label.text} at {hole.position} size {hole.localScale.x:0.00} score {score}{(crown.activeSelf ? " crown" : "")}");

    /// <summary>
    /// Every scene object comes from here: it is a root object when parent is null, and it gets a
    /// RectTransform when rect is set. The position is local to the parent, and the active flag is
    /// set last.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged", bool active = true, bool rect = false)
    {
        var g = new GameObject(name, rect) { tag = tag };
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Panels carry the Panel tag so that Show names the active ones.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active) => Make(name, parent, tag: "Panel", active: active, rect: true);

    static Text Label(string name, Transform parent, bool active = true) => Make(name, parent, active: active, rect: true).AddComponent<Text>();

    /// <summary>
    /// Colliders here are spheres, and the engine multiplies this radius by the object's largest
    /// world scale.
    /// </summary>
    static void Sphere(GameObject g, float radius, bool trigger = false)
    {
        var c = g.AddComponent<Collider>();
        c.radius = radius;
        c.isTrigger = trigger;
    }

    /// <summary>A hole's parts: the trigger (named without a leading 'h', which the player eats on contact), crown, label and particles.</summary>
    static void Parts(GameObject owner, out Transform hole, out GameObject crown, out TextMesh label, out ParticleSystem particles)
    {
        // The trigger sits at the owner's origin with radius 1, so it grows with the owner's
        // scale. The crown starts hidden 2 units above and the label sits 3 above.
        var h = Make("Hole", owner.transform);
        Sphere(h, 1, true);
        hole = h.transform;
        crown = Make("Crown", owner.transform, 0, 2, 0, active: false);
        label = Make("Label", owner.transform, 0, 3, 0).AddComponent<TextMesh>();
        particles = Make("Particles", owner.transform).AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// Lays out the match scene with the GameManager's fields wired directly, as the inspector
    /// would.
    /// </summary>
    static void Match()
    {
        var gm = Make("GameManager").AddComponent<GameManager>();
        var canvas = Make("Canvas", rect: true).transform;
        gm.mainPanel = Panel("MainPanel", canvas, true);
        gm.inputField = Make("NameField", gm.mainPanel.transform, rect: true).AddComponent<InputField>();
        // Adds three swatches, pure red, green and blue, on the main panel.
        foreach (var (name, colour) in new[] { ("Red", new Color(1, 0, 0)), ("Green", new Color(0, 1, 0)), ("Blue", new Color(0, 0, 1)) })
            Make(name, gm.mainPanel.transform, rect: true).AddComponent<Image>().color = colour;
        gm.gameplayPanel = Panel("GameplayPanel", canvas, false);
        var hud = gm.gameplayPanel.transform;
        gm.timerText = Label("TimerText", hud);
        gm.scoreText = Enumerable.Range(1, 4).Select(i => Label("Row" + i, hud)).ToArray();
        // Seven arrows, tagged Arrow, all hidden at the start.
        gm.dirImages = Enumerable.Range(1, 7).Select(i => (RectTransform)Make("Arrow" + i, hud, tag: "Arrow", active: false, rect: true).transform).ToArray();
        gm.eliminatedText = Label("EliminatedText", canvas, false);
        gm.gameoverPanel = Panel("GameoverPanel", canvas, false);
        var results = gm.gameoverPanel.transform;
        gm.statusText = Label("StatusText", results);
        gm.finalScoreTexts = Enumerable.Range(1, 8).Select(i => Label("Result" + i, results)).ToArray();
        gm.homeButton = Make("HomeButton", results, tag: "Panel", active: false, rect: true);
        gm.replayButton = Make("ReplayButton", results, tag: "Panel", active: false, rect: true);
        gm.pausePanel = Panel("PausePanel", canvas, false);
        // The static material outlives scene loads, so a colour set in one match carries into the
        // next.
        gm.playerMaterial = playerMaterial;
        gm.scoreList = new int[8];
        gm.namesList = new string[8];

        var player = Make("Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<CharacterController>();
        player.AddComponent<AudioSource>();
        var pc = gm.player = player.AddComponent<PlayerController>();
        // Disabled, so the engine sends it neither Start nor Update until it is enabled. Trigger
        // and collision messages still reach it.
        pc.enabled = false;
        Parts(player, out pc.hole, out pc.crown, out pc.nameText, out pc.m_System);
        // The camera sits 15 up at z 15, pitched 45 degrees down and turned 180 so it looks toward
        // -z.
        var cam = Make("Main Camera", null, 0, 15, 15, "MainCamera");
        cam.transform.localRotation = Quaternion.Euler(45, 180, 0);
        cam.AddComponent<Camera>();
        pc.cam = cam.AddComponent<CamController>();
        pc.cam.player = player.transform;

        var points = Make("RandPoints").transform;
        // A 3 by 3 grid of points at -30, 0 and 30 on x and z.
        for (int x = -30; x <= 30; x += 30)
            for (int z = -30; z <= 30; z += 30) Make("Point", points, x, 0, z);
        var names = new[] { "Ava", "Ben", "Cleo", "Dan", "Eve", "Finn", "Gus" };
        var rivals = new EnemyController[7];
        for (int i = 0; i < 7; i++)
        {
            // Rivals stand on a circle of radius 24, 0.9 radians apart: Rival1 at (0, 0, 24),
            // Rival2 at about (18.80, 0, 14.92), and Rival7 at 5.4 radians.
            var r = Make("Rival" + (i + 1), null, 24 * MathF.Sin(i * 0.9f), 0, 24 * MathF.Cos(i * 0.9f));
            r.AddComponent<NavMeshAgent>();
            r.AddComponent<Rigidbody>();
            var e = rivals[i] = r.AddComponent<EnemyController>();
            // Disabled for the same reason as the player controller.
            e.enabled = false;
            Parts(r, out e.hole, out e.crown, out e.nameText, out e.m_System);
            e.nameText.text = names[i];
            e.randPoints = points;
            e.eyeLeft = Make("EyeLeft", r.transform).transform;
            // The eyes are turned 10 degrees to either side of the rival's forward.
            e.eyeLeft.localRotation = Quaternion.Euler(0, -10, 0);
            e.eyeRight = Make("EyeRight", r.transform).transform;
            e.eyeRight.localRotation = Quaternion.Euler(0, 10, 0);
        }
        (gm.enemy1, gm.enemy2, gm.enemy3, gm.enemy4, gm.enemy5, gm.enemy6, gm.enemy7) = (rivals[0], rivals[1], rivals[2], rivals[3], rivals[4], rivals[5], rivals[6]);
        gm.enemyTransforms = rivals.Select(e => e.transform).ToArray();

        // Props on a grid, clear of every hole's start; people, whose names start with 'h', near the player.
        var tags = new[] { "ExtraSmall", "Small", "Medium", "Small", "Large", "ExtraSmall", "ExtraLarge", "Small", "Tree" };
        var sizes = new[] { 0.3f, 0.5f, 1, 0.5f, 1.5f, 0.3f, 2.5f, 0.5f, 0.5f };
        // The seven rival starts plus the player's start at the origin.
        var starts = rivals.Select(e => e.transform.position).Append(Vector3.zero).ToList();
        int n = 0;
        // Walks a 15 by 15 grid from -42 to 42 in steps of 6. A point closer than 6 to any start
        // is skipped; a point exactly 6 away is kept.
        for (int x = -42; x <= 42; x += 6)
            for (int z = -42; z <= 42; z += 6)
            {
                if (starts.Any(s => Vector3.Distance(s, new Vector3(x, 0, z)) < 6)) continue;
                // k takes n before the increment and the name takes it after, so the first prop is
                // ExtraSmall1 with radius 0.3. The tenth wraps back to the same tag as
                // ExtraSmall10.
                int k = n++ % tags.Length;
                Sphere(Make(tags[k] + n, null, x, 0, z, tags[k]), sizes[k]);
            }
        // i % 2 picks x and i / 2 picks z, giving (-3, -3), (3, -3), (-3, 3) and (3, 3). Each is
        // 4.24 from the origin, beyond the 1.4 at which it would touch the player's hole trigger.
        for (int i = 0; i < 4; i++) Sphere(Make("human" + (i + 1), null, i % 2 * 6 - 3, 0, i / 2 * 6 - 3), 0.4f);
    }

    /// <summary>
    /// Lays out the level scene with its fields wired directly, as the inspector would.
    /// </summary>
    static void Level()
    {
        var level = Make("Main");
        level.AddComponent<main>();
        level.AddComponent<gameModeSelection>();
        // The level is won after 25 objects are eaten.
        level.AddComponent<blackHoleGameplay>().goal = 25;
        var t = level.AddComponent<timer>();
        t.t = 20;
        var canvas = Make("Canvas", rect: true).transform;
        t.controlPanel = Panel("ControlPanel", canvas, true);
        t.timerPanel = Panel("TimerPanel", t.controlPanel.transform, true);
        t.timerText = Label("TimerText", t.timerPanel.transform);
        // The game-over and level-complete panels all start hidden.
        t.gameOverImage = Panel("GameOverImage", canvas, false);
        t.gameOverText = Label("GameOverText", t.gameOverImage.transform);
        t.gameOverPanel = Panel("GameOverPanel", canvas, false);
        t.lvlCompleteImage = Panel("LvlCompleteImage", canvas, false);
        t.lvlCompletePanel = Panel("LvlCompletePanel", canvas, false);

        // The camera sits 20 up at z 20, unrotated.
        var cam = Make("Main Camera", null, 0, 20, 20, "MainCamera");
        cam.AddComponent<Camera>();
        var player = Make("ThirdPersonController");
        player.AddComponent<ThirdPersonCharacter>();
        var size = player.AddComponent<playerSize>();
        // Copies the easy argument into the level's setting.
        size.easy = easy;
        size.close = cam.AddComponent<ProtectCameraFromWallClip>();
        size.player = Make("BlackHole", player.transform);
        // The black hole is scaled 5 by 1 by 5 under the player.
        size.player.transform.localScale = new Vector3(5, 1, 5);
        var coll = Make("HoleCollider", player.transform);
        // The trigger has radius 2 at the player's origin. While its scale stays 1, a car of
        // radius 1 enters it when the two centres come within 3 units.
        Sphere(coll, 2, true);
        size.coll = coll.transform;
        // The counter sits on the collider object, so its OnTriggerEnter gets that collider's
        // contacts.
        size.score = coll.AddComponent<onTriggerDestroy>();

        // Cars drive into the hole, one about every second; a crash car hits a wall beside it.
        for (int i = 1; i <= 30; i++)
        {
            // Car i starts at z = 24 i, so Car1 is at 24 and Car30 at 720.
            var car = Make("Car" + i, null, 0, 0, 24 * i);
            car.AddComponent<ForwardMover>();
            Sphere(car, 1);
        }
        var crash = Make("CrashCar", null, 30, 0, 24);
        crash.AddComponent<ForwardMover>();
        // The Rigidbody lets the engine send collision messages when this car meets the wall; the
        // plain cars have none.
        crash.AddComponent<Rigidbody>();
        Sphere(crash, 1);
        // The explosion object waits at y -100, far from every collider.
        crash.AddComponent<hitfx>().explosion = Make("Explosion", null, 0, -100, 0);
        // The wall has radius 1 at (30, 0, 0), so the crash car touches it once their centres are
        // less than 2 apart.
        Sphere(Make("Wall", null, 30, 0, 0), 1);
        var body = Make("Body", null, -30, 0, 0);
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<test>();
    }
}
