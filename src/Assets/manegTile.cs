/*
 * A spawner like MTile's. Each new tile is placed at one of two anchor children of the previous
 * tile's first child. It picks prefab 0 or 1 and tints the mesh with a colour chosen from
 * groupColor by score. Start lays ten tiles, and Update tops up to ten plus the score.
 */
using UnityEngine;
using UnityEngine.UI;

public class manegTile : MonoBehaviour {

    public GameObject curentTile;
    public GameObject[] tile;
    public Color32[] groupColor = new Color32[6];
    int randomIndx;
    /// <summary>
    /// Starts at 10 because Start counts with its own variable.
    /// </summary>
    int tileCount = 10;
    static manegTile instance;
 
    public static manegTile Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<manegTile>();
            }
            return instance;
        }
    }

    void Start()
    {

        for(int i = 0;i < 10; i++){
            spawnTile();

        }

    }

    void Update() {

        int i = 0;

        if(Time.deltaTime / 1150 < i){

            i += 2;

            Debug.Log(Time.deltaTime);
        }

        for(; tileCount < 10 + PlayerS.Instance.scoree; tileCount++){
            spawnTile();
        }

    }

    public void spawnTile() {
        //spawn

        int spawnCoin = Random.Range(0, 10);

        // One in ten chance. It acts on the previous tile, before the new one replaces curentTile.
        if (spawnCoin == 0){
            curentTile.transform.GetChild(1).gameObject.SetActive(true);
        }

        randomIndx = Random.Range(0, 2);
        
        // The same index picks both the prefab and the anchor child it is placed on.
        curentTile = Instantiate(tile[randomIndx], curentTile.transform.GetChild(0).transform.GetChild(randomIndx).position, Quaternion.identity);

        meshColor(curentTile.transform.GetChild(0).GetComponent<MeshFilter>().mesh);
        

    }

    public void restartLeve() {
        Application.LoadLevel(Application.loadedLevel);
    }


    /// <summary>
    /// Blends in bands of t: b→c below 0.25, c→d to 0.4, d→e to 0.6, then e→f. Color32.Lerp clamps,
    /// so t below 1e-12 gives a, and t ≥ 0.8 gives f.
    /// </summary>
    Color32 Lerp5(Color32 a, Color32 b, Color32 c,Color32 d, Color32 e,Color32 f, float t) {
        if(t < 1e-12f){
            return Color32.Lerp(a, b, (t - 0.1f) / 0.1f);
        }else if(t < 0.25f) {
            return Color32.Lerp(b, c, t / 0.25f);
        } else if (t < 0.4f){
            return Color32.Lerp(c, d, (t - 0.25f) / 0.15f);
        }else if( t < 0.6f){
            return Color32.Lerp(d, e, (t - 0.4f) / 0.2f);
        }else{
            return Color32.Lerp(e, f, (t - 0.6f) / 0.2f);
        }
    }

    void meshColor(Mesh mesh){

        var  vertices = mesh.vertices;
        var colors = new Color32[vertices.Length];

        // For example, a score of 0 gives tan 0 = 0, which is colour a. A score of 1 gives about
        // 0.203, which is 81% from b to c.
        var f = Mathf.Tan(PlayerS.Instance.scoree * 0.2f);

        // Every vertex gets the same colour, so each tile is tinted uniformly.
        for(var i=0;i < vertices.Length; i++){
        colors[i] = Lerp5(groupColor[0], groupColor[1], groupColor[2], groupColor[3], groupColor[4],groupColor[5], f);
        }

        mesh.colors32 = colors;
    }
}
