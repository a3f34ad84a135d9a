/*
 * Measures the average frame rate over a time window and raises onFPS each time the window closes;
 * Env listens to this event and resizes the window with setUpdateInterval.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    public GUIText fpsText;
    private int fps;
    private float accum = 0.0f;
    private int frames = 0;
    private float timeleft;
    public float updateInterval = 0.5f;
    public event OnFPS onFPS;

    public int Fps
    {
        get { return fps; }
    }

    public void setUpdateInterval(float val)
    {
        // This also restarts the window, so the next reading covers only frames after the call.
        updateInterval = val;
        timeleft = updateInterval;
        accum = 0.0f;
        frames = 0;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Each frame adds its own rate times timeScale; e.g. 25 frames of 0.02 s at timeScale 1
        // sum to 1250, which gives Fps 50.
        accum += Time.timeScale/Time.deltaTime;
        ++frames;
        if (timeleft <= 0.0)
        {
            fps = Mathf.FloorToInt((accum / frames));
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
            if(onFPS!=null) { onFPS (); }
        }
    }

    public delegate void OnFPS ();

    void Start() {
        if(onFPS!=null) { onFPS (); }
    }

    void Awake()
    {
        this.fps = 0;
        this.timeleft = updateInterval;
        onFPS += delegate {
            if(fpsText!=null) {
                fpsText.text = string.Format ("FPS: {0}", fps);
            }
        };
    }
}
