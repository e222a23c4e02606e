/*
 * Runs one level in which a projectile starts on a randomly picked clock, is fired along that
 * clock's rotating pin, and lands on another clock's "GotHit" trigger. Start picks the first clock
 * and sets its spin, shoot() launches once per landing, and OnTriggerEnter2D re-anchors the
 * projectile on the hit clock and re-arms shooting. Update counts down the star timer, reports
 * completion once every other clock has been landed on, and reports a loss when the projectile
 * leaves the screen bounds. Level progress, the star total and an ad counter are kept in
 * PlayerPrefs, with per-level keys built from the scene name.
 */
using UnityEngine;
using UnityEngine.UI;

public class test : MonoBehaviour
{

    private bool isShoot;
    private float speedFactor;
    public GameObject start;
    public GameObject WinPage;
    public GameObject particles;
    public GameObject all;
    public GameObject Restart;
    public GameObject Next;
    public GameObject failmassage;
    public GameObject LevelNum;
    public GameObject CompleteText;
    public GameObject StarTimeText;
    public GameObject Star;
    public GameObject CompletedWithoutStar;
    public GameObject CompletedWithoutStartext;
    public GameObject RetryForStar;
    public Sprite bg;
    public Sprite pin;
    /// <summary>
    /// Static, so it outlives a scene load; Start resets it to false, and it makes the loss branch
    /// in Update set up the fail screen only once.
    /// </summary>
    public static bool isLose = false;
    /// <summary>
    /// Number of clocks landed on in this attempt; each completion branch resets it to 0 so the
    /// branch does not run again on the next frame.
    /// </summary>
    private int collisionCount;
    private int clockIndex;

    /// <summary>
    /// Shared by restart and home presses through the "HomeFull" key; when it reaches 4 an
    /// interstitial is shown and the count goes back to 0.
    /// </summary>
    private int Homefull;

    GameObject[] clocks;
    /// <summary>
    /// Set true only by the with-star completion branch, which also stops the countdown.
    /// </summary>
    public static bool Iswin;
    public string[] failMassages;
    /// <summary>
    /// Seconds left to earn the star; Update lowers it by the frame time.
    /// </summary>
    public float starTime;
    private bool starTaken;
    private int numofstar;

    // Use this for initialization
    void Start()
    {

        Homefull = PlayerPrefs.GetInt("HomeFull");

        GameObject.Find("Sound").GetComponent<AudioSource>().volume = .7f;
        isLose = false;

        // A saved value of 1 under "<scene>startaken" means the star was already earned: the timer
        // is hidden, and only the third completion branch can run.
        if (PlayerPrefs.GetInt(Application.loadedLevelName + "startaken") == 1)
        {
            StarTimeText.SetActive(false);
            starTaken = true;
        }
        StarTimeText.GetComponent<Text>().text = "" + starTime;
        LevelNum.GetComponent<Text>().text = "" + Application.loadedLevelName;
        isShoot = true;
        Iswin = false;
        clocks = GameObject.FindGameObjectsWithTag("Clocks");
        // The integer overload excludes the upper bound, so any index from 0 to Length - 1 can be
        // picked; at least one object must be tagged "Clocks".
        clockIndex = Random.Range(0, clocks.Length);

        // The starting clock is marked as visited, and its child collider is disabled so the
        // projectile resting on it does not count as a landing.
        clocks[clockIndex].GetComponent<SpriteRenderer>().sprite = bg;
        clocks[clockIndex].GetComponentInChildren<RotateAround>().whitepin.GetComponent<SpriteRenderer>().enabled = true;
        clocks[clockIndex].GetComponentInChildren<BoxCollider2D>().enabled = false;
        transform.position = clocks[clockIndex].transform.position;
        start = clocks[clockIndex];
        // A randomdirection of 1 gives a speed factor of -200 and any other value gives 200; the
        // same value is copied into this object's speedFactor.
        if (clocks[clockIndex].GetComponentInChildren<RotateAround>().randomdirection == 1)
        {
            clocks[clockIndex].GetComponentInChildren<RotateAround>().speedFactor = -200f;
            speedFactor = -200f;
        }
        else
        {
            clocks[clockIndex].GetComponentInChildren<RotateAround>().speedFactor = 200f;
            speedFactor = 200f;
        }

    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetKey(KeyCode.Escape))
        {
            Application.LoadLevel("LevelSelection");
        }



        // The decrement runs only while starTime is at least 0, so the last value can fall below 0
        // by up to one frame's time. While colorChooser.AutoTime is set, the time is frozen but
        // the text still refreshes.
        if (starTime >= 0f && !Iswin)
        {
            if (!colorChooser.AutoTime)
            {
                starTime -= Time.deltaTime;

            }
            StarTimeText.GetComponent<Text>().text = "" + starTime;

        }

        // When time runs out and the star was not saved earlier, the star and its timer disappear.
        if (starTime <= 0 && !starTaken)
        {
            StarTimeText.SetActive(false);
            Star.SetActive(false);
        }
        // The starting clock is never landed on, so finishing takes clocks.Length - 1 landings;
        // for example, 5 clocks need 4. The three branches cover finishing in time, finishing
        // late, and replaying a level whose star was already earned.
        if (collisionCount == clocks.Length - 1 && starTime > 0 && !starTaken)
        {
            PlayerPrefs.SetInt(Application.loadedLevelName + "startaken", 1);
            PlayerPrefs.SetInt(Application.loadedLevelName + "passed", 1);
            PlayerPrefs.SetInt(Application.loadedLevelName + "star", 1);
            // The global star total rises once per level, because the "startaken" key keeps this
            // branch from running on later plays.
            numofstar = PlayerPrefs.GetInt("NumOfStar");
            numofstar++;
            PlayerPrefs.SetInt("NumOfStar", numofstar);

            iTween.ScaleTo(WinPage, Vector3.one, 1f);
            particles.GetComponent<ParticleSystem>().Play();
            collisionCount = 0;
            start.SetActive(false);
            CompleteText.GetComponent<Text>().text = ("Level" + " " + Application.loadedLevelName + " Completed With Star");
            gameObject.GetComponent<SpriteRenderer>().enabled = false;
            Next.SetActive(true);
            Iswin = true;
        }
        else if (collisionCount == clocks.Length - 1 && starTime <= 0 && !starTaken)
        {
            PlayerPrefs.SetInt(Application.loadedLevelName + "passed", 1);
            iTween.ScaleTo(CompletedWithoutStar, Vector3.one, 1f);
            CompletedWithoutStartext.GetComponent<Text>().text = ("Level" + " " + Application.loadedLevelName + " Completed Without Star");
            collisionCount = 0;
            start.SetActive(false);
            gameObject.GetComponent<SpriteRenderer>().enabled = false;
            Next.SetActive(true);

        }
        else if (collisionCount == clocks.Length - 1 && starTaken)
        {
            PlayerPrefs.SetInt(Application.loadedLevelName + "passed", 1);
            iTween.ScaleTo(CompletedWithoutStar, Vector3.one, 1f);
            CompletedWithoutStartext.GetComponent<Text>().text = ("Level" + " " + Application.loadedLevelName + " Completed");
            collisionCount = 0;
            start.SetActive(false);
            gameObject.GetComponent<SpriteRenderer>().enabled = false;
            Next.SetActive(true);
            RetryForStar.SetActive(false);
        }




        // The bounds come from the world point of the screen's top-right corner and its negation,
        // so they are symmetric about the world origin. For example, if that corner maps to (5,
        // 8), the projectile is lost once x leaves -5..5 or y leaves -8..8.
        if (transform.position.x > Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)).x || transform.position.x < -Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)).x || transform.position.y > Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)).y || transform.position.y < -Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)).y)
        {
            if (!isLose)
            {
                all.SetActive(false);
                gameObject.GetComponent<SpriteRenderer>().enabled = false;
                Restart.SetActive(true);
                isLose = true;
                failmassage.SetActive(true);
                // Shows one entry chosen at random, which needs at least one entry in
                // failMassages.
                failmassage.GetComponent<Text>().text = "" + failMassages[Random.Range(0, failMassages.Length)];
                StarTimeText.SetActive(false);
                Star.SetActive(false);
            }


        }


    }

    void OnTriggerEnter2D(Collider2D coll)
    {

        if (coll.gameObject.tag == "GotHit")
        {
            // A landing stops the projectile, snaps it to the trigger's position and rotation,
            // spins that clock, marks its parent clock as visited, makes that clock the new launch
            // point, and allows the next shot.
            collisionCount++;
            GetComponent<Rigidbody2D>().velocity = Vector3.zero;
            transform.position = coll.transform.position;
            transform.rotation = coll.transform.rotation;
            if (coll.GetComponentInChildren<RotateAround>().randomdirection == 1)
            {
                coll.gameObject.GetComponent<RotateAround>().speedFactor = -200f;
                speedFactor = -200f;
            }
            else
            {
                coll.gameObject.GetComponent<RotateAround>().speedFactor = 200f;
                speedFactor = 200f;
            }
            coll.transform.parent.gameObject.GetComponent<SpriteRenderer>().sprite = bg;
            coll.gameObject.GetComponent<SpriteRenderer>().enabled = false;
            coll.GetComponent<RotateAround>().whitepin.GetComponent<SpriteRenderer>().enabled = true;
            start = coll.transform.parent.gameObject;
            isShoot = true;
        }

    }

    public void shoot()
    {
        if (isShoot)
        {
            // The shot aims along the white pin's current rotation and pushes with a force of 600
            // along the local up axis. Clearing isShoot makes more taps do nothing while the
            // projectile is in flight.
            transform.rotation = start.GetComponentInChildren<RotateAround>().whitepin.transform.rotation;
            GetComponent<Rigidbody2D>().AddForce((transform.up * 600));
            // The shot sound plays only when the saved "Sound" value is 0.
            if (PlayerPrefs.GetInt("Sound") == 0)
            {
                GameObject.Find("Sound").GetComponent<AudioSource>().Play();
            }
            // The clock being left shrinks away over half a second.
            iTween.ScaleTo(start, Vector3.zero, 0.5f);
            isShoot = false;
        }

    }

    public void OnRestart()
    {



        // Each restart and home press adds to the same counter, so every fourth press in total
        // shows an interstitial through the object tagged "Google".
        Homefull++;
        PlayerPrefs.SetInt("HomeFull", Homefull);

        if (Homefull == 4)
        {

            GameObject.FindGameObjectWithTag("Google").GetComponent<Myadmob>().showInterstial();
            Homefull = 0;
            PlayerPrefs.SetInt("HomeFull", Homefull);

        }


        // Reloads the current scene by its index.
        Application.LoadLevel(Application.loadedLevel);
    }

    public void OnHome()
    {

        Debug.Log(Homefull);
        Debug.Log(PlayerPrefs.GetInt("HomeFull"));

        Homefull++;

        PlayerPrefs.SetInt("HomeFull", Homefull);

        if (Homefull == 4)
        {

            GameObject.FindGameObjectWithTag("Google").GetComponent<Myadmob>().showInterstial();
            Homefull = 0;
            PlayerPrefs.SetInt("HomeFull", Homefull);
        }
        Application.LoadLevel("Start");


    }

    public void OnNext()
    {
        // Scene names must parse as integers. Level 20 moves on to 21 only when the saved NumOfStar
        // is 15 or more; otherwise it returns to level selection.
        numofstar = PlayerPrefs.GetInt("NumOfStar");
        if (Application.loadedLevelName == "20" && numofstar >= 15)
        {
            Application.LoadLevel("" + (int.Parse(Application.loadedLevelName) + 1));
        }
        else if (int.Parse(Application.loadedLevelName) < 20 || int.Parse(Application.loadedLevelName) > 20)
        {
            Application.LoadLevel("" + (int.Parse(Application.loadedLevelName) + 1));
        }
        else
            Application.LoadLevel("LevelSelection");

    }



}
