/*
 * Drives the player. The object moves along local z at speed. speed drops to minSpeed while the
 * pointer is held and returns to maxSpeed on release. Trigger tags add score and coins and start
 * timed power-ups as coroutines. These coroutines block one another through the setSpeed,
 * setSpeedFire and canTap flags. Falling below y 2.25 ends the run, and the score is reported and
 * saved. Other scripts use the Instance singleton: the tile spawners read scoree, and SoundManege
 * writes c. This script also advances BgColorsTile.timer.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using GooglePlayGames;
using UnityEngine.SocialPlatforms.GameCenter;

public class PlayerS : MonoBehaviour
{

    /// <summary>
    /// Spawned at the player's position. Indexes: 0 coin, 1 speed (pickup or purchase), 2 coin
    /// double, 3 score double, 4 flash, 5 fire speed.
    /// </summary>
    public GameObject[] ps = new GameObject[6];

    Vector3 dir;
    public int scoree;
    public Text outScore;
    public Text textScore;
    public Text textBestScore;
    public Text textBestScore1;
    public Text textBest;
    public GameObject gamePlay;

    //Change size cube
    public float minSpeed = 0.3f;
    public float maxSpeed = 3;
    int var = 5;

    //coiners
    public int coinScore;
    public Text textCoinScore;

    //sington
    static PlayerS instance;

    public static PlayerS Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PlayerS>();
            }
            return instance;
        }
    }

    //move knob
    public float speed;
    /// <summary>
    /// Together with canTap, gates pointer input; setMove sets it back to true.
    /// </summary>
    public bool a = true;
    Vector3 posetion;

    //Apdeyts
    bool DublCoin;
    bool DublScore;
    public Text soreX2;
    public Text coinX3;

    //sound for lose player
    public AudioSource audioLose;
    public AudioClip audioToutch;
    bool canTap = true;
    /// <summary>
    /// Rewritten every frame by SoundManege; false turns off all background audio objects.
    /// </summary>
    public bool c =true;
    public GameObject audioBack1;
    public GameObject audioBack2;
    public GameObject audioBack3;
    /// <summary>
    /// Start picks 0–4 when sound is on. 0 uses audioBack1, 1 uses audioBack2, and 2–4 use
    /// audioBack3.
    /// </summary>
    public int randomAudio = 6;
    //sound for flash button

    bool flashSound;
    public Button flashBtn;

    public GameObject soundPlayer;

    /// <summary>
    /// The score must exceed this for the flash button to be offered; Update raises it after each
    /// offer.
    /// </summary>
    int flashScore = 150;

    //Speed
    public GameObject speedBut;
    bool setSpeed = true;
    bool setSpeedFire = true;

    /// <summary>
    /// Price of the speed purchase: 4 coins per full 20 of best score. For example, a best of 130
    /// gives 6 × 4 = 24.
    /// </summary>
    int countOfPay;

    public bool fireBoom;
    public Text speedCoin;
    public Text flashCoin;

    void Start() {

        Debug.Log(c);

        if (c) {

          randomAudio = Random.Range(0, 5);
        }
        

        // isPlayActive is static, so Play Games activation and sign-in run once per app run, not
        // once per scene load.
        if (!isPlayActive)
        {
            isPlayActive = true;

            PlayGamesPlatform.Activate();

            // autenticate user:
            if (!Social.localUser.authenticated)
            {
                Social.localUser.Authenticate((bool success) => { });
            }
        }

        bestScore = PlayerPrefs.GetInt("Best Score",0);
        coinScore = PlayerPrefs.GetInt("Coin Score", 0);

        textCoinScore.text = coinScore.ToString();

        textBestScore1.text = bestScore.ToString();

      
        //start pos
        dir = Vector3.zero;

        audioLose = GetComponent<AudioSource>();

        countOfPay = Mathf.Abs((bestScore / 20) * 4);

        // The speed purchase is hidden unless coins cover the price and the best score is at least
        // 130. Update also hides it once the score passes 3, so it can only be bought at the start
        // of a run.
        if(coinScore < countOfPay || bestScore < 130) {

            speedBut.gameObject.SetActive(false);
        }
       
    }

    void Update() {

        if (c) {
            if(randomAudio == 0) {
                audioBack1.gameObject.SetActive(true);
            } else if (randomAudio == 1){
                audioBack2.gameObject.SetActive(true);
            } else if (randomAudio == 2 || randomAudio == 3 || randomAudio == 4){
                audioBack3.gameObject.SetActive(true);
            }
        } else {
            audioBack1.gameObject.SetActive(false);
            audioBack2.gameObject.SetActive(false);
            audioBack3.gameObject.SetActive(false);
        }
        

        // Adds 1 per 13 seconds to the shared fade timer, which BgColorsTile resets at 1.05.
        BgColorsTile.timer += Time.deltaTime / 13;

        if(scoree > 3) { 
            speedBut.gameObject.SetActive(false);
        }

        // At a score of 151 with more than 7 coins, the button shows and flashScore rises to 167,
        // which ends the offer. From 200 on the threshold no longer rises, so the offer repeats
        // every frame.
        if (scoree > flashScore && coinScore > 7){
            if (flashSound) {
                transform.GetChild(3).gameObject.SetActive(false);
                flashSound = false;
            }
                flashBtn.gameObject.SetActive(true);
                transform.GetChild(2).gameObject.SetActive(true);

            if (scoree < 180) {
                flashScore += 17;
            } else if (scoree < 200) {
                flashScore += 20;
            }
        }
 

        lost();

        // Pressing switches to minSpeed and releasing switches to maxSpeed. Between the two
        // events, speed keeps its value, and boosts overwrite it directly.
        if (canTap && a) {
            //Mobile input
            if (Input.GetMouseButtonDown(0)) // 0 is first finger 1 is second finger etc.
            {
                speed = minSpeed;

                Debug.Log(speed);

                GetComponent<AudioSource>().PlayOneShot(audioToutch);
            }
            else if (Input.GetMouseButtonUp(0)) // 0 is first finger 1 is secant finger etc.
            {
                speed = maxSpeed;

                Debug.Log(speed);
            }
        }

        //speed
        transform.Translate(Vector3.forward * speed * Time.deltaTime);

    }

    public void setMove() {
        a = true;
    
    }

    //OnCollider

    void OnTriggerEnter(Collider other)
    {
        //Score++
        if (other.tag == "Test"){
            if (DublScore){
                scoree += 2;
                textScore.text = scoree.ToString();
                minSpeed += 0.001f;
                maxSpeed += 0.007f;
            }else{
                scoree++;
                textScore.text = scoree.ToString();
                minSpeed += 0.001f;
                maxSpeed += 0.007f;
            }
        }


        //position for safetiles
        if (other.tag == "SafeMid") {
            // Snaps the height to 2.778, above the 2.25 loss line checked in lost.
            transform.position = new Vector3(transform.position.x,2.778f, transform.position.z);   
        }


        //coiners
        if (other.tag == "Coin"){
            // The coin is deactivated, not destroyed. The new total is saved at once, so coins
            // survive a loss or a quit.
            other.gameObject.SetActive(false);
            Instantiate(ps[0], transform.position, Quaternion.identity);
            if (DublCoin){
                coinScore += 3;
                PlayerPrefs.SetInt("Coin Score", coinScore);
                textCoinScore.text = coinScore.ToString();
            }else{
                coinScore++;
                PlayerPrefs.SetInt("Coin Score", coinScore);
                textCoinScore.text = coinScore.ToString();
            }
        }


        // Ignored while either flag is false, that is, while a speed or fire boost or a purchased
        // boost is running.
        if (other.tag == "Speed" && setSpeedFire && setSpeed) {
            other.gameObject.SetActive(false);
            Instantiate(ps[1], transform.position, Quaternion.identity);

            StartCoroutine(riseSpeed());
        }

        if (other.tag == "FireSpeed" && setSpeedFire && setSpeed) {
            other.gameObject.SetActive(false);
            Instantiate(ps[5], transform.position, Quaternion.identity);

            StartCoroutine(riseSpeedFire());
        }

        //updates

        if (other.tag == "CoinDouble"){
            other.gameObject.SetActive(false);
            Instantiate(ps[2],transform.position, Quaternion.identity);
            StartCoroutine(doublNowC());
        }

        if (other.tag == "ScoreDouble"){
            other.gameObject.SetActive(false);
            Instantiate(ps[3],transform.position, Quaternion.identity);
            StartCoroutine(doublNowS());
        }
    }

    //lose
    [SerializeField]
    bool isDied;

    static bool isPlayActive;

    static System.Action<bool> kc;
    static System.Action<bool> kd;

    public static int bestScore = 0;

    /// <summary>
    /// Runs every frame, and isDied limits it to one pass. Detaching child 0 twice removes the
    /// first two children, because the second child moves to index 0 after the first detach.
    /// Children 6–11, used by the fire boost, are switched off.
    /// </summary>
    void lost()
    {
        if (transform.position.y < 2.25 && !isDied)
        {

            flashBtn.gameObject.SetActive(false);

            speedBut.gameObject.SetActive(false);

            GetComponent<Rigidbody>().isKinematic = false;

            transform.GetChild(6).gameObject.SetActive(false);
            transform.GetChild(7).gameObject.SetActive(false);
            transform.GetChild(8).gameObject.SetActive(false);
            transform.GetChild(9).gameObject.SetActive(false);
            transform.GetChild(10).gameObject.SetActive(false);
            transform.GetChild(11).gameObject.SetActive(false);

            transform.GetChild(0).transform.parent = null;
            transform.GetChild(0).transform.parent = null;
            GetComponent<SphereCollider>().isTrigger = true;

            audioLose.Play();

            gamePlay.gameObject.SetActive(false);
            soundPlayer.gameObject.SetActive(false);

            // The result callback is ignored.
            Social.ReportScore(scoree, "YOUR_LEADERBOARD_ID", (bool success) => { });

            // bestScore is static and also saved, so the home screen and the next Start read the
            // new value.
            if (scoree > bestScore) {
                textBest.text = "BEST SCORE!";
                bestScore = scoree;

                PlayerPrefs.SetInt("Best Score",bestScore);
            }

            outScore.text = scoree.ToString();
            textBestScore.text = bestScore.ToString();
            
            isDied = true;
        }
    }

    /// <summary>
    /// Purchase button handler. It charges countOfPay without a balance check and relies on Start
    /// having hidden the button when coins are short. Both pickup flags stay false until
    /// startRiseSpeed ends.
    /// </summary>
    public void startRiseSpeedB() {

        setSpeed = false;
        setSpeedFire = false;

        coinScore -= countOfPay;
        PlayerPrefs.SetInt("Coin Score", coinScore);

        StartCoroutine(paySpeed());

        textCoinScore.text = coinScore.ToString();

        Instantiate(ps[1], transform.position, Quaternion.identity);

        StartCoroutine(startRiseSpeed());

    }

    /// <summary>
    /// For 3.5 s the player moves at maxSpeed+3 with a kinematic body, so it cannot fall. Input
    /// returns 0.5 s later and physics 0.8 s after that. Child 5 turns off 1.3 s later, 6.1 s in
    /// total.
    /// </summary>
    IEnumerator riseSpeed() {
        canTap = false;
        setSpeedFire = false;

        speed = maxSpeed + 3;
        GetComponent<Rigidbody>().isKinematic = true;
        transform.GetChild(4).gameObject.SetActive(true);
        yield return new WaitForSeconds(3.5f);
        transform.GetChild(4).gameObject.SetActive(false);
        transform.GetChild(5).gameObject.SetActive(true);
        speed = maxSpeed;
        setSpeedFire = true;
        yield return new WaitForSeconds(0.5f);
        canTap=true;
        yield return new WaitForSeconds(0.8f);
        GetComponent<Rigidbody>().isKinematic = false;
        yield return new WaitForSeconds(1.3f);
        transform.GetChild(5).gameObject.SetActive(false);

        canTap = true;
    }

    /// <summary>
    /// setSpeed stays false for 8.3 s (3.5+0.5+1+3.3), blocking speed pickups. Child 11 turns off
    /// 17 s after the start.
    /// </summary>
    IEnumerator riseSpeedFire() {
        canTap = false;
        setSpeed = false;

        speed = maxSpeed + 3;
        GetComponent<Rigidbody>().isKinematic = true;
        transform.GetChild(6).gameObject.SetActive(false);
        transform.GetChild(7).gameObject.SetActive(true);
        transform.GetChild(8).gameObject.SetActive(true);

        fireBoom = true;

        yield return new WaitForSeconds(3.5f);
        transform.GetChild(9).gameObject.SetActive(true);
        speed = maxSpeed;
        yield return new WaitForSeconds(0.5f);
        canTap = true;
        yield return new WaitForSeconds(1);
        transform.GetChild(6).gameObject.SetActive(true);
        transform.GetChild(7).gameObject.SetActive(false);
        transform.GetChild(10).gameObject.SetActive(true);
        GetComponent<Rigidbody>().isKinematic = false;
        yield return new WaitForSeconds(3.3f);
        transform.GetChild(9).gameObject.SetActive(false);
        transform.GetChild(10).gameObject.SetActive(false);
        transform.GetChild(7).gameObject.SetActive(false);
        fireBoom = false;
        setSpeed = true;
        yield return new WaitForSeconds(3.7f);
        transform.GetChild(8).gameObject.SetActive(false);
        transform.GetChild(11).gameObject.SetActive(true);
        yield return new WaitForSeconds(5);
        transform.GetChild(11).gameObject.SetActive(false);
    }

    /// <summary>
    /// bestScore/45 is integer division, so the boost lasts whole seconds. For example, a best of
    /// 130 gives 2 s at maxSpeed+7.
    /// </summary>
    IEnumerator startRiseSpeed() {
        canTap = false;

        speed = maxSpeed + 7;
        GetComponent<Rigidbody>().isKinematic = true;
        transform.GetChild(4).gameObject.SetActive(true);
        yield return new WaitForSeconds(bestScore/45);
        transform.GetChild(4).gameObject.SetActive(false);
        transform.GetChild(5).gameObject.SetActive(true);
        speed = maxSpeed;
        canTap = true;
        setSpeedFire = false;
        setSpeed = false;
        yield return new WaitForSeconds(0.8f);
        setSpeedFire = true;
        setSpeed = true;
        transform.GetChild(5).gameObject.SetActive(false);
        GetComponent<Rigidbody>().isKinematic = false;   
    }

    /// <summary>
    /// Shows the cost text for 1.3 s.
    /// </summary>
    IEnumerator paySpeed() {

        speedCoin.text = "-" + countOfPay.ToString();
        speedCoin.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.3f);
        speedCoin.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the coin gain to 3 per pickup for 10 s.
    /// </summary>
    IEnumerator doublNowC()
    {
        DublCoin = true;
        coinX3.gameObject.SetActive(true);
        yield return new WaitForSeconds(10);
        DublCoin = false;
        coinX3.gameObject.SetActive(false);
    }

    IEnumerator doublNowS()
    {
        DublScore = true;
        soreX2.gameObject.SetActive(true);
        yield return new WaitForSeconds(10);
        DublScore = false;
        soreX2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Flash button handler. The offer needs more than 7 coins, and this takes 7. It jumps the
    /// player 6 units along world z and swaps child 2 for child 3 until the next offer.
    /// </summary>
    public void flash() {
        coinScore -= 7;
        PlayerPrefs.SetInt("Coin Score", coinScore);

        StartCoroutine(payFlash());
        textCoinScore.text = coinScore.ToString();

        transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.z + 6f);
        Instantiate(ps[4], transform.position, Quaternion.identity);
        flashBtn.gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(false);
        transform.GetChild(3).gameObject.SetActive(true);
        flashSound = true;
    }

    IEnumerator payFlash()
    {
        flashCoin.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.3f);
        flashCoin.gameObject.SetActive(false);
    }
}
