/*
 * Pauses playback while a fullscreen label is shown, keeping the pause and play state in
 * PlayerPrefs keys. AllStop records whether playback should resume, clears "play" if audio was
 * playing, and shows the label. AllStart, which also runs on each FSFon click, restores "play" and
 * hides the label.
 */
using UnityEngine;

public class FSPauser : MonoBehaviour
{
    public GameObject playb;
    public GameObject FSLbl;
    public UIButton FSFon;
    int playBeforeStop;
    // Use this for initialization
    void Start()
    {
        // Clears any paused flag left over from an earlier session.
        PlayerPrefs.SetInt("FSPaused", 0);
        if (FSFon)
        {
            EventDelegate.Add(FSFon.onClick, delegate { AllStart(); });
        }
    }
    public void AllStart()
    {
        PlayerPrefs.SetInt("FSPaused", 0);
        // playBeforeStop is 1 only when "play" was 1 and audio was playing at the last AllStop.
        if (playBeforeStop == 1)
            PlayerPrefs.SetInt("play", 1);

        FSLbl.SetActive(false);
    }
    public void AllStop()
    {
        PlayerPrefs.SetInt("FSPaused", 1);

        if (playb.GetComponent<AudioSource>().isPlaying)
        {
            playBeforeStop = PlayerPrefs.GetInt("play");
            PlayerPrefs.SetInt("play", 0);
        }
        else
            playBeforeStop = 0;
        FSLbl.SetActive(true);
    }
}
