using UnityEngine;

/// <summary>
/// Counts seconds only while running, using frame deltaTime.
/// </summary>
public class Timer
{

    bool b_Tricking;
    float f_CurTime;
  
    public Timer()
    {
        this.f_CurTime = 0;
    }

    public void Init()
    {
        b_Tricking = true;
        f_CurTime = 0;
    }
    public void Update()
    {
        if (b_Tricking)
        {
            f_CurTime += Time.deltaTime;
          
        }

    }

    /// <summary>
    /// Pauses the timer and returns the elapsed time; Continue resumes without resetting.
    /// </summary>
    public float Stop()
    {
        b_Tricking = false;
        return f_CurTime;
    }

    public void Continue()
    {
        b_Tricking = true;
    }
    public void Restart()
    {
        this.b_Tricking = true;
        this.f_CurTime = 0;
    }
}
