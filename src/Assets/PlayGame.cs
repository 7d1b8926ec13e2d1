/*
 * Button handler that loads the scene named "Game 1".
 */
using UnityEngine;

public class PlayGame : MonoBehaviour {

    public void playLeve() {
        Application.LoadLevel("Game 1");
    }
}
