/*
 * Downloads the race times of the current multiplayer room and stores them in the shared
 * multiplayer state. FetchTimes sends the request, and TimesFetched rebuilds four maps keyed by
 * user id, hands them to the state and then fires OnTimesFetched. A failed response fires the
 * event too but leaves the state untouched, so listeners cannot tell from the event alone whether
 * the data changed.
 */
using System.Collections.Generic;
using NordaVel.Engine;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVel
{
	public class FetchMultiplayerTimesBehaviour : BaseBehaviour
	{
		private Api server;
		private MultiplayerGameState state;
		private Dictionary<uint, long> times;
		private Dictionary<uint, long[]> splits;
		private Dictionary<uint, byte> positions;
		private Dictionary<uint, string> ghosts;

		[HideInInspector]
		public UnityEvent OnTimesFetched;

		protected override void Awake ()
		{
			server = Singleton<Api>.GetInstance();
			state = Singleton<MultiplayerGameState>.GetInstance();
			times = new Dictionary<uint, long>();
			splits = new Dictionary <uint, long[]>();
			positions = new Dictionary<uint, byte>();
			ghosts = new Dictionary<uint, string>();
			OnTimesFetched = new UnityEvent();
			
			base.Awake();
		}
		
		protected override void CheckDependencies ()
		{
			base.CheckDependencies();
			IsAssigned(server);
			IsAssigned(state);
			IsAssigned(times);
			IsAssigned(splits);
			IsAssigned(positions);
			IsAssigned(ghosts);
			IsAssigned(OnTimesFetched);
		}

		public void FetchTimes ()
		{
			server.RoomRaceTimes(state.GetRoomId(), TimesFetched);
		}

		protected void TimesFetched (Response response)
		{
			if (response.code != ResponseCode.OK)
			{
				OnTimesFetched.Invoke();
				return;
			}

			times.Clear();
			splits.Clear();
			positions.Clear();
			ghosts.Clear();

			RoomRaceTimesResponseData data = GetData(response.body);

			for (int i = 0; i < data.times.Length; i++)
			{
				// Add throws on a repeated user id, which would stop the method before
				// SetRaceTimes and the event.
				times.Add((uint) data.times[i].user.id, data.times[i].time);
				splits.Add((uint) data.times[i].user.id, data.times[i].split_times);
				positions.Add((uint) data.times[i].user.id, data.times[i].position);
				ghosts.Add((uint) data.times[i].user.id, data.times[i].ghost);
			}

			state.SetRaceTimes(times, splits, positions, ghosts);

			OnTimesFetched.Invoke();
		}

		protected RoomRaceTimesResponseData GetData (string times)
		{
			// JsonUtility cannot parse a top-level array, so a body such as [{...}] is wrapped as
			// {"times": [{...}]} to match the response type.
			return JsonUtility.FromJson<RoomRaceTimesResponseData>("{\"times\": " + times + "}");
		}
	}
}
