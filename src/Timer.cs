/*
 * A stopwatch that adds Time.deltaTime only while it is ticking, and only when its owner calls
 * Update each frame.
 */
using UnityEngine;

public class Timer
{

    bool b_Ticking;
    float f_CurTime;
  
    /// <summary>
    /// A new timer is not ticking until Init, Continue or Restart is called.
    /// </summary>
    public Timer()
    {
        this.f_CurTime = 0;
    }

    public void Init()
    {
        b_Ticking = true;
        f_CurTime = 0;
    }
    public void Update()
    {
        if (b_Ticking)
        {
            f_CurTime += Time.deltaTime;
          
        }

    }

    /// <summary>
    /// Stop pauses the timer and returns the elapsed seconds. Continue resumes from that total,
    /// while Init and Restart set it back to zero.
    /// </summary>
    public float Stop()
    {
        b_Ticking = false;
        return f_CurTime;
    }

    public void Continue()
    {
        b_Ticking = true;
    }
    public void Restart()
    {
        this.b_Ticking = true;
        this.f_CurTime = 0;
    }
}
