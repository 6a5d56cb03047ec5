// Stand-in for the Unity engine's scene loading, which cannot run here. The host's part hands in
// how each scene of the build is made, as Unity reads it from the scene's file.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        static Action[] scenes;

        /// <summary>Stand-in only: the player's start. It empties the world, takes the build's
        /// scenes by index and loads the first, which gets no OnLevelWasLoaded, as in Unity.</summary>
        public static void StartPlayer(params Action[] buildScenes) {
            Array.ForEach(Object.FindObjectsOfType<GameObject>(), Object.Destroy);
            scenes = buildScenes;
            GameObject.Build(scenes[0]);
        }

        /// <summary>Ends every object not kept by DontDestroyOnLoad, builds the scene anew, then
        /// sends OnLevelWasLoaded.</summary>
        public static void LoadScene(int sceneBuildIndex) {
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>().Where(go => !go.kept)) Object.Destroy(go);
            GameObject.Build(scenes[sceneBuildIndex]);
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>()) go.SendMessage("OnLevelWasLoaded", sceneBuildIndex);
        }
    }
}
