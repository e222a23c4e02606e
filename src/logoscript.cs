using UnityEngine;

public class logoscript : MonoBehaviour {
	public GameObject Logoname;
	// Use this for initialization
	void Start () {
		// The logo animation starts after 1 second, and the "Start" scene loads 1 second after
		// that.
		Invoke ("animatename", 1f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void animatename()
	{
		Logoname.GetComponent<Animation> ().Play ();
		Invoke ("loadScene", 1f);
	}
	void loadScene()
	{
		Application .LoadLevel("Start");
	}
}
