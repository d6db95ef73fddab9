using UnityEngine;

using System.Collections.Generic;
/// <summary>
/// Only one timer runs at a time; starting another replaces the current one.
/// </summary>
public class TimerManager : Singleton<TimerManager>
{
    private Dictionary<string, Timer>.Enumerator apar;
    Timer _currTimer;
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
        _currTimer = _timerDic[pTimerName];
    }

    void Update()
    {
        if(_currTimer!=null)
        _currTimer.Update();
    }

    /// <summary>
    /// The name is not checked, so this always stops the current timer. It returns -1 when none is
    /// running.
    /// </summary>
    public float StopTimer(string pTimerName)
    {
        if(_currTimer==null)
        {
            return -1;
        }
        _rtTime= _currTimer.Stop();
        // After this call the timer no longer advances until StartTimer is called again.
        _currTimer = null;
        return _rtTime;
    }
}
