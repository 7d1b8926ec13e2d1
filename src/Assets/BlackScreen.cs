/*
 * Fades a full-screen Image while the static flash flag is set. Scenes start with a fade from
 * black to clear. Other scripts set flash before loading a level, so the next fade goes from clear
 * to black.
 */
using UnityEngine;
using UnityEngine.UI;


public class BlackScreen : MonoBehaviour {

    public static bool flash  = true;

    Image image;
    public float flashTime = 0.3f;
    /// <summary>
    /// timer starts at 1 with direction -1, so the first run fades out to clear. Reaching 0 flips
    /// direction to 1, so later flashes fade in to black and stop there.
    /// </summary>
    float timer = 1;

    [SerializeField]
    int direction = -1;

	// Use this for initialization
	void Start () {
        image = GetComponent<Image>();
        flash = true;
	}
	
	// Update is called once per frame
	void Update () {

        if (flash) {
            image.color = Color.Lerp(Color.clear,Color.black, timer);
            // The change per second is direction/flashTime, so with 0.3 a full fade takes 0.3 s.
            timer += Time.deltaTime * direction / flashTime;
            if (timer >= 1) {
                flash = false;
            }
            if (timer <= 0) {
                direction = 1;
                image.color = Color.clear;
                timer = 0;
                flash = false;
            }
        }

	}
}
