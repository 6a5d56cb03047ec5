using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Maze grid cells hold 1 for wall and 0 for floor. Walls, egg, ground, food and coins all go under
/// one MazeBoard holder.
/// </summary>
public class MazeGenerator : MonoBehaviour {

    public GameObject Egg;    
    public GameObject[] Blocks;
    public GameObject[] Planes;
    public GameObject Melon;
    public GameObject Coin;
    private Transform MazeHolder;
    Stack<Vector2> tiles = new Stack<Vector2>();
    int[,] Maze;
    List<Vector2> offsets = new List<Vector2>(){new Vector2(0,1), new Vector2(0,-1), new Vector2(1,0), new Vector2(-1,0)};
    Vector2 currentTile;
    int width = 11;
    int height = 11;

    public Vector2 CurrentTile
    {
        get
        {
            return currentTile;
        }

        // Rejects border and outside tiles, so carving never opens the outer wall ring.
        private set
        {
            // If our x is out of bounds or our y is out of bounds
            if (value.x < 1 || value.x >= width - 1 || value.y < 1 || value.y >= height - 1)
            {
                throw new System.ArgumentException("Width and Height must be greater than 2 to make a maze");
            }
            currentTile = value;
        }
    }

    //Set board
    public void SetupScene(int Level)
    {
        // Generation already empties the stack; clearing here makes sure each build starts fresh.
        tiles.Clear();
        // Size grows by 2 per level and is always odd. Level 1 gives 9x9 and level 3 gives 13x13.
        width = 7 + (Level * 2);
        height = 7 + (Level * 2);
        MakeBlocks();
        // Walls must be spawned before the egg, food and coins mark their cells 1. Those later
        // marks then keep items apart without adding walls.
        InstantiateBlocks();
        InstantiateEgg();
        InstantiatePlanes();
        InstantiateFood();
        InstantiateCoin();
    }

    //Make maze
    void MakeBlocks()
    {
        Maze = new int[width, height];

        // Set all cells in maze array to wall(1)
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                Maze[x, y] = 1;
            }
        }

        // Carving starts at (1,1), the first interior cell.
        CurrentTile = Vector2.one;

        // Push start onto stack
        tiles.Push(CurrentTile);

        // Generate The Maze
        Maze = CreateMaze();
    }

    /// <summary>
    /// Randomized depth-first carving. It carves the current tile, then steps to a random valid
    /// neighbour, or pops to backtrack. It ends when the stack is empty.
    /// </summary>
    public int[,] CreateMaze()
    {
        while (tiles.Count > 0)
        {
            // The current tile is carved before its neighbours are checked. A border cell then
            // sees at least one floor neighbour, so it never counts three walls and never reaches
            // the setter.
            Maze[(int)CurrentTile.x, (int)CurrentTile.y] = 0;

            var validNeighbors = GetValidNeighbors(CurrentTile);

            if (validNeighbors.Count > 0)
            {
                // The current tile is pushed before moving so that backtracking returns here.
                tiles.Push(CurrentTile);
                CurrentTile = validNeighbors[UnityEngine.Random.Range(0, validNeighbors.Count)];
            }
            else
                CurrentTile = tiles.Pop();
        }
        print("Maze Generated ...");
        return Maze;
    }

    // Check if tile/v2 we want to move to is valid
    List<Vector2> GetValidNeighbors(Vector2 centerTile)
    {
        List<Vector2> validNeighbors = new List<Vector2>();

        foreach (Vector2 offset in offsets)
        {
            Vector2 toCheck = new Vector2(centerTile.x + offset.x, centerTile.y + offset.y);

            if (toCheck.x % 2 == 1 || toCheck.y % 2 == 1)
            {
                // A neighbour qualifies only if it is still wall and its one floor neighbour is
                // the current tile. Corridors therefore never merge and no loops form.
                if (Maze[(int)toCheck.x, (int)toCheck.y] == 1 && HasThreeWallsIntact(toCheck))
                {
                    validNeighbors.Add(toCheck);
                }
            }
        }
        return validNeighbors;
    }

    bool HasThreeWallsIntact(Vector2 toCheck)
    {
        int intactWallCounter = 0;

        foreach (Vector2 offset in offsets)
        {
            Vector2 neighborToCheck = new Vector2(toCheck.x + offset.x, toCheck.y + offset.y);

            if (IsInside(neighborToCheck))
            {
                if (Maze[(int)neighborToCheck.x, (int)neighborToCheck.y] == 1)
                    intactWallCounter++;
            }
        }
        // Only in-bounds neighbours are counted, so a border cell can reach at most 3.
        return intactWallCounter == 3;
    }

    bool IsInside(Vector2 p)
    {
        return p.x >= 0 && p.y >= 0 && p.x < width && p.y < height;
    }

    //Instantiate maze board
    void InstantiateBlocks()
    {
        //Create an empty holder object for tidyness
        MazeHolder = new GameObject("MazeBoard").transform;

        // One wall prefab is used for the whole maze.
        int blockIndex = UnityEngine.Random.Range(0, Blocks.Length);

        for (int x = 0; x <= Maze.GetUpperBound(0); x++)
        {
            for (int y = 0; y <= Maze.GetUpperBound(1); y++)
            {
                if (Maze[x, y] == 1)
                {
                    GameObject toInstantiate = Blocks[blockIndex];                  

                    //apply the instantiation of wall elements with right value set (type and positions)
                    Vector3 spawnPosition = new Vector3(x, toInstantiate.transform.position.y, y);

                    GameObject go = Instantiate(toInstantiate, spawnPosition, Quaternion.identity);

                    //Set wallholder object as parent of wall elements insta. to keep Hierarchy tidy
                    go.transform.SetParent(MazeHolder);
                }
            }
        }
    }

    //Instantiate Egg
    void InstantiateEgg()
    {
        // The egg goes in the first dead end (a floor cell with three wall neighbours) found from
        // the highest x column down. A coin flip decides whether y is scanned downward or upward.
        int scanDirection = UnityEngine.Random.Range(0, 2);

        bool check = false;
        if (scanDirection == 0)
        {
            for (int x = Maze.GetUpperBound(0); x >= 0; x--)
            {
                for (int y = Maze.GetUpperBound(1); y >= 0; y--)
                {
                    Vector2 toCheck = new Vector2(x, y);

                    if (Maze[x, y] == 0 && HasThreeWallsIntact(toCheck))
                    {

                        //apply the instantiation of floor elements with right value set (type and positions)
                        Vector3 spawnPosition = new Vector3(x, Egg.transform.position.y, y);
                        GameObject go = Instantiate(Egg, spawnPosition, Quaternion.identity);
                        go.transform.SetParent(MazeHolder);
                        // Marking the egg cell 1 stops food and coins from landing on it. No block
                        // appears there because walls are already built.
                        Maze[x, y] = 1;
                        check = true;
                        break;
                    }
                }
                if (check) break;
            }
        }
        else
        {
            for (int x = Maze.GetUpperBound(0); x >= 0; x--)
            {
                for (int y = 0; y <= Maze.GetUpperBound(1); y++)
                {
                    Vector2 toCheck = new Vector2(x, y);

                    if (Maze[x, y] == 0 && HasThreeWallsIntact(toCheck))
                    {

                        //apply the instantiation of floor elements with right value set (type and positions)
                        Vector3 spawnPosition = new Vector3(x, Egg.transform.position.y, y);

                        GameObject go = Instantiate(Egg, spawnPosition, Quaternion.identity);
                        go.transform.SetParent(MazeHolder);
                        Maze[x, y] = 1;
                        check = true;
                        break;
                    }
                }
                if (check) break;
            }
        }
    }

    //Instantiate maze ground
    void InstantiatePlanes()
    {
        // Ground pieces are spaced 10 units apart, gridSize to a side. Width 9 gives 2 and width
        // 13 gives 3.
        int gridSize = (width / 6) + 1;

        int planeIndex = UnityEngine.Random.Range(0, Planes.Length);

        GameObject toInstantiate = Planes[planeIndex];

        Debug.Log(planeIndex);

        for (int x = 0; x < gridSize; x++)
        {
            for (int y = 0; y < gridSize; y++)
            {
                Vector3 spawnPosition = new Vector3(x * 10, 0, y * 10);

                GameObject go = Instantiate(toInstantiate, spawnPosition, Quaternion.identity);

                go.transform.SetParent(MazeHolder);
            }
        }
    }

    //Instantiate food
    void InstantiateFood()
    {
        GameManager gm = GameManager.instance;
        // The integer Random.Range excludes its maximum, so food ranges from level to 2*level-1.
        // Level 1 always gets 1.
        int foodCount = gm.level + UnityEngine.Random.Range(0, gm.level);
        for (int i = 0; i < foodCount; i++)
        {
            bool checking = false;
            // Picks random cells with no retry cap until a free floor cell turns up.
            while (!checking)
            {
                int rndX = UnityEngine.Random.Range(0, width);
                int rndY = UnityEngine.Random.Range(0, height);

                if (Maze[rndX, rndY] == 0)
                {
                    //apply the instantiation of floor elements with right value set (type and positions)
                    Vector3 spawnPosition = new Vector3(rndX, 0, rndY);
                    GameObject go = Instantiate(Melon, spawnPosition, Quaternion.identity);
                    go.transform.SetParent(MazeHolder);
                    Maze[rndX, rndY] = 1;
                    checking = true;                   
                }
            }
        }
    }

    //Instantiate Coin
    void InstantiateCoin()
    {
        int attempts = 0;
        // Ten coins are placed per level.
        int coinCount = GameManager.instance.level * 10;
        for (int i = 0; i < coinCount; i++)
        {
            bool check = false;

            while (!check)
            {
                // attempts counts tries across all coins and is never reset. After 100 total tries
                // each remaining coin gets a single attempt, so fewer coins may appear.
                attempts++;
                int rndX = UnityEngine.Random.Range(0, width);
                int rndY = UnityEngine.Random.Range(0, height);

                if (Maze[rndX, rndY] == 0)
                {
                    //apply the instantiation of floor elements with right value set (type and positions)

                    Vector3 spawnPosition = new Vector3(rndX, 0.3f, rndY);
                    Quaternion quat = Quaternion.Euler(90, Coin.transform.rotation.eulerAngles.y, Coin.transform.rotation.eulerAngles.z);
                    GameObject go = Instantiate(Coin, spawnPosition, quat);
                    go.transform.SetParent(MazeHolder);
                    Maze[rndX, rndY] = 1;
                    check = true;
                }
                if (attempts > 100)
                {
                    check = true;
                }
            }
        }
    }
}
