using UnityEngine;


public class ShowFPS : MonoBehaviour
{
    public float updateInterval = 0.5F;

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; 

    public tk2dTextMesh txt;

    void Start()
    {
        timeleft = updateInterval;
    }

    void Update()
    {

        timeleft -= Time.deltaTime;
        
        accum+=Time.timeScale/Time.deltaTime;
        
        frames++;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;
			
            txt.text=string.Format("{0:F2} FPS", fps);
            
            if (fps < 10)
                this.txt.color = Color.red; 
            else 
                if (fps < 30)
                    this.txt.color = Color.yellow;
            else
                this.txt.color = Color.green;
            
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;

            this.txt.Commit();
        }
    }
}
