// stand-in for MAUI: the dispatcher's timers, which tick only when the host runs them, so that tests need not wait
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Maui.Dispatching;

public interface IDispatcher
{
	IDispatcherTimer CreateTimer();
}

public interface IDispatcherTimer
{
	TimeSpan Interval { get; set; }
	bool IsRepeating { get; set; }
	bool IsRunning { get; }
	event EventHandler Tick;
	void Start();
	void Stop();
}

public class Dispatcher : IDispatcher
{
	static readonly Dispatcher main = new();
	readonly List<Timer> timers = new();

	public static IDispatcher? GetForCurrentThread() => main;

	public IDispatcherTimer CreateTimer()
	{
		var timer = new Timer();
		timers.Add(timer);
		return timer;
	}

	// the host lets time pass: each running timer ticks for each of its intervals that is over
	public static void RunTimers(TimeSpan time)
	{
		foreach (var timer in main.timers.ToList())
			timer.Run(time);
	}

	class Timer : IDispatcherTimer
	{
		TimeSpan waited;
		public TimeSpan Interval { get; set; }
		/// <summary>
		/// A timer here ticks once unless IsRepeating is set; MAUI's timers repeat by default.
		/// </summary>
		public bool IsRepeating { get; set; }
		public bool IsRunning { get; private set; }
		public event EventHandler? Tick;

		public void Start()
		{
			if (!IsRunning)
				waited = TimeSpan.Zero;
			IsRunning = true;
		}

		public void Stop() => IsRunning = false;

		internal void Run(TimeSpan time)
		{
			if (!IsRunning)
				return;
			waited += time;
			while (IsRunning && waited >= Interval)
			{
				waited -= Interval;
				IsRunning = IsRepeating;
				Tick?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}
