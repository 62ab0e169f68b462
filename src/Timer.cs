/*
 * Counts timeRemains down each frame while running, in scaled or real time, and shows the whole
 * seconds on sec. It raises timeOut at zero and timeOut10 during the last ten seconds.
 */
using UnityEngine;

public class Timer : MonoBehaviour {
	public SpriteNumbers sec;
	public float timeRemains;
	public bool realTime;

	public delegate void TimerEvent();
	public event TimerEvent timeOut10;
	public event TimerEvent timeOut;

	private bool isRunning = false;
	private int time10 = 10;

	void Update()
	{
		if (!isRunning) {
			return;		
		}
		if (realTime) {
			timeRemains -= RealTime.deltaTime; 	
		} else {
			timeRemains -= Time.deltaTime;
		}

		// After timeOut fires, the time is clamped to 0 so the display never shows a negative
		// value.
		if (timeRemains <= 0){
			isRunning = false;
			OnTimeOut();
			timeRemains = 0;
		}

		// time10 drops by one on each firing, so timeOut10 fires once on crossing each of 10, 9,
		// down to 1, at most once per frame. StartTimer resets it to 10.
		if (timeRemains < time10) {
			OnTimeOut10();
			time10--;
		}

		SetTime(timeRemains);
	}

	void SetTime(float time)
	{
		sec.number = (int)time;
	}

	public void StartTimer(float time)
	{
		isRunning = true;
		timeRemains = time;
		time10 = 10;
		SetTime(timeRemains);
	}

	public void Pause(bool isPause)
	{

		isRunning = !isPause;
	}

	public void Stop()
	{
		timeRemains = 0;
		isRunning = false;
		SetTime(timeRemains);
	}

	void OnTimeOut()
	{
		if(timeOut != null)
		{
			timeOut();
		}
	}

	void OnTimeOut10()
	{
		if(timeOut10 != null)
		{
			timeOut10();
		}
	}
}
