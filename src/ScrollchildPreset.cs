/*
 * Builds a two-level preset menu in an NGUI scroll grid. The top level lists seven categories, and
 * opening a category lists its presets behind a ".." entry that returns to the top. Navigation
 * runs through static fields that other code sets: stroka picks a category row, stolbecP holds a
 * clicked entry, and clicker signals that the emptied grid should be rebuilt. Update rebuilds the
 * children once the grid is empty and sets Key.style when a preset is chosen. LateUpdate then lays
 * the grid out again.
 */
using UnityEngine;

public class ScrollchildPreset : MonoBehaviour
{
    /// <summary>
    /// −1 means no category is chosen; any other value is a row index into preset.
    /// </summary>
    public static int stroka = -1;//строка, на которую назначим обработчик щелчка using click event
    public static int dub = 5;
    public static int house = 5;
    public static int trap = 5;
    public static int dnb = 5;

    public GameObject Pare_nt;//содержит все клоны;the parent of the clone
    public GameObject prefab;//перефаб главной кнопки
    public static string stolbecP;//контейнер - колонка, по которой произошел щелчок; the container-column, which click occured
    public static string style;
    public static string still;
    public static string stell;
    /// <summary>
    /// Rows are categories: column 0 holds the category name and columns 1 onward hold its presets,
    /// up to 10 of them.
    /// </summary>
    private string[,] preset;//має в собі назви головних преестів(пресетів); содержит главные имена пресетов
    public static bool clic;//щелчок? - click?
    public static bool clicker;
    public AudioSource sound;

    static int lp;
    /// <summary>
    /// The number of buttons for the chosen category, one more than its preset count to make room
    /// for the ".." entry.
    /// </summary>
    int max;
    private bool isNeedReposition;
    // Use this for initialization
    void Start()
    {
        // The cell width matches the panel so that each button fills a whole row.
        Pare_nt.GetComponent<UIGrid>().cellWidth = Pare_nt.GetComponentInParent<UIPanel>().width;
        preset = new string[7, 11];

        preset[0, 0] = "Winds";
        preset[1, 0] = "Electro";
        preset[2, 0] = "Keyboards";
        preset[3, 0] = "String";
        preset[4, 0] = "Drums";
        preset[5, 0] = "Voices";
        preset[6, 0] = "Loop";

        preset[0, 1] = "Trumpet";
        preset[0, 2] = "Saxophone";
        preset[0, 3] = "Wood winds";

        preset[1, 1] = "Electro bass";
        preset[1, 2] = "Synth keys";
        preset[1, 3] = "Electric guitar";
        preset[1, 4] = "Electro Synth 1";
        preset[1, 5] = "Electro Synth 2";

        preset[2, 1] = "Piano";
        preset[2, 2] = "Grand piano";
        preset[2, 3] = "Garmon";
        preset[2, 4] = "Clavecin";
        preset[2, 5] = "Organ";

        preset[3, 1] = "Guitar";
        preset[3, 2] = "Violin";
        preset[3, 3] = "Harp";

        preset[4, 1] = "African percussion";
        preset[4, 2] = "Asian_percussion";
        preset[4, 3] = "Drums solo";
        preset[4, 4] = "Glockenspiel";

        preset[5, 1] = "Mens vocal";

        preset[6, 1] = "Drum and Bass";
        preset[6, 2] = "Dubstep";
        preset[6, 3] = "Hip-Hop";
        preset[6, 4] = "House";
        preset[6, 5] = "Trap";

        // Values are read under keys equal to preset names: "Winds" goes into dnb, "Wood winds"
        // into dub, and "Trumpet" into house.
        if (PlayerPrefs.HasKey(preset[0, 0]))
        {
            dnb = PlayerPrefs.GetInt(preset[0, 0]);
        }
        if (PlayerPrefs.HasKey(preset[0, 3]))
        {
            dub = PlayerPrefs.GetInt(preset[0, 3]);
        }
        if (PlayerPrefs.HasKey(preset[0, 1]))
        {
            house = PlayerPrefs.GetInt(preset[0, 1]);
        }
        // The top-level category buttons are built once at start, and the grid is repositioned
        // after each one is added.
        for (int i = 0; i < 7; i++)
        {
            GameObject g = NGUITools.AddChild(Pare_nt, prefab);
            g.GetComponent<UISprite>().width = (int)(Pare_nt.GetComponentInParent<UIPanel>().width); 
            g.GetComponentInChildren<UILabel>().text = preset[i, 0];
            g.GetComponent<UISprite>().leftAnchor = Pare_nt.GetComponentInParent<UIPanel>().leftAnchor;
            g.GetComponent<UISprite>().rightAnchor = Pare_nt.GetComponentInParent<UIPanel>().rightAnchor;
            g.GetComponent<Name_press_preset>().isclone = true;
            Pare_nt.GetComponent<UIGrid>().Reposition();
            Pare_nt.GetComponentInParent<UIScrollView>().ResetPosition();
            Pare_nt.GetComponentInParent<UIScrollView>().UpdatePosition();
        }


    }
    // Update is called once per frame
    void Update()
    {

        // An empty grid means the previous buttons were removed, so clic is cleared and clicker is
        // raised to request a rebuild; otherwise Name_press_preset.one receives the current child
        // count.
        if (Pare_nt.transform.childCount == 0)
        {
            clic = false;
            clicker = true;
        }
        else
        {
            Name_press_preset.one = Pare_nt.transform.childCount;
        }

        // With no category and no entry pending, the top level is rebuilt.
        if (clicker && stroka == -1 && stolbecP == null)
        {

            for (int i = 0; i < 7; i++)
            {
                GameObject g = NGUITools.AddChild(Pare_nt, prefab);
                g.GetComponent<UISprite>().width = (int)(Pare_nt.GetComponentInParent<UIPanel>().width);
                g.GetComponent<Name_press_preset>().isclone = true;
                g.GetComponentInChildren<UILabel>().text = preset[i, 0];
            }
            isNeedReposition = true;
            clicker = false;
            Name_press_preset.clic = false;

        }



        if (stroka != -1 && clicker)
        {
            // max counts ".." plus the presets: rows 0 and 3 have 3 presets, rows 1, 2 and 6 have
            // 5, row 4 has 4, and row 5 has 1.
            if (stroka == 0 | stroka == 3) max = 4;

            if (stroka == 1 | stroka == 2 | stroka == 6) max = 6;

            if (stroka == 4) max = 5;

            if (stroka == 5) max = 2;
            style = null;
            for (int i = 0; i < max; i++)
            {
                GameObject g = NGUITools.AddChild(Pare_nt, prefab);
                g.GetComponent<UISprite>().width = (int)(Pare_nt.GetComponentInParent<UIPanel>().width); g.GetComponent<Name_press_preset>().isclone = true;
                // The first button is the ".." entry back to the categories; the others carry
                // special_mark.
                if (i == 0)
                {
                    g.GetComponentInChildren<UILabel>().text = "..";
                }
                else
                {
                    g.GetComponentInChildren<UILabel>().text = preset[stroka, i];
                    g.GetComponent<Name_press_preset>().special_mark = true;
                }

                // style keeps the category name for building the Key.style path later.
                style = preset[stroka, 0];
            }
            // Resetting stroka and clicker makes this a one-time build until the grid empties
            // again.
            stroka = -1;
            isNeedReposition = true;
            clicker = false;
            Name_press_preset.clic = false;
            // Moves the grid to a fixed local position; LateUpdate then lays out the new children.
            Pare_nt.transform.localPosition = new Vector3(0, 98, 0);
            Debug.Log("Y=");
        }
        // stolbecP stays ".." until the grid empties and clicker is raised, and then the top level
        // is rebuilt.
        if (stolbecP == ".." && clicker)
        {
            for (int i = 0; i < 7; i++)
            {

                GameObject g = NGUITools.AddChild(Pare_nt, prefab);
                g.GetComponent<UISprite>().width = (int)(Pare_nt.GetComponentInParent<UIPanel>().width); g.GetComponent<Name_press_preset>().isclone = true;
                g.GetComponentInChildren<UILabel>().text = preset[i, 0];
            }

            stolbecP = null;
            isNeedReposition = true;
            clicker = false;
            Name_press_preset.clic = false;
        }
        // Any other entry is a preset choice: with style "Loop" and the entry "House", Key.style
        // becomes "Loop/House/". Clearing stolbecP stops the choice from being applied twice.
        if (stolbecP != ".." && stolbecP != null)
        {
            if (style != null)
            {
                Key.style = style + "/" + stolbecP + "/";
            }
            stolbecP = null;

        }

    }
    private void LateUpdate()
    {
        // Repositioning in LateUpdate lays out all the children added during this frame's Update
        // in a single pass.
        if (isNeedReposition)
        {
            Pare_nt.GetComponent<UIGrid>().Reposition();
            Pare_nt.GetComponentInParent<UIScrollView>().ResetPosition();
            Pare_nt.GetComponentInParent<UIScrollView>().UpdatePosition();
            isNeedReposition = false;
        }
    }
}
