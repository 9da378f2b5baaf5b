/*
 * Shows a frame-rate counter in a UI Text. It counts frames and, once f_UpdateInterval real-time
 * seconds have passed, divides the frame count by the elapsed time and writes the rounded result.
 * Real time is used, so changes to Time.timeScale do not distort the reading. The object persists
 * across scene loads, and a static flag marks that one has already started.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
 
public class ShowFPS : MonoBehaviour {
 
    public float f_UpdateInterval = 0.5f;
 
    private float f_LastInterval;
 
    private int i_Frames;
 
    private float f_Fps;
 
    private int halfScrH;
 
    private int size;
 
    private int size2;
 
    private string format = "00";

    public Text text;
 
    /// <summary>
    /// Static, so it is shared by every ShowFPS. The first one to run Start sets it, and any later
    /// one destroys its own GameObject.
    /// </summary>
    private static bool isInstance = false;

    private static Dictionary<int, string> _intStrings = new Dictionary<int, string>();
    public static string GetIntString(int number)
    {
        if (!_intStrings.ContainsKey(number))
        {
            _intStrings[number] = number.ToString();
        }
        return _intStrings[number];
    }

    void Start () {
 
        if(isInstance)
        {
            Destroy(this.gameObject);
        }
        isInstance = true;
 
 
        DontDestroyOnLoad(this.gameObject);
 
        // Marks the start of the first sampling window. Update measures elapsed time from here.
        f_LastInterval = Time.realtimeSinceStartup;
 
        i_Frames = 0;
 
        halfScrH = Screen.height/2;
 
        size = Screen.height/10;
 
        size2 = size*2;
 
    }
 
 
    // Update is called once per frame
    void Update () {
 
        i_Frames++;
 
        if (Time.realtimeSinceStartup > f_LastInterval + f_UpdateInterval)
        {
 
            // Frames divided by actual elapsed time, not by f_UpdateInterval. For example, 31
            // frames over 0.52 s gives about 59.6, shown as "60".
            f_Fps = i_Frames/(Time.realtimeSinceStartup - f_LastInterval);
 
            i_Frames = 0;
 
            f_LastInterval = Time.realtimeSinceStartup;
            text.text = GetIntString(Mathf.RoundToInt(f_Fps));
        }
 
 
 
    }
}
