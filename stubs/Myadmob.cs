// Stand-in for the ad component Myadmob: the ad service is not rebuilt here, so it shows no ad and
// prints a line where an interstitial would show.
using UnityEngine;

public class Myadmob : MonoBehaviour
{
    public void showInterstial()
    {
        Debug.Log("ad: interstitial shown");
    }
}
