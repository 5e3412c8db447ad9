/*
 * Forwards a press to the PlayerRec component on the PlayerRec object. The call chosen depends on
 * which of the three assigned objects, RewU, RewD or Status, this script sits on.
 */
using UnityEngine;

public class Rewind : MonoBehaviour
{
    public GameObject RewU;
    public GameObject RewD;
    public GameObject Status;

    public GameObject PlayerRec;



    // Use this for initialization
    void Start ()
    {
	   
	}
	
	// Update is called once per frame
	void Update ()
    {
	   
	}
    void OnPress()
    {
        

        // The checks are independent, so an object assigned to several fields triggers every
        // matching call.
        if (gameObject==RewU)
        {
            PlayerRec.GetComponent<PlayerRec>().RewindUpWorke();
           
        }
        if (gameObject==RewD)
        {
            PlayerRec.GetComponent<PlayerRec>().RewindDownWorke();
           
        }
        if (gameObject==Status)
        {
            PlayerRec.GetComponent<PlayerRec>().LineTime();
        }
    }
}
