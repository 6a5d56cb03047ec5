/*
 * Game-over panel found by name in Awake. Its open and close methods only toggle that canvas, and
 * exit quits the application.
 */
using UnityEngine;

public class GameOver : MonoBehaviour
{

    private Canvas canvas;

    private void Awake()
    {
        canvas = GameObject.Find("GameOverCanvas").GetComponent<Canvas>();
    }

    public void openGameOver()
    {
        canvas.enabled = true;
    }

    public void closeGameOver()
    {
        canvas.enabled = false;
    }

    public void gameExit()
    {
        Application.Quit();
    }
}
