/*
 * Counts unscaled play time for the current session and in total. It raises OnSessionInterrupt
 * with the last session's length when it initializes after a session longer than one second, or
 * when the app resumes after more than 120 seconds in the background.
 */
using System;
using UnityEngine;
using Zenject;

public class AppTimeCounterService : MonoBehaviour, IInitializable
{
	private const float _timeToResetSession = 120.0f;

	public event Action<float> OnSessionInterrupt;

	private DateTime _appSuspendTime;
	private float _currentSessionTimer;

	private SerializedPrefsFloat _totalSessionTimer = new SerializedPrefsFloat("Common.TotalSessionTimer", 0.0f);
	private SerializedPrefsFloat _lastSessionTimer = new SerializedPrefsFloat("Common.LastSessionTimer", 0.0f);

	public float TotalSessionTimer {
		get {
			return _totalSessionTimer.Value;
		}
	}
	public float LastSessionTimer {
		get {
			return _lastSessionTimer.Value;
		}
	}
	public float CurrentSessionTimer {
		get {
			return _currentSessionTimer;
		}
	}

	public void Initialize()
	{
		if (_lastSessionTimer.Value > 1.0f)
		{
			if(OnSessionInterrupt != null)
				OnSessionInterrupt(_lastSessionTimer.Value);
		}
	}

	#region MonoBehaviour

	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			_appSuspendTime = DateTime.UtcNow;
			_lastSessionTimer.Value = _currentSessionTimer;
		}
		else
		{
			// The difference is negative because the suspend time is earlier, hence the absolute
			// value; for example, 150 seconds away exceeds 120, so the event fires and the current
			// session restarts at zero.
			if (Mathf.Abs((float)(_appSuspendTime - DateTime.UtcNow).TotalSeconds) > _timeToResetSession)
			{
				if(OnSessionInterrupt != null)
					OnSessionInterrupt(_lastSessionTimer.Value);

				ResetSessionTimeService();
			}
		}
	}

	protected virtual void ReportLastSessionTime()
	{
	}

	private void ResetSessionTimeService()
	{
		_currentSessionTimer = 0.0f;
	}

	void Update()
	{
		_currentSessionTimer += Time.unscaledDeltaTime;
		_totalSessionTimer.Value += Time.unscaledDeltaTime;
	}

	#endregion

	// For Analytics
	public string GetTimeStringForAnalytics(float time)
	{
		// For example, 250 seconds is about 4.17 minutes and falls in the "3-5" bucket.
		float minutes = time / 60.0f;

		return
			minutes < 1 ? "0-1" :
				minutes < 3 ? "1-3" :
					minutes < 5 ? "3-5" :
						minutes < 10 ? "5-10" :
							minutes < 30 ? "10-30" : "30+";
	}
}
