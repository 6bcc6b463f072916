using UnityEngine;

/// <summary>
/// The race clock, from the start signal to the finish line. Penalties are kept apart from
/// actualTime (ghosts replay on actualTime) and added to the round time.
/// </summary>
public class RaceTimeController : MonoBehaviour
{
	public static float actualTime;
	public static float penalties;

	public float penaltyTime = 1f;
	public Drivetrain car;
	public DrawRaceTime raceTime;
	public DrawBestTime bestTime;

	private bool isTimeRunning = false;
	private bool falseTime = false;

	void Awake()
	{
		actualTime = 0f;
		penalties = 0f;
	}

	void Start()
	{
		bestTime.DrawTime(GameSettings.settings.Stats.RoundTime);
		raceTime.DrawTime(0f);
	}

	void OnEnable()
	{
		RaceStartController.onRaceStart += StartTime;
		FinishLineController.onFinished += StopTime;
		PenaltyZoneController.onPenaltyZoneTriggered += SetFalseTime;
	}

	void OnDisable()
	{
		RaceStartController.onRaceStart -= StartTime;
		FinishLineController.onFinished -= StopTime;
		PenaltyZoneController.onPenaltyZoneTriggered -= SetFalseTime;
	}

	void Update()
	{
		if (isTimeRunning) {
			actualTime += Time.deltaTime;
			Record();
		}
	}

	public bool IsTimeRunning()
	{
		return isTimeRunning;
	}

	public void OnPenalty()
	{
		penalties += penaltyTime;
		Record();
	}

	void StartTime()
	{
		isTimeRunning = true;
	}

	void StopTime()
	{
		isTimeRunning = false;
		Record();
	}

	void SetFalseTime()
	{
		falseTime = true;
	}

	/// <summary>
	/// Written every frame, so the stats are complete whichever onFinished handler runs first.
	/// </summary>
	void Record()
	{
		float speed = Mathf.Abs(car.speedKmh);
		if (GameSettings.settings.SpeedUnit == DashBoard.Unit.Mph) {
			speed /= 1.609344f;
		}

		GameSettings.settings.ActualStats.TopSpeed = speed;
		GameSettings.settings.ActualStats.RoundTime = actualTime + penalties;
		raceTime.DrawTime(actualTime + penalties, falseTime, 0f < penalties);
	}
}
