/*
 * In Awake, instantiates the GameManager and SoundManager prefabs, each only when that class's
 * static instance is still unset.
 */
using UnityEngine;

public class Loader : MonoBehaviour {

    public GameObject gameManager;
    public GameObject soundManager;

	private void Awake()
	{
        if(GameManager.instance == null)
        {
            Instantiate(gameManager);
        }

        if (SoundManager.instance == null)
        {
            Instantiate(soundManager);
        }
    }
}
