/*
 * Volume settings panel. Awake looks up its canvas, two sliders and two labels by scene object
 * name, hides the panel, and fills sliders and labels from values saved in PlayerPrefs. The change
 * handlers apply a slider's value to a SoundManager audio source, refresh its label and save it.
 * Opening and closing the panel toggles the canvas and GameManager's isInShop flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class Config : MonoBehaviour {

    private Canvas config;
    private Slider music;
    private Slider sound;
    private Text musicVolume;
    private Text soundVolume;

	private void Awake() {
        config = GameObject.Find("ConfigCanvas").GetComponent<Canvas>();
        config.enabled = false;
        sound = GameObject.Find("SoundSlider").GetComponent<Slider>();
        music = GameObject.Find("MusicSlider").GetComponent<Slider>();
        musicVolume = GameObject.Find("musicVolumeText").GetComponent<Text>();
        soundVolume = GameObject.Find("soundVolumeText").GetComponent<Text>();

        music.value = PlayerPrefs.GetFloat("MusicVolume", 0.2f);
        sound.value = PlayerPrefs.GetFloat("SoundVolume", 0.9f);
        // N0 rounds to a whole number, so a saved 0.2 shows as "20%".
        musicVolume.text = (music.value*100).ToString("N0") + "%";
        soundVolume.text = (sound.value*100).ToString("N0") + "%";
	}

    public void MusicVolumeChange()
    {
        // With no SoundManager instance, moving the slider leaves the volume, the label and the
        // saved value unchanged.
        if (SoundManager.instance)
        {
            SoundManager.instance.musicSource.volume = music.value;
            musicVolume.text = (music.value * 100).ToString("N0") + "%";
            PlayerPrefs.SetFloat("MusicVolume", music.value);
        }
    }

    public void SoundVolumeChange()
    {
        if (SoundManager.instance)
        {
            SoundManager.instance.efxSource.volume = sound.value;
            soundVolume.text = (sound.value * 100).ToString("N0") + "%";
            PlayerPrefs.SetFloat("SoundVolume", sound.value);
        }
    }

    public void OpenConfig()
    {
        // Reuses the same isInShop flag that Shop sets when its panel opens.
        GameManager.instance.isInShop = true;
        config.enabled = true;
    }

    public void CloseConfig()
    {
        GameManager.instance.isInShop = false;
        config.enabled = false;
    }
}
