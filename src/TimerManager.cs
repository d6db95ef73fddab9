using UnityEngine;

using System.Collections.Generic;
/// <summary>
/// Named timers: each runs from StartTimer until StopTimer with its name.
/// </summary>
public class TimerManager : Singleton<TimerManager>
{
    private Dictionary<string, Timer>.Enumerator apar;
    float _rtTime;
    Dictionary<string, Timer> _timerDic = new Dictionary<string, Timer>();

    public void StartTimer(string pTimerName)
    {
        Debug.Log("=============TimerManager StartTimer:"+ pTimerName);
        if (!_timerDic.ContainsKey(pTimerName))
        {
            _timerDic.Add(pTimerName, new Timer());
        }
        // Reusing a name resets that timer to zero.
        _timerDic[pTimerName].Init();
    }

    void Update()
    {
        foreach (Timer timer in _timerDic.Values)
        {
            timer.Update();
        }
    }

    /// <summary>
    /// Returns the named timer's seconds, or -1 when no timer of that name was started.
    /// </summary>
    public float StopTimer(string pTimerName)
    {
        if(!_timerDic.ContainsKey(pTimerName))
        {
            return -1;
        }
        _rtTime= _timerDic[pTimerName].Stop();
        // After this call the timer no longer advances until StartTimer is called again.
        return _rtTime;
    }
}
