using UnityEngine;

public class PlayGmae : MonoBehaviour {

    public void playLeve() {
        Application.LoadLevel("Game 1");
    }
}
