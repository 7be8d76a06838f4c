/*
 * Keeps one persistent component that snapshots the local clock each frame and answers date
 * questions from that snapshot. Some checks subtract the lag from
 * `MyMobileBackEnd.GetServerTimelag` first.
 */
using System;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    public static TimeManager s_Instance;

    public DateTime m_Time;

    public static TimeManager GetInstance()
    {
        if (TimeManager.s_Instance == null)
        {
            TimeManager.s_Instance = new GameObject("TimeManager").AddComponent<TimeManager>();
        }
        return TimeManager.s_Instance;
    }

    private void Awake()
    {
        UnityEngine.Object.DontDestroyOnLoad(this);
        this.m_Time = DateTime.Now;
    }

    private void Update()
    {
        // Every query in this class reads this snapshot, so within a frame they all agree.
        this.m_Time = DateTime.Now;
    }

    public DateTime GetToday()
    {
        return new DateTime(this.m_Time.Year, this.m_Time.Month, this.m_Time.Day, 0, 0, 0);
    }

    /// <summary>
    /// The span is subtracted before truncating, so a 4-hour span at 02:30 on the 10th yields
    /// midnight on the 9th.
    /// </summary>
    public DateTime GetToday(TimeSpan span)
    {
        DateTime dateTime = this.m_Time - span;
        return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0);
    }

    public string GetNowTimeText()
    {
        return this.m_Time.Hour.ToString("00") + ":" + this.m_Time.Minute.ToString("00");
    }

    public DateTime FlatTime(DateTime before)
    {
        return new DateTime(before.Year, before.Month, before.Day, 0, 0, 0);
    }

    /// <summary>
    /// True only when the year, month and day all match the snapshot, adjusted by the server lag
    /// unless `isLagAdder` is false.
    /// </summary>
    public bool CheckNowDate(int Year, int Month, int day, bool isLagAdder = true)
    {
        DateTime value;
        if (isLagAdder)
        {
            value = this.m_Time - MyMobileBackEnd.GetServerTimelag();
        }
        else
        {
            value = this.m_Time;
        }
        return value.Year == Year && value.Month == Month && value.Day == day;
    }

    /// <summary>
    /// True from midnight of the given date onward. An invalid date makes the `DateTime`
    /// constructor throw.
    /// </summary>
    public bool CheckOverDate(int Year, int Month, int day, bool isLagAdder = true)
    {
        DateTime dateTime = new DateTime(Year, Month, day, 0, 0, 0, 0);
        DateTime t;
        if (isLagAdder)
        {
            t = this.m_Time - MyMobileBackEnd.GetServerTimelag();
        }
        else
        {
            t = this.m_Time;
        }
        return t >= dateTime;
    }

    public DateTime GetLagMixTime()
    {
        return this.m_Time - MyMobileBackEnd.GetServerTimelag();
    }

    public void TimerLoger(string setText)
    {
    }
}
