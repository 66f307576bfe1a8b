/*
 * Counts a TimeSpan down in half-second steps on a coroutine, calling the tick listeners with the
 * time left and the end callback when it reaches zero or below. Init sets the time, and
 * StartCountDown runs it once until Reset clears the started flag. Stop halts the coroutine, and
 * Resume continues from the remaining time.
 */
using System;
using System.Collections;
using UnityEngine;

public class CountDown : MonoBehaviour
{
    private TimeSpan duration;
    private Action<TimeSpan> OnTickCallback;
    private Action OnEndCallback;
    TimeSpan timeLeft;
    Func<int> timeFunction;
    private bool started;
    private float currentTime;
    private WaitForSeconds WaitHalfSecond = new WaitForSeconds(.5f);
    private TimeSpan halfSecond = new TimeSpan(0, 0, 0, 0, 500);

    /// <summary>
    /// Adding the tick listener fires the whole tick chain at once. When an end callback is given,
    /// it replaces the earlier one and the chain fires a second time. A null end callback keeps the
    /// previous one.
    /// </summary>
    public void Init(TimeSpan duration, Action<TimeSpan> OnTickCallback = null, Action OnEndCallback = null)
    {
        this.duration = duration;
        timeLeft = new TimeSpan(duration.Ticks);

        AddOnTickListener(OnTickCallback);

        if (OnEndCallback != null)
        {
            this.OnEndCallback = OnEndCallback;
            if (this.OnTickCallback != null)
            {
                this.OnTickCallback(timeLeft);
            }
        }

        started = false;
    }

    /// <summary>
    /// The whole chain is invoked with the current timeLeft, so listeners added earlier are called
    /// again too.
    /// </summary>
    public void AddOnTickListener(Action<TimeSpan> OnTickCallback)
    {
        if (OnTickCallback != null)
        {
            this.OnTickCallback += OnTickCallback;
            this.OnTickCallback(timeLeft);
        }
    }

    public void RemoveOnTickListener(Action<TimeSpan> OnTickCallback)
    {
        if (OnTickCallback != null)
        {
            this.OnTickCallback -= OnTickCallback;
        }
    }

    public void StartCountDown()
    {
        // Coroutines cannot start on an inactive GameObject, and a countdown already started is
        // not started twice.
        if (started || !gameObject.activeInHierarchy)
        {
            return;
        }

        started = true;
        StartCoroutine(DoTicks());
    }

    /// <summary>
    /// It ticks first, then waits and subtracts 0.5 s. For 1.2 s the ticks show 1.2, 0.7 and 0.2,
    /// then -0.3 ends the loop and the end callback fires. A zero duration fires the end callback
    /// at once.
    /// </summary>
    IEnumerator DoTicks()
    {
        while (timeLeft.Ticks > 0)
        {
            if (OnTickCallback != null)
            {
                OnTickCallback(timeLeft);
            }

            yield return WaitHalfSecond;
            timeLeft = timeLeft.Subtract(halfSecond);
        }

        if (OnEndCallback != null)
        {
            OnEndCallback();
        }
    }

    public void Stop()
    {
        // The started flag stays true, so Resume can continue from timeLeft, and StartCountDown is
        // ignored until Reset.
        StopAllCoroutines();
    }

    public void Reset()
    {
        // Only the flag is cleared; timeLeft keeps its value until Init sets it again.
        started = false;
    }

    public void Resume()
    {
        if (!started)
        {
            return;
        }

        StartCoroutine(DoTicks());
    }
}
