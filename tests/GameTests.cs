/*
 * Checks the game end to end through the host's own entry points. Each test resets the two manager
 * singletons, starts the player with Host.Start and feeds it typed lines through Host.Step, one
 * frame per line. It then asserts on the managers' fields, the named labels and canvases, the
 * board and the saved preferences. Each test instance points PlayerPrefs at its own temporary file
 * and records Application.quitting in its own flag.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Each test plays the scene that the example builds, with PlayerPrefs in a temporary file.</summary>
public class GameTests : IDisposable {
    /// <summary>
    /// GetTempFileName leaves an empty file, which PlayerPrefs reads as holding no keys, so every
    /// Get returns its default until the test saves something.
    /// </summary>
    readonly string prefs = Path.GetTempFileName();
    bool quit;

    public GameTests() {
        PlayerPrefs.path = prefs;
        Application.quitting += () => quit = true;
    }

    public void Dispose() => File.Delete(prefs);

    static GameManager gm => GameManager.instance;
    static SoundManager sound => SoundManager.instance;
    static string Label(string name) => GameObject.Find(name).GetComponent<Text>().text;
    static bool Shown(string canvas) => GameObject.Find(canvas).GetComponent<Canvas>().enabled;

    /// <summary>
    /// The static instance fields outlive StartPlayer's clearing of the scene, so they are reset
    /// before the new managers wake, including for a second Start within the same test.
    /// </summary>
    static void Start(RuntimePlatform platform = RuntimePlatform.LinuxPlayer) {
        GameManager.instance = null;
        SoundManager.instance = null;
        Host.Start(platform);
    }

    static void Play(params string[] lines) => Array.ForEach(lines, Host.Step);

    [Fact]
    public void StartMakesOneOfEachManagerAndASceneLoadNoMore() {
        Start();
        GameManager first = gm;
        Play("load", "load");
        Assert.Same(first, Assert.Single(Object.FindObjectsOfType<GameManager>()));
        Assert.Single(Object.FindObjectsOfType<SoundManager>());
        Assert.Single(Object.FindObjectsOfType<Loader>());
        Assert.Single(Object.FindObjectsOfType<GameObject>(), go => go.name == "MazeBoard");
    }

    [Theory, InlineData(0), InlineData(3)]
    public void LevelOfTheSavedStageIsATreeMazeWithItsItems(int stage) {
        if (stage > 0) PlayerPrefs.SetInt("Stage", stage);
        Start();
        // Empty prefs play level 1, a maze 9 wide; a saved stage 3 gives level 3 and a size of 7 +
        // 2 * 3 = 13.
        int level = Math.Max(stage, 1), size = 7 + 2 * level;
        Assert.Equal(level, gm.level);
        char[,] g = Host.Board();
        Assert.Equal(size, g.GetLength(0));
        // The walled border also keeps Floor's neighbour lookups inside the grid.
        Assert.All(Enumerable.Range(0, size), i => Assert.True(g[i, 0] == '#' && g[0, i] == '#' && g[i, size - 1] == '#' && g[size - 1, i] == '#'));
        var open = (from x in Enumerable.Range(0, size) from y in Enumerable.Range(0, size) where g[x, y] != '#' select (x, y)).ToList();
        int[] dx = { 1, -1, 0, 0 }, dy = { 0, 0, 1, -1 };
        int Floor(int x, int y) => Enumerable.Range(0, 4).Count(d => g[x + dx[d], y + dy[d]] != '#');
        var reached = new[] { (1, 1) }.ToHashSet();
        for (var todo = reached.ToList(); todo.Count > 0;)
            todo = todo.SelectMany(p => Enumerable.Range(0, 4).Select(d => (p.Item1 + dx[d], p.Item2 + dy[d])))
                .Where(p => g[p.Item1, p.Item2] != '#' && reached.Add(p)).ToList();
        Assert.Equal(open.Count, reached.Count);
        // Floor counts each open-to-open adjacency from both ends, so half the sum is the number
        // of passages; open cells minus one passages, with every open cell reached, means the open
        // cells form a tree with no loops.
        Assert.Equal(open.Count - 1, open.Sum(p => Floor(p.x, p.y)) / 2);
        var egg = Assert.Single(open, p => g[p.x, p.y] == 'E');
        // The egg sits at a dead end, with exactly one open neighbour.
        Assert.Equal(1, Floor(egg.x, egg.y));
        Assert.InRange(open.Count(p => g[p.x, p.y] == 'm'), level, 2 * level - 1);
        Assert.InRange(open.Count(p => g[p.x, p.y] == 'c'), 1, 10 * level);
        var pieces = GameObject.Find("MazeBoard").transform.Cast<Transform>().Select(t => t.gameObject.name).ToList();
        Assert.Single(pieces.Where(name => name.StartsWith("Block")).Distinct());
        // The plane count is (size / 6 + 1) squared: 9 / 6 + 1 = 2 gives 4 planes for level 1, and
        // 13 / 6 + 1 = 3 gives 9 for level 3.
        Assert.Equal((size / 6 + 1) * (size / 6 + 1), pieces.Count(name => name == "Plane(Clone)"));
    }

    [Fact]
    public void SceneLoadAdvancesTheSavedStageAndReplacesTheBoard() {
        Start();
        Play("load");
        // Starting plays level 1; one load takes it to 2 and saves Stage 2.
        Assert.Equal((2, 2), (gm.level, PlayerPrefs.GetInt("Stage", 0)));
        GameObject board = GameObject.Find("MazeBoard");
        Play("load");
        Assert.Equal(3, gm.level);
        Assert.Equal(3, PlayerPrefs.GetInt("Stage", 0));
        // The old board is destroyed, so its implicit bool is false even though the reference is
        // still held.
        Assert.False(board);
        Assert.Single(Object.FindObjectsOfType<GameObject>(), go => go.name == "MazeBoard");
        Assert.Equal(13, Host.Board().GetLength(0));
        Start();
        // A restart reads the saved Stage 3 and plays that level again without advancing it.
        Assert.Equal(3, gm.level);
    }

    [Fact]
    public void ShopSellsForCoinsAndItsLabelsFollowTheGameManager() {
        Start();
        // The coins are spent exactly: 220 - 50 for extra time leaves 170 and raises hp from 5 to
        // 15, then 70 for the telescope and 100 for fever leave 0.
        Play("OpenShop", "coin 220", "BuyExtraTime");
        Assert.True(gm.isInShop && Shown("ShopCanvas"));
        Assert.Equal((170, 15f), (gm.coin, gm.hp));
        Assert.Equal(Color.green, GameObject.Find("CommentText").GetComponent<Text>().color);
        Assert.Equal("CommentText", GameObject.Find("Canvas").GetComponent<Animator>().lastTrigger);
        Play("BuyTelescope", "BuyFeverTime");
        Assert.Equal((0, 4, 0.05f), (gm.coin, gm.telescope, gm.fever));
        Assert.Equal(("BUY FEVER +10%", "4", "5.0%", "15.0"), (Label("CommentText"), Label("shopViewerText"), Label("shopFever"), Label("shopTimeText")));
        Play("CloseShop");
        Assert.False(gm.isInShop || Shown("ShopCanvas"));
    }

    [Theory, InlineData("BuyExtraTime", 49), InlineData("BuyTelescope", 69), InlineData("BuyFeverTime", 99)]
    public void PurchaseShortOfCoinsChangesNothing(string purchase, int coins) {
        Start();
        // Each coin count is one below its price of 50, 70 or 100; the shop need not be open,
        // because the click reaches every object.
        Play("coin " + coins, purchase);
        Assert.Equal((coins, 5f, 3, 0f), (gm.coin, gm.hp, gm.telescope, gm.fever));
        Assert.Equal("NOT ENOUGH COIN", Label("CommentText"));
        Assert.Equal(Color.red, GameObject.Find("CommentText").GetComponent<Text>().color);
    }

    [Fact]
    public void FeverIsRefusedOnceFull() {
        Start();
        gm.fever = 1;
        Play("coin 100", "BuyFeverTime");
        // Full fever is refused even with exactly the 100-coin price in hand, so the coins stay.
        Assert.Equal((100, 1f, "FEVER GAGE FULL"), (gm.coin, gm.fever, Label("CommentText")));
    }

    [Fact]
    public void SettingsShowTheDefaultVolumesAndSlidersSetThem() {
        Start();
        Assert.Equal(("20%", "90%"), (Label("musicVolumeText"), Label("soundVolumeText")));
        Assert.False(Shown("ConfigCanvas"));
        Play("OpenConfig", "MusicSlider 0.5", "SoundSlider 0.25");
        Assert.True(gm.isInShop && Shown("ConfigCanvas"));
        Assert.Equal((0.5f, 0.25f), (sound.musicSource.volume, sound.efxSource.volume));
        Assert.Equal(("50%", "25%"), (Label("musicVolumeText"), Label("soundVolumeText")));
        Play("CloseConfig");
        Assert.False(gm.isInShop || Shown("ConfigCanvas"));
        Start();
        // The second Start reads the saved volumes back into the slider and the labels.
        Assert.Equal((0.5f, 0.25f), (GameObject.Find("MusicSlider").GetComponent<Slider>().value, PlayerPrefs.GetFloat("SoundVolume", 0)));
        Assert.Equal(("50%", "25%"), (Label("musicVolumeText"), Label("soundVolumeText")));
    }

    [Fact]
    public void SliderWithoutASoundManagerChangesNothing() {
        Start();
        AudioSource music = sound.musicSource;
        Object.Destroy(sound.gameObject);
        Play("MusicSlider 0.7");
        // 0.2 is the starting music volume and is already stored at start; none of the three
        // values moves when the slider has no SoundManager to drive.
        Assert.Equal((0.2f, "20%", 0.2f), (music.volume, Label("musicVolumeText"), PlayerPrefs.GetFloat("MusicVolume", 0)));
    }

    [Fact]
    public void GameOverShowsHidesAndExits() {
        Start();
        Play("openGameOver");
        Assert.True(Shown("GameOverCanvas"));
        Play("closeGameOver");
        Assert.False(Shown("GameOverCanvas"));
        Play("gameExit");
        Assert.True(quit);
    }

    [Fact]
    public void EachSoundPlaysOnItsOwnSourceAndRandomSfxPicksClipAndPitch() {
        Start();
        Play("PlayWalk step", "PlaySingle coin");
        Assert.Equal(("step", "coin"), (sound.walkSource.clip.name, sound.efxSource.clip.name));
        Play("RandomizeSfx eat1 eat2");
        Assert.Contains(sound.efxSource.clip.name, new[] { "eat1", "eat2" });
        // The efx source gets one of the given clips and a pitch between 0.95 and 1.05.
        Assert.InRange(sound.efxSource.pitch, 0.95f, 1.05f);
        Assert.True(sound.walkSource.isPlaying && sound.efxSource.isPlaying);
    }

    [Theory, InlineData(RuntimePlatform.Android, true), InlineData(RuntimePlatform.LinuxPlayer, false)]
    public void EscapeQuitsOnAndroidOnly(RuntimePlatform platform, bool quits) {
        Start(platform);
        // Escape is held only for this line's frame, which is enough to quit on Android and does
        // nothing on the Linux player.
        Play("Escape");
        Assert.Equal(quits, quit);
    }
}
