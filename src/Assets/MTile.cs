/*
 * Builds the track ahead of the player from random tile prefabs. Each tile is spawned at the first
 * child of the previous tile and then has its x and y reset to 0. Start lays ten tiles. Update
 * keeps tileCount at ten plus the PlayerS score, so each point adds one tile. The range of prefabs
 * widens as the score grows. It also handles the restart, home, rate and leaderboard buttons.
 * Scene loads wait 0.3 s so the BlackScreen fade can run first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MTile : MonoBehaviour {

    public GameObject curentTile;
    public GameObject[] tile = new GameObject[9];
    int randomIndx;
    int lastIndex;
    static MTile instance;
    public int number = 3;
    public GameObject start;
    public GameObject gamePLay;
    int tileCount;

    /// <summary>
    /// Lazily found and cached. After a scene reload the cached object is destroyed and compares
    /// equal to null, so it is looked up again.
    /// </summary>
    public static MTile Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MTile>();
            }
            return instance;
        }
    }

    void Start()
    {

        // The loop uses the tileCount field, so Update continues counting from where Start stops.
        // A UnityException is retried twice, and a third failure escapes Start.
        for(tileCount = 0;tileCount < 10; tileCount++){
            try {
                spawnTile();
            }
            catch (UnityEngine.UnityException)
            {
                try{
                    spawnTile();
                }
                catch (UnityEngine.UnityException){
                    Debug.Log("expHandled");
                    spawnTile();
                }
            }
        }

    }

    public int timeCount;

    void Update() {
        // The target grows with the score. At a score of 5, tiles are spawned until tileCount
        // reaches 15.
        for(; tileCount < 10 + PlayerS.Instance.scoree; tileCount++){
            spawnTile();
        }
    }

    /// <summary>
    /// number is the exclusive upper bound of the prefab index. For example, a score of 100 gives
    /// 5, so indices 0–4. Above 300 it needs all nine entries of tile.
    /// </summary>
    public void spawnTile() {
        //spawn

        
        if (PlayerS.Instance.scoree > 300){
            number = 9;
        }else if (PlayerS.Instance.scoree > 150){
            number = 8;
        }else if (PlayerS.Instance.scoree > 90){
            number = 5;
        }else if (PlayerS.Instance.scoree > 70){
            number = 4;
        }else{
            number = 3;
        }

        // Integer Random.Range excludes the maximum, so this gives 0–14.
        int spawnCoin = Random.Range(0, 15);

        randomIndx = Random.Range(0, number);


        // A repeat of the last prefab is not spawned, and tileCount is decremented. The caller's
        // increment then cancels out and another attempt follows, so the same prefab never appears
        // twice in a row.
        if (randomIndx != lastIndex){
            curentTile = Instantiate(tile[randomIndx], curentTile.transform.GetChild(0).position, Quaternion.identity);
            // Only z from the previous tile's anchor is kept, so tiles line up along z.
            curentTile.transform.position = new Vector3(0, 0, curentTile.transform.position.z);
            lastIndex = randomIndx;
        }else{
            tileCount--;
        }


        // For prefabs 0–3, eleven of the fifteen spawnCoin values enable child 0 of child 1. A
        // value of 2 swaps to child 1. A value of 8 on prefab 2 shows child 3. The other values
        // leave the prefab as it is.
        if (randomIndx == 1 || randomIndx == 3 || randomIndx == 0 || randomIndx ==2 ){
            if (spawnCoin != 2 && spawnCoin != 8 && spawnCoin !=  10 && spawnCoin != 0)
            {
                curentTile.transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
            }else if(spawnCoin == 2){                           
                curentTile.transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(false);
                curentTile.transform.GetChild(1).transform.GetChild(1).gameObject.SetActive(true);
            }else if(randomIndx == 2 && spawnCoin == 8){
                curentTile.transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(false);
                curentTile.transform.GetChild(1).transform.GetChild(1).gameObject.SetActive(false);
                curentTile.transform.GetChild(1).transform.GetChild(3).gameObject.SetActive(true);
            }
        }else if (spawnCoin != 2 && spawnCoin != 8 && spawnCoin !=  10 && spawnCoin != 0){
            curentTile.transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
           }

    }

    public void restartLeve() {
        Debug.Log("done");
        AdsMg.CheckAds();
        BlackScreen.flash = true;
        Invoke("RealLoadLevel", 0.3f);
    }

    public void home()
    {   
        AdsMg.CheckAds();
        Debug.Log("done");
        BlackScreen.flash = true;
        Invoke("RealLoadHome", 0.3f);
    }

    public void RateButton()
    {
        Application.OpenURL("market://details?id=com.example.game");

    }
    public void ShowLeader() {

        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
            
    }


    /// <summary>
    /// These are called by name through Invoke, so renaming them breaks the restart and home
    /// buttons.
    /// </summary>
    void RealLoadHome()
    {
        Application.LoadLevel("Game 1");
    }
    void RealLoadLevel()
    {
        Application.LoadLevel("Game 2");
    }
}
