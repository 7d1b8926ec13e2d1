/*
 * Fades this renderer's material colour from the previous entry of colors to the current one. The
 * timer is static and shared; PlayerS adds deltaTime/13 to it each frame, so each fade takes about
 * 13.65 seconds.
 */
using UnityEngine;

public class BgColorsTile : MonoBehaviour {

    public static float timer;  

    public Color[] colors;  
    public float duration;

	/// <summary>
	/// Static, so every tile using this script and every reloaded scene continue from the same
	/// colour index.
	/// </summary>
	static int colorIndex = 1;
    Material bgmat;

	// Use this for initialization
	void Start () {    
        bgmat = GetComponent<Renderer>().material;
        bgmat.color = colors[colorIndex];

	}
	// Update is called once per frame
    void LateUpdate()
    {

        if (timer >= 1.05f){
            print("dsf");
            timer = 0;
            colorIndex++;
            if (colorIndex >= colors.Length) {
                colorIndex = 0;
            }     
        }
        // When colorIndex is 0, the fade starts from the last colour. For example, with three
        // colours it runs colors[2] → colors[0]. Color.Lerp clamps t, so a timer between 1 and
        // 1.05 holds the current colour.
        bgmat.color = Color.Lerp(colors[colorIndex - 1 != -1 ? colorIndex - 1 : colors.Length-1], colors[colorIndex], timer);
    }
}
