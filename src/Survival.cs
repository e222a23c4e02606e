/*
 * Runs one round of a clock-hopping game: at start it activates ten random objects tagged "Clocks"
 * at random scales and places this object on one of them, which spins at ±250. shoot() launches
 * this object along the current clock's white pin, shrinks the clock it left and tags it "Clocks"
 * again so it can be reused. Each trigger with a "GotHit" object adds a point, snaps this object
 * onto that clock and activates one more unused clock. Update ends the round when this object
 * leaves the screen, and the restart and home buttons share a persisted counter that shows an
 * interstitial on every fourth press.
 */
using UnityEngine;
using UnityEngine.UI;

public class Survival : MonoBehaviour {
    bool isShoot;
    public static  bool isLose = false;
    float speedFactor;
    public GameObject start;
    public GameObject WinPage;
    public GameObject particles;
    public GameObject all;
    public GameObject Restart;
    public GameObject failmassage;
    public GameObject ScoreNum;
    public GameObject Crown, Highscore;
    public Sprite bg;
    public Sprite Bgwhite;
    
    int collisionCount;
    int clockIndex;
int bestScore;
    int Homefull;
    GameObject[] clocks;
    GameObject[] chosenClocks;
    public static bool Iswin;
    public string[] failMassages;
    public float starTime;
    bool starTaken;
    public float[] Scale;
    // Use this for initialization
    void Start () {
	    Homefull = PlayerPrefs.GetInt("HomeFull");
        isLose = false;
        // The score for the current round is collisionCount.
        bestScore = PlayerPrefs.GetInt("HighScore");
        // A stored best of zero is treated as no high score yet, so the crown and label stay
        // hidden.
        if(bestScore==0)
        {
            Crown.SetActive(false);
            Highscore.SetActive(false);
        }
        else
            Highscore.GetComponent<Text>().text=string.Empty+bestScore;
        // Allows the first shot from the starting clock.
        isShoot = true;
		chosenClocks = new GameObject[10];
		int a=0;
		clocks = GameObject.FindGameObjectsWithTag("Clocks");
		clockIndex = Random.Range (0, clocks.Length);
		// Only clocks still tagged "Clocks" are taken, and each is retagged "Checked", so the ten
		// picks are distinct; the loop only finishes if at least ten such objects exist.
		while(a<=9)
		{
			clockIndex = Random.Range (0, clocks.Length);
			if(clocks[clockIndex].tag=="Clocks")
			{
				clocks[clockIndex].SetActive(true);


				clocks[clockIndex].tag = "Checked";
				clocks[clockIndex].transform.localScale=Vector3.one*Scale[Random.Range(0, Scale.Length)];
				chosenClocks[a] = clocks[clockIndex];
				a++;
			}
		}
		clockIndex = Random.Range (0, chosenClocks.Length);
		// The start clock gets the bg sprite, shows its white pin and has its child collider
		// turned off, so this object standing on it does not trigger a hit.
		chosenClocks [clockIndex].GetComponent<SpriteRenderer> ().sprite=bg;
        chosenClocks [clockIndex].GetComponentInChildren<RotateAround>().whitepin.GetComponent<SpriteRenderer>().enabled = true;
        chosenClocks [clockIndex].GetComponentInChildren<BoxCollider2D>().enabled = false;
		transform.position = chosenClocks [clockIndex].transform.position;
		start = chosenClocks [clockIndex];

            // A randomdirection of 1 makes the start clock spin at -250, and any other value at
            // 250.
            if(chosenClocks [clockIndex].GetComponentInChildren<RotateAround>().randomdirection==1) { chosenClocks [clockIndex].GetComponentInChildren<RotateAround>().speedFactor = -250; speedFactor=-250; }
else { chosenClocks [clockIndex].GetComponentInChildren<RotateAround>().speedFactor = 250; speedFactor=250; }
        }
	void Update () {
            if(Input.GetKey(KeyCode.Escape)){
      Application.LoadLevel("LevelSelection");   
    }
        
        // The bounds are the top-right corner in world units and its negation, so leaving on any
        // side ends the round.
        if (transform.position.x > Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)).x || transform.position.x < -Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)).x || transform.position.y > Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)).y || transform.position.y < -Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)).y)
        {
            // isLose makes the losing screen and the high-score save run only once, even though
            // Update keeps seeing the object out of bounds.
            if (isLose == false)
            {
                all.SetActive(false);
                GetComponent<SpriteRenderer>().enabled=false;
                Restart.SetActive(true);
                isLose = true;
                failmassage.SetActive(true);
                failmassage.GetComponent<Text>().text=string.Empty+failMassages[Random.Range(0,failMassages.Length)];
                if(collisionCount>bestScore)
                PlayerPrefs.SetInt("HighScore",collisionCount);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "GotHit")
        {
            collisionCount++;
            ScoreNum.GetComponent<Text>().text=string.Empty+collisionCount;
        // bestScore is read only in Start, so once the round beats it the label follows the live
        // score.
        if(bestScore<collisionCount)
        {
                Highscore.GetComponent<Text>().text=string.Empty+collisionCount;
        }
            // Stops the flight so this object stays on the clock it hit and takes on that clock's
            // position and rotation.
            GetComponent<Rigidbody2D>().velocity = Vector3.zero;
            transform.position = coll.transform.position;
            transform.rotation = coll.transform.rotation;
            if(coll.GetComponentInChildren<RotateAround>().randomdirection==1) { coll.gameObject.GetComponent<RotateAround>().speedFactor = -250; speedFactor=-250; }
else { coll.gameObject.GetComponent<RotateAround>().speedFactor = 250; speedFactor=250; }
            // The hit object's parent is the clock itself, which becomes the new start for the
            // next shot.
            coll.transform.parent.gameObject.GetComponent<SpriteRenderer>().sprite=bg;
            coll.gameObject.GetComponent<SpriteRenderer>().enabled=false;
            coll.GetComponent<RotateAround>().whitepin.GetComponent<SpriteRenderer>().enabled=true;
            start = coll.transform.parent.gameObject;
            isShoot = true;
			int a=0;
			// Keeps drawing until one object still tagged "Clocks" is found and grows it in over
			// 0.5 seconds. It is stored in slot 0 and its collider is turned on.
			while(a!=1)
			{
			 clockIndex = Random.Range(0, clocks.Length);
			if(clocks[clockIndex].tag=="Clocks")
			{
				clocks[clockIndex].SetActive(true);
				clocks[clockIndex].tag = "Checked";
				iTween.ScaleTo(clocks[clockIndex],Vector3.one*Scale[Random.Range(0, Scale.Length)],0.5f);

				chosenClocks[a] = clocks[clockIndex];
					clocks[clockIndex].GetComponentInChildren<BoxCollider2D>().enabled = true;
				a++;
				
			}
				}
        }
    }

    public void shoot()
    {
        // isShoot limits the player to one launch per landing; a "GotHit" trigger sets it back to
        // true.
        if(isShoot==true)
        {
		// Copying the white pin's rotation first makes transform.up point where the pin points, so
		// the 600 force follows it.
		transform.rotation=start.GetComponentInChildren<RotateAround>().whitepin.transform.rotation;
            GetComponent<Rigidbody2D>().AddForce(transform.up * 600);
            // Sound plays only when the stored "Sound" setting is 0.
            if(PlayerPrefs.GetInt("Sound")==0)
            GameObject.Find("Sound").GetComponent<AudioSource>().Play();
            iTween.ScaleTo(start,Vector3.zero,0.5f);
			start.GetComponent<SpriteRenderer> ().sprite=Bgwhite;
            start.GetComponentInChildren<RotateAround>().whitepin.GetComponent<SpriteRenderer>().enabled=false;
            start.GetComponentInChildren<RotateAround>().GetComponentInParent<SpriteRenderer>().enabled=true;
            isShoot=false;
                // Tagging the clock it left "Clocks" lets a later hit choose it again.
                start.tag="Clocks";
            
        }
    }

    public void OnRestart()
    {
        // For example, a stored count of 3 becomes 4 here, so the interstitial is shown and the
        // count is saved as 0 before the scene reloads.
        Homefull++;
         PlayerPrefs.SetInt("HomeFull", Homefull);
    if(Homefull == 4)
        {
        GameObject.FindGameObjectWithTag("Google").GetComponent<Myadmob>().showInterstial();
       Homefull=0; PlayerPrefs.SetInt("HomeFull",Homefull);
        }
        Application.LoadLevel(Application.loadedLevel);
    }
    public void OnHome()
    {
        Homefull ++;

         PlayerPrefs.SetInt("HomeFull", Homefull);
if(Homefull ==4)
{
        GameObject.FindGameObjectWithTag("Google").GetComponent<Myadmob>().showInterstial();
        Homefull=0; PlayerPrefs.SetInt("HomeFull",Homefull);
        }
        Application.LoadLevel("Start");
    }
}
