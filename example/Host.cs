// The host's part: plays the Unity player for the scripts in src/ on the engine stand-in in stubs/.
// It makes the game's prefabs and scene, then turns each typed line into the click, slider move,
// key, scene load or call that it stands for, runs one frame and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the game without a window: Main reads lines from standard input, Step turns each line
/// into one event plus one frame, and Screen renders the state as text, while the tests call Start,
/// Step and Board directly.
/// </summary>
public static class Host {
    /// <summary>
    /// Message names sent to every scene object as button presses: a line whose first word matches
    /// one of these, case-sensitively, runs the method of that name on each script that has one,
    /// whatever canvas is showing.
    /// </summary>
    static readonly string[] clicks = { "OpenShop", "CloseShop", "BuyExtraTime", "BuyFeverTime", "BuyTelescope",
        "OpenConfig", "CloseConfig", "openGameOver", "closeGameOver", "gameExit" };
    /// <summary>
    /// Maps each clone's name, such as Egg(Clone), to the character Board draws for it; both block
    /// kinds share '#', and ' ' marks floor planes, which Board leaves out.
    /// </summary>
    static readonly Dictionary<string, char> symbols = new Dictionary<string, char>();
    /// <summary>
    /// The board last printed, so Screen draws the grid only when a new MazeBoard appears, at start
    /// and after each load.
    /// </summary>
    static GameObject shownBoard;

    public static void Main(string[] args) {
        bool quit = false;
        // The loop stops once a script raises Application.quitting, but the screen after the
        // quitting line is still printed before the check.
        Application.quitting += () => quit = true;
        Start(args.Contains("--android") ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer);
        Console.Write(Screen());
        string line;
        while (!quit && (line = Console.ReadLine()) != null) {
            Step(line);
            Console.Write(Screen());
        }
    }

    /// <summary>Makes the prefabs, then loads the scene that holds the Loader and the UI.</summary>
    public static void Start(RuntimePlatform platform) {
        Application.platform = platform;
        // Prefabs are assets: they stay out of the scene, their components never get Awake, and
        // scene loads leave them alone, so these references last for the whole run.
        GameObject gameManager = GameObject.CreatePrefab("GameManager");
        gameManager.AddComponent<GameManager>();
        MazeGenerator maze = gameManager.AddComponent<MazeGenerator>();
        maze.Egg = Prefab("Egg", 'E');
        maze.Blocks = new[] { Prefab("BlockStone", '#'), Prefab("BlockHedge", '#') };
        maze.Planes = new[] { Prefab("Plane", ' ') };
        maze.Melon = Prefab("Melon", 'm');
        maze.Coin = Prefab("Coin", 'c');
        GameObject soundManager = GameObject.CreatePrefab("SoundManager");
        SoundManager sound = soundManager.AddComponent<SoundManager>();
        sound.efxSource = soundManager.AddComponent<AudioSource>();
        sound.musicSource = soundManager.AddComponent<AudioSource>();
        sound.walkSource = soundManager.AddComponent<AudioSource>();
        // StartPlayer first destroys whatever an earlier Start left in the scene; BuildScene is
        // the only scene, so a later load of index 0 rebuilds it.
        SceneManager.StartPlayer(() => BuildScene(gameManager, soundManager));
    }

    /// <summary>
    /// The key carries (Clone) because Instantiate names each copy that way and Board looks pieces
    /// up by that name; the indexer overwrites, so calling Start again does not throw.
    /// </summary>
    static GameObject Prefab(string name, char symbol) {
        symbols[name + "(Clone)"] = symbol;
        return GameObject.CreatePrefab(name);
    }

    /// <summary>The Loader wakes first, so the SoundManager is there when Config applies the saved volumes.</summary>
    static void BuildScene(GameObject gameManager, GameObject soundManager) {
        Loader loader = new GameObject("Loader").AddComponent<Loader>();
        loader.gameManager = gameManager;
        loader.soundManager = soundManager;
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<Animator>();
        foreach (string text in new[] { "CommentText", "shopViewerText", "shopFever", "shopTimeText", "musicVolumeText", "soundVolumeText" })
            new GameObject(text).AddComponent<Text>();
        var shop = new GameObject("ShopCanvas");
        shop.AddComponent<Canvas>();
        shop.AddComponent<Shop>();
        new GameObject("ConfigCanvas").AddComponent<Canvas>();
        Config config = new GameObject("Config").AddComponent<Config>();
        // The listener drops the new value and calls Config with no argument; Slider notifies only
        // on a real change, so setting the same value again calls nothing.
        new GameObject("MusicSlider").AddComponent<Slider>().onValueChanged += value => config.MusicVolumeChange();
        new GameObject("SoundSlider").AddComponent<Slider>().onValueChanged += value => config.SoundVolumeChange();
        var gameOver = new GameObject("GameOverCanvas");
        gameOver.AddComponent<Canvas>().enabled = false;
        gameOver.AddComponent<GameOver>();
    }

    /// <summary>One typed line: its event, then one frame.</summary>
    public static void Step(string line) {
        // A blank line yields no words, so first is empty, matches nothing and is reported as
        // unknown, yet a frame still runs.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string first = words.FirstOrDefault() ?? "";
        if (clicks.Contains(first))
            SendToAll(first);
        else if (first.EndsWith("Slider") && words.Length == 2 && GameObject.Find(first) is GameObject slider)
            slider.GetComponent<Slider>().value = float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
        else if (first == "Escape")
            Input.keysHeld.Add(KeyCode.Escape);
        else if (first == "load")
            SceneManager.LoadScene(0);
        else if (first == "coin" && words.Length == 2)
            GameManager.instance.coin = int.Parse(words[1]);
        else if (first == "PlayWalk" && words.Length == 2)
            SoundManager.instance.PlayWalk(Clip(words[1]));
        else if (first == "PlaySingle" && words.Length == 2)
            SoundManager.instance.PlaySingle(Clip(words[1]));
        else if (first == "RandomizeSfx" && words.Length > 1)
            SoundManager.instance.RandomizeSfx(words.Skip(1).Select(Clip).ToArray());
        else
            Console.Error.WriteLine("unknown line: " + line);
        // Every line, known or not, ends in one frame: FixedUpdate to all objects, then Update,
        // and Escape is cleared only after both.
        SendToAll("FixedUpdate");
        SendToAll("Update");
        Input.keysHeld.Clear();
    }

    /// <summary>
    /// The object list is taken once before sending, so objects a handler creates get no message in
    /// this pass, while a component destroyed earlier in the pass is skipped by SendMessage's own
    /// check.
    /// </summary>
    static void SendToAll(string message) {
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>()) go.SendMessage(message);
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>The maze on MazeBoard, by its children's positions: x across, z up.</summary>
    public static char[,] Board() {
        // Floor planes are dropped here; a child whose name was never registered through Prefab
        // throws, as does a missing MazeBoard.
        var cells = GameObject.Find("MazeBoard").transform.Cast<Transform>().Where(t => symbols[t.gameObject.name] != ' ').ToList();
        // The grid is taken as square and sized from the largest x alone: a far wall at x 8 gives
        // 9 by 9.
        int size = (int)cells.Max(t => t.position.x) + 1;
        var grid = new char[size, size];
        for (int i = 0; i < grid.Length; i++) grid[i / size, i % size] = '.';
        // Positions are truncated to whole cells; where two pieces share a cell, the later child
        // in MazeBoard's order wins.
        foreach (Transform t in cells) grid[(int)t.position.x, (int)t.position.z] = symbols[t.gameObject.name];
        return grid;
    }

    public static string Screen() {
        var screen = new StringBuilder();
        GameObject board = GameObject.Find("MazeBoard");
        // A destroyed board is gone from the scene, so Find returns the new one, and the reference
        // check tells it apart from the one already printed.
        if (board && board != shownBoard) {
            shownBoard = board;
            char[,] grid = Board();
            for (int y = grid.GetLength(1) - 1; y >= 0; y--)
                screen.AppendLine(new string(Enumerable.Range(0, grid.GetLength(0)).Select(x => grid[x, y]).ToArray()));
        }
        GameManager gm = GameManager.instance;
        screen.AppendLine($"level {gm.level}  hp {gm.hp}  coin {gm.coin}  telescope {gm.telescope}  fever {gm.fever}  isInShop {gm.isInShop}");
        screen.AppendLine("canvases on: " + string.Join(", ", Object.FindObjectsOfType<Canvas>().Where(c => c.enabled).Select(c => c.gameObject.name)));
        foreach (Text text in Object.FindObjectsOfType<Text>())
            screen.AppendLine($"{text.gameObject.name}: \"{text.text}\" {text.color}");
        screen.AppendLine("trigger: " + GameObject.Find("Canvas").GetComponent<Animator>().lastTrigger);
        SoundManager sound = SoundManager.instance;
        foreach (var (label, source) in new[] { ("efx", sound.efxSource), ("music", sound.musicSource), ("walk", sound.walkSource) })
            screen.AppendLine($"{label}: {source.clip?.name ?? "-"} volume {source.volume} pitch {source.pitch}{(source.isPlaying ? " playing" : "")}");
        return screen.AppendLine().ToString();
    }
}
