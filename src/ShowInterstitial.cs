/*
 * On press down, asks the MainShowInterstitial component on the "UI Root" object to check for and
 * show an interstitial.
 */
using UnityEngine;

public class ShowInterstitial : MonoBehaviour
{

    void OnPress(bool _press)
    {
        if(_press)
        {
            GameObject.Find("UI Root").GetComponent<MainShowInterstitial>().CheckAndShowInterstitial();
        } 
    }


}
