/*
 * Lets the mouse wheel adjust a control while the pointer hovers over it. OnHover sets the hover
 * flag. On each frame, ids 4–6 change a Knob value and ids 7, 9 and 10 change a UISlider value, by
 * 0.1 per frame in the direction the wheel moves. Other ids ignore the wheel.
 */
using UnityEngine;

public class ScrollManager : MonoBehaviour
{
    public int id;
    private bool status;//наблюдает за  наведением на ручку
    public bool volbool;
    // Use this for initialization
    void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if(status)
        {
            // The step is a fixed 0.1 per frame whatever the scroll amount, and no clamping is
            // done here.
            if (id == 4 || id == 5 || id == 6)
            {
                if (Input.GetAxis("Mouse ScrollWheel") > 0)
                {
                    GetComponent<Knob>().value = GetComponent<Knob>().value + 0.1f;
                }
                if (Input.GetAxis("Mouse ScrollWheel") < 0)
                {
                    GetComponent<Knob>().value = GetComponent<Knob>().value - 0.1f;

                }
            }

        }
        if (status&&id == 7)
        {
            if (Input.GetAxis("Mouse ScrollWheel") > 0)
            {
                GetComponent<UISlider>().value = GetComponent<UISlider>().value + 0.1f;
            }
            if (Input.GetAxis("Mouse ScrollWheel") < 0)
            {
                GetComponent<UISlider>().value = GetComponent<UISlider>().value - 0.1f;

            }
        }
        if (status)
        {
            if ((id == 9 || id == 10))
            {
                if (Input.GetAxis("Mouse ScrollWheel") > 0)
                {
                    GetComponent<UISlider>().value = GetComponent<UISlider>().value + 0.1f;
                }
                if (Input.GetAxis("Mouse ScrollWheel") < 0)
                {
                    GetComponent<UISlider>().value = GetComponent<UISlider>().value - 0.1f;

                }
            }
        }
    }
    void OnHover(bool isOver)
    {
        // NGUI sends OnHover with true when the pointer enters and false when it leaves.
        status = isOver;
    }
}
