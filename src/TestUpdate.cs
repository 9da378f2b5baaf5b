/*
 * Counts the Update and FixedUpdate calls made in the five seconds of game time after StartCount,
 * so the two rates can be compared under the time scale set by SetTimeScale.
 */
using UnityEngine;

public class TestUpdate : MonoBehaviour
{
    private int updateCount;
    private int fixedUpdateCount;
    private bool startCount1;
    private bool startCount2;
    private float startTime;

	void Start ()
    {
		
	}

	void Update ()
    {
        if(startCount1)
        {
            updateCount++;
            // Time.time is scaled game time, so with a time scale of 2 this window closes after
            // about 2.5 real seconds.
            if(Time.time - startTime >= 5)
            {
                startCount1 = false;
            }
        }
	}

    protected void FixedUpdate()
    {
        if (startCount2)
        {
            fixedUpdateCount++;
            if (Time.time - startTime >= 5)
            {
                startCount2 = false;
            }
        }
    }

    public void SetTimeScale(int scale)
    {
        Time.timeScale = scale;
    }

    public void StartCount()
    {
        updateCount = 0;
        fixedUpdateCount = 0;
        startCount1 = true;
        startCount2 = true;
        startTime = Time.time;
    }
}
