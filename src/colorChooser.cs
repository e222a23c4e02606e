/*
 * Gives each scene load one random color from colors, applied to the camera background, the font
 * material and the restart and next buttons. When the "AutoStart" setting is 1, it shows the
 * AutoStart object and sets AutoTime for two seconds.
 */
using UnityEngine;
using UnityEngine.UI;
public class colorChooser : MonoBehaviour {
	public Color[] colors;
	public GameObject AutoStart;
	public GameObject restart, Next;
	public Material fontMat;
    public static bool AutoTime=false;
	// Use this for initialization
	void Start () {
        AutoTime = false;
		int i=Random.Range(0,colors.Length);
		Camera.main.backgroundColor=colors[i];
		fontMat.color=colors[i];
		restart.GetComponent<Image> ().color = colors [i];
		Next.GetComponent<Image> ().color = colors [i];
        if(PlayerPrefs.GetInt("AutoStart")==1)
        {
            AutoTime=true;
            AutoStart.SetActive(true);
            // AutoOff undoes both changes, so AutoTime is true only during this two-second window.
            Invoke("AutoOff",2f);
        }
        
        
    }
	
	// Update is called once per frame
	void Update () {
		
	}
    public void AutoOff()
    {
        AutoStart.SetActive(false);
        AutoTime=false;
    }
}
