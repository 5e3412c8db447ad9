using UnityEngine;

public class KeyboardManager : MonoBehaviour {

    public bool Enabled;

    public delegate void KeyboardAction();
    public static event KeyboardAction SettingsPressed;
    public static event KeyboardAction ZoomOutPressed;
    public static event KeyboardAction ZoomInPressed;
    public static event KeyboardAction PastePressed;
    public static event KeyboardAction OpenPressed;
    public static event KeyboardAction SavePressed;
    public static event KeyboardAction CopyPressed;
    public static event KeyboardAction CutPressed;
    public static event KeyboardAction SpacePressed;
    public static event KeyboardAction ExitPressed;

    void Update ()
    {
        #if UNITY_STANDALONE_WIN
        if ((Enabled && !InputField.Enabled) || InputField.x >= InputField.max_of_press)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
				if(SpacePressed != null) SpacePressed();
            }
            if (Input.GetKeyDown(KeyCode.S) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
            {
				if(SavePressed != null) SavePressed();
            }
            if (Input.GetKeyDown(KeyCode.C) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
            {
				if(CopyPressed != null) CopyPressed();
            }
            if (Input.GetKeyDown(KeyCode.X) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
            {
				if(CutPressed != null) CutPressed();
            }
            if (Input.GetKeyDown(KeyCode.V) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
            {
				if(PastePressed != null) PastePressed();
            }
            if (Input.GetKeyDown(KeyCode.O) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
            {
				if(OpenPressed != null) OpenPressed();
            }
            if(Input.GetKeyDown(KeyCode.E) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
            {
				if(SettingsPressed != null) SettingsPressed();
            }
            if (Input.GetKeyDown(KeyCode.P) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
            {
				if(ZoomInPressed != null) ZoomInPressed();
            }
            if (Input.GetKeyDown(KeyCode.M) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
            {
				if(ZoomOutPressed != null) ZoomOutPressed();
            }
            if(Input.GetKeyDown(KeyCode.Escape))
            {
				if(ExitPressed != null) ExitPressed();
            }
        }
        #endif
    }
}
