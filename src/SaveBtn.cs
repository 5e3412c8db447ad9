using UnityEngine;

public class SaveBtn : MonoBehaviour {
    public GameObject PlayB;
    public GameObject Controller;
    /***
     *  SaveBtn - 
     *  пример использования - SaveBtn Work480
     *  так как событие происходит на объекте SaveBtn, 
     *  его не нужно записывать в качестве переменной
     * 
     * */
    UILabel SavePath;
    UILabel SaveTxt;
    public GameObject SaveTxtPanel;
    public GameObject lWave;
    public GameObject rWave;

    public AudioSource playrc;
    public GameObject RecB;

    private string txt;
    private bool savebool;

    
	// Use this for initialization
	void Start () {
        // When the fade finishes, the panel deactivates itself, so Close only has to start the
        // tween.
        EventDelegate.Add(SaveTxtPanel.GetComponent<TweenAlpha>().onFinished, delegate
        {
            SaveOff();
        });

        // Depends on the child layout: the first child's first child is the message label and its
        // second child is the progress label.
        SaveTxt = SaveTxtPanel.transform.GetChild(0).GetChild(0).GetComponent<UILabel>();
        SavePath = SaveTxtPanel.transform.GetChild(0).GetChild(1).GetComponent<UILabel>();
    }
    /// <summary>
    /// Disabling the collider ignores further clicks until stoppressed turns it back on. The fade
    /// is reset and the panel forced fully opaque before it is shown again.
    /// </summary>
    public void OnClickActive()
    {
        Debug.Log("save");
        GetComponent<BoxCollider>().enabled = false;
        // With no arguments, this cancels every pending Invoke on this script, including Close.
        CancelInvoke();
        SaveTxtPanel.GetComponent<TweenAlpha>().ResetToBeginning();
        SaveTxtPanel.GetComponent<UIPanel>().alpha = 1;
        SaveTxtPanel.SetActive(true);
        SavePath.text = "Progress: 0%";
        Go();
        CancelInvoke("stoppressed");
        Invoke("stoppressed", 0.8f);
    }
    void stoppressed()
    {
        GetComponent<BoxCollider>().enabled = true;
    }
    void Go()
    {

        CancelInvoke("Close");
    }

    void SaveSound()
    {
            
    }

    public void Close()
    {
        SaveTxtPanel.GetComponent<TweenAlpha>().PlayForward();
    }
    public void SaveOff()
    {
        SaveTxtPanel.SetActive(false);
    }
    void OnClick()
    {
        // Saves only while the "SaveBtn" pref is 0. A missing key also counts, since GetInt then
        // returns 0.
        if (PlayerPrefs.GetInt("SaveBtn")==0)
        {
            
           Camera.main.GetComponent<SaveWav>().Save(playrc.clip);
            OnClickActive();
        }
    }
}
