/*
 * Timer counts time toward an interval and fires its callback once per interval. TimerManager
 * keeps a list of timers, ticks each of them on Update unless paused, and drops those that report
 * Stop. times is the number of firings left: a positive value counts down, 0 stops the timer on
 * its next tick, and a negative value never reaches 0, so that timer repeats until it is removed.
 * The callback receives its own Timer, so it can change times, interval or state. UIBuffer
 * separately pairs a path with a GameObject.
 */
namespace ELROREL.Core.Manager
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    #region Timer

    /// <summary>
    /// 单个计时器
    /// </summary>
    public class Timer
    {
        /// <summary>
        /// 计数器状态
        /// </summary>
        public TimerStateType state;

        /// <summary>
        /// 触发回调 次数
        /// </summary>
        public int times;

        /// <summary>
        /// 触发回调 间隔
        /// </summary>
        public float interval;

        /// <summary>
        /// 回调方法
        /// </summary>
        public Action<Timer> callback;

        /// <summary>
        /// 计时器
        /// </summary>
        private float _timer;

        public Timer(Action<Timer> callback, float interval, int times, TimerStateType state = TimerStateType.Normal)
        {
            this.callback = callback;
            this.interval = interval;
            this.times = times;
            this.state = state;
            this._timer = 0.0f;
        }

        /// <summary>
        /// Fires at most once per call and resets the count to 0 instead of subtracting the
        /// interval, so leftover time is lost. With interval 1 and frames of 0.6, it fires at 1.2
        /// and again at 2.4. Stop is reported on the tick after times reaches 0, so a one-shot
        /// timer fires on one Update and is removed on the next. A state other than Normal is
        /// returned without counting.
        /// </summary>
        public TimerStateType Tick(float deltaTime)
        {
            if (this.state == TimerStateType.Normal)
            {
                if (this.times != 0)
                {
                    this._timer += deltaTime;
                    if (this._timer >= this.interval)
                    {
                        this._timer = 0.0f;                        
                        if (this.times > 0)
                        {
                            this.times--;
                        }                        
                        if (this.callback != null)
                        {
                            callback(this);
                        }
                    }
                }
                else
                {
                    this.state = TimerStateType.Stop;
                }
            }
            return this.state;
        }
    }
    #endregion


    #region TimerManager

    /// <summary>
    /// 计时器系统
    /// </summary>
	public class TimerManager
	{
        /// <summary>
        /// 是否暂停
        /// </summary>
        private bool _isPause = false;

        /// <summary>
        /// Kept in registration order; Update ticks from the last registered timer to the first.
        /// </summary>
        List<Timer> _timers = null;

        /// <summary>
        /// 计数量
        /// </summary>
        public int count
        {
            get
            {
                return this._timers.Count;
            }
        }

        public TimerManager()
        {
            this._isPause = false;
            this._timers = new List<Timer>();
        }

        #region 计时器 注册及销毁

        /// <summary>
        /// 注册计时器
        /// </summary>
        /// <param name="timer"></param>
        public Timer Regist(Timer timer)
        {
            this._timers.Add(timer);
            return timer;
        }

        /// <summary>
        /// 注册计时器
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="interval"></param>
        /// <param name="times"></param>
        /// <param name="state"></param>
        public Timer Regist(Action<Timer> callback, float interval, int times, TimerStateType state = TimerStateType.Normal)
        {
            Timer _timer = new Timer(callback, interval, times, state);
            this._timers.Add(_timer);
            return _timer;
        }

        /// <summary>
        /// 注册计时器
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="interval"></param>
        public Timer Regist(Action<Timer> callback, float interval)
        {
            // One-shot shorthand with times set to 1.
            return this.Regist(callback, interval, 1, TimerStateType.Normal);
        }

        /// <summary>
        /// 移除计时器
        /// </summary>
        /// <param name="timer"></param>
        public void Remove(Timer timer)
        {
            if (this._timers.Contains(timer))
            {
                this._timers.Remove(timer);
            }
        }

        /// <summary>
        /// 移除指定的计时器
        /// </summary>
        /// <param name="callback"></param>
        public void Remove(Action<Timer> callback)
        {
            // Removes every timer whose callback equals the given delegate, walking backwards so
            // that removals do not skip entries.
            for (int i = _timers.Count - 1; i >= 0; i--)
            {
                if (this._timers[i].callback == callback)
                {
                    this._timers.Remove(this._timers[i]);
                }
            }
        }

        /// <summary>
        /// 移除所有计时器
        /// </summary>
        public void RemoveAll()
        {
            this._timers.Clear();
        }
        #endregion

        #region 控制

        /// <summary>
        /// 启动计数
        /// </summary>
        public void Play()
        {
            this._isPause = false;
        }

        /// <summary>
        /// 暂停计数
        /// </summary>
        public void Pause()
        {
            this._isPause = true;
        }
        #endregion

        public void Update(float deltaTime)
        {
            // While paused, Update returns before ticking, so timers gain no time and keep their
            // counts until Play clears the flag.
            if (this._isPause) { return; }

            // Walks a copy, backwards, so a callback may remove timers: those it removed are not
            // ticked. Timers registered from a callback first tick on the next Update.
            Timer[] timers = this._timers.ToArray();
            for (int i = timers.Length - 1; i >= 0; i--)
            {
                if (this._timers.Contains(timers[i]) && timers[i].Tick(deltaTime) == TimerStateType.Stop)
                {
                    this._timers.Remove(timers[i]);
                }
            }
        }
    }
    #endregion

    #region 用于缓存的UI类
    public class UIBuffer
    {
        public string path;

        public GameObject buffer;

        public UIBuffer(string path, GameObject buffer)
        {
            this.path = path;
            this.buffer = buffer;
        }
    }
    #endregion
}
