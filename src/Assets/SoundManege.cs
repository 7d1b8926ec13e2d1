/*
 * Keeps the sound setting in PlayerPrefs under "Sound" (1 on, default; 0 off). Every frame it
 * shows the matching button and copies the choice into PlayerS.c, which switches the background
 * audio. The on and off handlers save immediately, so the choice survives a restart.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames;


public class SoundManege : MonoBehaviour {
    public int sound;

    public GameObject soundPlayer;
    public GameObject soundPlayer1;

    public GameObject soundOnB;
    public GameObject soundOffB;

    void Start() {
        sound = PlayerPrefs.GetInt("Sound", 1);
    }

    // Update is called once per frame
    void Update()
    {

        // Any value other than 1 counts as off.
        if (sound == 1)
        {
            soundOffB.gameObject.SetActive(false);
            soundOnB.gameObject.SetActive(true);

            PlayerS.Instance.c = true;           
        }
        else
        {
            PlayerS.Instance.c = false;

            soundOnB.gameObject.SetActive(false);
            soundOffB.gameObject.SetActive(true);
        }
    }
    public void soundOn() {

        sound = 1;
        PlayerPrefs.SetInt("Sound", sound);
    }
    public void soundOff() {
    
        sound = 0;
        PlayerPrefs.SetInt("Sound", sound);
    }
}
