using System;
using System.Collections.Generic;

/// <summary>
/// A recorded lap: the start sample plus the samples in time order, read through a cursor.
/// </summary>
[Serializable]
public class CarDataCollection : ISaveable
{
	private List<CarData> data = new List<CarData>();
	private int index;
	private string id;

	public CarData StartPosition { get; set; }

	public void AddData(CarData item)
	{
		data.Add(item);
	}

	public int GetLength()
	{
		return data.Count;
	}

	public void ResetIndex()
	{
		index = 0;
	}

	public CarData GetActualData()
	{
		return data[index];
	}

	public void ShiftToNext()
	{
		index++;
	}

	public bool NextDataExists()
	{
		return index + 1 < data.Count;
	}

	public CarData GetNextData()
	{
		ShiftToNext();
		return GetActualData();
	}

	/// <summary>
	/// Race time of the last sample; an empty collection gives an empty time, equal to a 0 record.
	/// </summary>
	public TrackTime GetRaceTime()
	{
		if (data.Count == 0) {
			return TrackTime.createEmpty();
		}

		return new TrackTime(data[data.Count - 1].raceTime);
	}

	public void SetObjectId(string id)
	{
		this.id = id;
	}

	/// <summary>
	/// Same "scene-key" form as CarDataCollector.CreateCollectionId.
	/// </summary>
	public void SetCollectionId(string trackScene, string shadowKey)
	{
		SetObjectId(trackScene + "-" + shadowKey);
	}

	public string GetObjectId()
	{
		return id;
	}
}
