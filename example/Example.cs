// The host's part, which the Unity player and the scene files do in the real game: builds the Menu, Intro and Game
// scenes in code from the game's classes, loads Menu, and takes typed commands as the two gamepads and the UI's button
// clicks (see README). Art and sounds are blank placeholders named for what they show.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Reads commands until input ends; an exception from a command, such as a missing argument,
    /// prints one error line and then the next command is read.
    /// </summary>
    public static void Main()
    {
        Start();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                Console.Write(Do(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    /// <summary>
    /// Scenes are registered before Load, which runs the builder by name. Seed 1 repeats the random
    /// numbers from run to run, and clearing axes and keys drops input left by earlier commands.
    /// </summary>
    public static void Start()
    {
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["Intro"] = Intro;
        Engine.scenes["Game"] = Game;
        UnityEngine.Random.InitState(1);
        Input.axes.Clear();
        Input.keys.Clear();
        // Load builds Menu and runs Awake and Start on its active objects before returning.
        Engine.Load("Menu");
    }

    public static string Do(string line)
    {
        // Empty entries are dropped, so extra spaces are harmless and a blank line gives null
        // below.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault())
        {
            case null:
                return "";
            case "wait":
                // Runs whole frames of 1/64 s, rounded: wait 1 runs 64, wait 0.01 runs 1 (0.64
                // rounds up), and wait 0.005 runs none.
                Engine.Run(Number(w[1]));
                return "";
            case "axis":
                Input.axes[w[1]] = Number(w[2]);
                return "";
            // Down for one frame and up the next: scripts see GetKey and anyKeyDown in the first
            // and GetKeyUp in the second, and the command takes 2/64 s.
            case "press":
                Input.keys.Add(Enum.Parse<KeyCode>(w[1]));
                Engine.Frame();
                Input.keys.Remove(Enum.Parse<KeyCode>(w[1]));
                Engine.Frame();
                return "";
            case "hold":
                // Hold and release only change the key set; scripts see the change in the next
                // frame run by wait, press or click.
                Input.keys.Add(Enum.Parse<KeyCode>(w[1]));
                return "";
            case "release":
                Input.keys.Remove(Enum.Parse<KeyCode>(w[1]));
                return "";
            case "click":
                return Click(w[1], w[2], w.Length > 3 ? w[3] : null);
            case "show":
                return Show();
        }
        return "unknown command: " + line + "\n";
    }

    /// <summary>
    /// With the invariant culture, 0.5 parses with a dot on any system locale, and text that is not
    /// a number throws.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    // A UI button: calls the method on a behaviour of the named object, in a frame of its own.
    static string Click(string objectName, string method, string arg)
    {
        // Find sees only active objects, taking the first by creation order, so Credits cannot be
        // clicked while it is hidden.
        GameObject o = GameObject.Find(objectName);
        if (o == null)
            return "no active object " + objectName + "\n";
        // Behaviours are tried in the order they were added; the first with a public method of
        // that name is called, and an overloaded name throws AmbiguousMatchException.
        foreach (MonoBehaviour b in o.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = b.GetType().GetMethod(method);
            if (m == null)
                continue;
            // Every parameter gets the one argument converted to its type, so "2" becomes 2 for an
            // int. Without an argument, null is passed and a value-type parameter throws
            // InvalidCastException. An exception from the method reaches Main wrapped in
            // TargetInvocationException, and no frame runs.
            m.Invoke(b, m.GetParameters().Select(p => Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
            Engine.Frame();
            return "";
        }
        return "no method " + method + " on " + objectName + "\n";
    }

    static string Show()
    {
        var s = new StringBuilder("scene " + Engine.sceneName + "\n");
        // Roots come in creation order, with their children indented under them; prefab templates
        // are not in Engine.objects, so they never appear.
        foreach (GameObject o in Engine.objects.Where(o => o.transform.parent == null))
            Describe(o, 0, s);
        return s.ToString();
    }

    static void Describe(GameObject o, int depth, StringBuilder s)
    {
        // An inactive object hides its whole subtree, active children included.
        if (!o.activeSelf)
            return;
        // World values with at most two decimals, e.g. Player1 at (-3, 0, 1) scale (1, 1, 1).
        s.Append(' ', depth * 2).Append(o.name).Append(" at ").Append(Text(o.transform.position)).Append(" scale ").Append(Text(o.transform.lossyScale));
        SpriteRenderer renderer = o.GetComponent<SpriteRenderer>();
        if (renderer != null && renderer.sprite != null)
            s.Append(" sprite ").Append(renderer.sprite.name);
        Image image = o.GetComponent<Image>();
        if (image != null)
            s.Append(" image ").Append(image.sprite?.name).Append(" fill ").Append(image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
        Text text = o.GetComponent<Text>();
        if (text != null)
            s.Append(" text \"").Append(text.text).Append('"');
        Animator animator = o.GetComponent<Animator>();
        if (animator != null && animator.parameters.TryGetValue("state", out float state))
            s.Append(" state ").Append(state);
        foreach (AudioSource a in o.GetComponents<AudioSource>().Where(a => a.isPlaying))
            s.Append(" playing ").Append(a.clip?.name).Append(" volume ").Append(a.volume.ToString("0.##", CultureInfo.InvariantCulture));
        s.Append('\n');
        foreach (Transform child in o.transform)
            Describe(child.gameObject, depth + 1, s);
    }

    static string Text(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);

    // Scene building: objects stand on the floor (y = 0); x runs right and z forward, up the screen.
    static GameObject Make(string name, Transform parent, float x, float z, float sx = 1, float sz = 1)
    {
        var o = new GameObject(name);
        o.transform.parent = parent;
        o.transform.localPosition = new Vector3(x, 0, z);
        o.transform.localScale = new Vector3(sx, 1, sz);
        return o;
    }

    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// Built inactive, an object is left out of Show and Find, and it gets its Awake only when it
    /// is first activated.
    /// </summary>
    static GameObject Drawn(string name, Transform parent, float x, float z, bool active = true)
    {
        GameObject o = Make(name, parent, x, z);
        o.AddComponent<SpriteRenderer>().sprite = Art(name);
        o.SetActive(active);
        return o;
    }

    static AudioSource Sound(GameObject o, string clip)
    {
        AudioSource source = o.AddComponent<AudioSource>();
        source.clip = new AudioClip { name = clip };
        return source;
    }

    /// <summary>
    /// The box is the object's scale around its position; a non-trigger zone hears overlaps only
    /// from trigger colliders such as the hands or a material.
    /// </summary>
    static void Zone(GameObject o, string tag, bool trigger)
    {
        o.tag = tag;
        o.AddComponent<Collider>().isTrigger = trigger;
    }

    static void Menu()
    {
        MenuController menu = Make("Menu", null, 0, 0).AddComponent<MenuController>();
        menu.gameObject.AddComponent<Image>().sprite = Art("MenuBackground");
        menu.creditos = Drawn("Credits", menu.transform, 0, 0, false);
        menu.Characters = Drawn("Characters", menu.transform, 0, 0, false);
    }

    static void Intro()
    {
        GameObject o = Drawn("Intro", null, 0, 0);
        Transition transition = o.AddComponent<Transition>();
        transition.Delay = 5;
        transition.MC = o.AddComponent<MenuController>();
    }

    static void Game()
    {
        GameObject manager = Make("GameManager", null, 0, 0);
        // Made first, because the material table below reuses the upgrade sprites that carry
        // resource names.
        GameManager game = manager.AddComponent<GameManager>();
        game.upgrades = new[] { "ImprovedCrystal", "IronGear", "EnchantedStone", "Crystal", "Iron", "Stone" }.Select(Art).ToArray();
        manager.AddComponent<GamePadSettings>().controllerAxis = new Vector2[2];
        PlayersVictory victory = manager.AddComponent<PlayersVictory>();
        Sound(manager, "VictoryTune");
        victory.numeros = Drawn("Countdown", manager.transform, 0, 0);
        victory.onichan = Sound(Make("StartVoice", manager.transform, 0, 0), "StartVoice");
        victory.musicBackGround = Sound(Make("Music", manager.transform, 0, 0), "Music");
        // Started while building, so Show lists the music as playing from the first command.
        victory.musicBackGround.Play();
        victory.players = new[] { Player(0, -3, "Belle"), Player(1, 3, "Tamarys") };

        GameObject table = Make("MaterialsTable", null, 0, 5, 14, 1);
        Zone(table, "MaterialsTable", false);
        MaterialsTable belt = table.AddComponent<MaterialsTable>();
        belt.pos1 = Make("BeltStart", null, -8, 5).transform;
        belt.pos2 = Make("BeltEnd", null, 8, 5).transform;
        belt.resources = new[] { ResourceType.Stone, ResourceType.Iron, ResourceType.Crystal, ResourceType.Cat, ResourceType.Carrot, ResourceType.Dove }
            .Select(t => Material(t, game.upgrades.FirstOrDefault(s => s.name == t.ToString()) ?? Art(t.ToString()))).ToArray();

        Machine("Forge", MachineType.Forge, -6, null);
        Machine("Cauldron", MachineType.Cauldron, 0, "Bubbling");
        Machine("MagicCircle", MachineType.MagicCircle, 6, "MagicHum");
        // Mecha ids are 1 and 2, whereas player ids are 0 and 1.
        Mecha(1, -4);
        Mecha(2, 4);

        Commentator commentator = Make("Commentator", null, 0, 8).AddComponent<Commentator>();
        commentator.comentator = new[] { Drawn("BellePortrait", commentator.transform, -1, 0), Drawn("TamarysPortrait", commentator.transform, 1, 0) };
        commentator.coments = new[] { "sends a dove to the machine!", "waves a carrot around!", "is on fire!", "takes the lead!", "falls behind!",
            "A cat climbs on the mecha of", "repairs a level of the mecha!", "brings the wrong piece!", "rebuilds the mecha!" };
        commentator.texto = commentator.gameObject.AddComponent<Text>();

        GameObject timer = Make("Timer", null, 0, 9);
        timer.AddComponent<Text>();
        timer.AddComponent<TopDisplay>();

        Results results = Make("Results", null, 0, 0).AddComponent<Results>();
        results.GameOverScreen = Make("ResultsScreen", results.transform, 0, 0);
        results.playersBackGround = Make("Background", results.GameOverScreen.transform, 0, 0).AddComponent<Image>();
        results.players = new[] { "Player1Result", "Player2Result" }.Select(n => Make(n, results.GameOverScreen.transform, 0, 0).AddComponent<Image>()).ToArray();
        results.win = new[] { Art("BelleWins"), Art("TamarysWins") };
        results.loose = new[] { Art("BelleLoses"), Art("TamarysLoses") };
        results.winPlayers = new[] { Art("BelleWinsBackground"), Art("TamarysWinsBackground"), Art("DrawBackground") };
        victory.results = results;
    }

    static PlayerMovement Player(int id, float x, string character)
    {
        GameObject o = Make("Player" + (id + 1), null, x, 1);
        PlayerMovement player = o.AddComponent<PlayerMovement>();
        player.id = id;
        player.velocity = 4;
        player.rb = o.AddComponent<Rigidbody>();
        player.ani = Make(character, o.transform, 0, 0).AddComponent<Animator>();
        // A 0.6 trigger box 0.8 ahead, at z = 1.8 for a player at z = 1. The player object has no
        // collider of its own, so the hands are its only collider.
        GameObject hands = Make("Hands", o.transform, 0, 0.8f, 0.6f, 0.6f);
        Zone(hands, "Untagged", true);
        PlayerObjects objects = hands.AddComponent<PlayerObjects>();
        objects.pos = Make("HoldPoint", o.transform, 0, 0.8f).transform;
        objects.newScale = Make("CarrySize", o.transform, 0, 0.8f, 1.4f, 1.4f).transform;
        objects.newScale.gameObject.SetActive(false);
        return player;
    }

    static GameObject Material(ResourceType type, Sprite sprite)
    {
        GameObject o = Make(type.ToString(), null, 0, 0, 0.6f, 0.6f);
        Zone(o, "Materials", true);
        Resource resource = o.AddComponent<Resource>();
        resource.type = type;
        resource.sprite = o.AddComponent<SpriteRenderer>();
        resource.sprite.sprite = sprite;
        // The template leaves Engine.objects, so Load never wakes it and frames never update,
        // overlap or show it; only copies from Instantiate join the scene.
        return Engine.Prefab(o);
    }

    static void Machine(string name, MachineType type, float x, string sound)
    {
        GameObject o = Make(name, null, x, -1, 1.5f, 1.5f);
        Zone(o, "Machines", false);
        o.AddComponent<SpriteRenderer>().sprite = Art(name);
        Machine machine = o.AddComponent<Machine>();
        machine.type = type;
        o.AddComponent<PalomaAttack>().palomaAttack = Drawn("DoveAttack", o.transform, 0, 0);
        GameObject bar = Make("Bar", o.transform, 0, 0.5f);
        // Bar is hidden, so its Fill is left out of Show until Bar is activated.
        machine.progressBar = Make("Fill", bar.transform, 0, 0).AddComponent<Image>();
        machine.progressBar.sprite = Art("ProgressBar");
        bar.SetActive(false);
        // Only the Forge gets Martillar; the sound argument is used by the other machines alone.
        if (type == MachineType.Forge)
        {
            Martillar hammer = o.AddComponent<Martillar>();
            hammer.martillo = Drawn("Hammer", o.transform, 0, 0).transform;
            hammer.newSize = Vector3.one;
            hammer.sound = Sound(o, "Hit1");
            hammer.audios = new[] { "Hit1", "Hit2", "Hit3" }.Select(n => new AudioClip { name = n }).ToArray();
        }
        else
        {
            o.AddComponent<SoundForge>();
            Sound(o, sound);
        }
    }

    static void Mecha(int id, float x)
    {
        GameObject o = Make("Mecha" + id, null, x, -5, 2, 2);
        Zone(o, "Mecha", false);
        o.AddComponent<SpriteRenderer>().sprite = Art("Mecha" + id + "Broken");
        Mecha mecha = o.AddComponent<Mecha>();
        mecha.PlayerID = id;
        mecha.fasesMecha = new[] { 1, 2, 3 }.Select(i => Art("Mecha" + id + "Level" + i)).ToArray();
        // Local x -0.4, 0 and 0.4 at z 0.3 are doubled by the mecha's scale, so Request1 of Mecha1
        // is at world (-4.8, 0, -4.4). Each slot starts with no sprite.
        mecha.requestedItems = new[] { 1, 2, 3 }.Select(i => Make("Request" + i, o.transform, (i - 2) * 0.4f, 0.3f).AddComponent<SpriteRenderer>()).ToArray();
        o.AddComponent<CatAttack>().cats = new[] { 1, 2, 3 }.Select(i => Drawn("Cat" + i, o.transform, (i - 2) * 0.4f, 0)).ToArray();
    }
}
