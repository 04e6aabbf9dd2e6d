using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// A value that fills up with time, saved under its key. Reset starts it now; once refillTime
/// seconds have passed since then, m_CurrentValue reaches m_MaxValue.
/// </summary>
public class TimeRefillUnit
{
    public int m_CurrentValue;
    public int m_MaxValue;
    private int m_RefillTime;
    private int m_StartValue;
    private string m_Key;
    // Unix seconds of the last Reset; -1 until the first one.
    private long m_StartTime = -1;

    public TimeRefillUnit(int refillTime, int maxValue, int currentValue, string key)
    {
        m_RefillTime = refillTime;
        m_MaxValue = maxValue;
        m_CurrentValue = m_StartValue = currentValue;
        m_Key = key;
    }

    private static long Now()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    private long SecondsLeft()
    {
        return m_StartTime < 0 ? m_RefillTime : Math.Max(0, m_StartTime + m_RefillTime - Now());
    }

    public void Load()
    {
        m_StartTime = long.Parse(PlayerPrefs.GetString(m_Key, "-1"));
        Update();
    }

    public void Reset()
    {
        m_StartTime = Now();
        m_CurrentValue = m_StartValue;
        PlayerPrefs.SetString(m_Key, m_StartTime.ToString());
    }

    public void Update()
    {
        if (SecondsLeft() == 0)
        {
            m_CurrentValue = m_MaxValue;
        }
    }

    /// <summary>
    /// The time left as the last `parts` of hh:mm:ss, or fullText once the value is full.
    /// </summary>
    public string GetTimeToNextAdd(int parts, string fullText)
    {
        if (m_CurrentValue >= m_MaxValue)
        {
            return fullText;
        }
        TimeSpan left = TimeSpan.FromSeconds(SecondsLeft());
        int[] fields = { (int)left.TotalHours, left.Minutes, left.Seconds };
        return string.Join(":", fields.Skip(3 - parts).Select(f => f.ToString("00")));
    }
}
