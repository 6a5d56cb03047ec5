using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Persistent singleton that holds run state: level, hp, telescope, fever and coins.
/// </summary>
public class GameManager : MonoBehaviour {

    public static GameManager instance = null;
    private MazeGenerator maze;
    public int level = 1;
    public float hp = 5;
    public int telescope = 3;
    public float fever = 0;
    public bool isReady = true;
    public int coin = 0;
    public bool isCameraViewMode = false;
    public bool isInShop = false;
    public bool isDead = false;

	private void Awake()
	{
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        // A saved stage of 0 means nothing was saved, so level stays 1.
        int stage = PlayerPrefs.GetInt("Stage", 0);
        if (stage != 0)
        {
            level = stage;
        }
        DontDestroyOnLoad(gameObject);
        maze = GetComponent<MazeGenerator>();
        InitGame();
    }

    void InitGame()
    {
        maze.SetupScene(level);
    }

    /// <summary>
    /// Each scene load advances the saved stage by one and stores it before building the maze. For
    /// example, a saved 3 builds level 4, and no save counts as level 1, so it builds level 2.
    /// </summary>
    private void OnLevelWasLoaded(int index)
    {
        int stage = PlayerPrefs.GetInt("Stage", 1);
        level = stage + 1;
        PlayerPrefs.SetInt("Stage", level);
        InitGame();
    }

	// Update is called once per frame
	private void Update () {
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android, Escape is the back button, and it quits the app.
            if (Input.GetKey(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }
}
