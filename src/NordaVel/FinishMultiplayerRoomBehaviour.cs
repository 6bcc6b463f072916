/*
 * Tells the server that a multiplayer room is finished and turns the returned results into
 * MultiplayerResult entries in the shared state. Failed requests are retried after a delay. The
 * finished flag turns true once no further request is pending, whether the room closed or every
 * attempt failed, so callers should also watch OnFail.
 */
using System;
using System.Collections.Generic;
using NordaVel.Engine;
using UnityEngine;
using System.Collections;

namespace NordaVel
{
	public class FinishMultiplayerRoomBehaviour : BaseBehaviour
	{
		// Attempts
		private byte maxRetries = 2;
		private float delay = 5f;

		private Api server;
		private MultiplayerGameState multiplayer;
		private Dictionary<uint, MultiplayerResult> results;

		private bool draw;
		private byte retries;

		public Action OnFail;

		public bool finished { get; private set; }

		protected override void Awake ()
		{
			server = Singleton<Api>.GetInstance();
			multiplayer = Singleton<MultiplayerGameState>.GetInstance();
			results = new Dictionary<uint, MultiplayerResult>();
			finished = false;
			draw = false;

			base.Awake();
		}

		protected override void CheckDependencies ()
		{
			base.CheckDependencies();
			IsAssigned(server);
			IsAssigned(multiplayer);
			IsAssigned(results);
		}

		public void FinishRoom ()
		{
			retries = 0;
			finished = false;
			server.FinishRoom(multiplayer.GetRoomId(), FinishedRoom);
		}

		protected IEnumerator RetryFinishRoomAfterDelay ()
		{
			yield return new WaitForSeconds(delay);
			server.FinishRoom(multiplayer.GetRoomId(), FinishedRoom);
		}

		protected void FinishedRoom (Response response)
		{
			if (response.code != ResponseCode.OK && response.code != ResponseCode.CREATED)
			{
				// The post-increment compares the old count. Failures at 0 and 1 retry, and the
				// third failure gives up because 2 < 2 is false, so at most three requests are
				// sent, each retry five seconds after the last failure.
				if (retries++ < maxRetries)
				{
					StartCoroutine(RetryFinishRoomAfterDelay());
				}
				else
				{
					finished = true;

					if (OnFail != null)
					{
						OnFail();
					}
				}
				return;
			}

			RoomFinishResponseData data = JsonUtility.FromJson<RoomFinishResponseData>(response.body);

			draw = true;
			results.Clear();

			// A draw means every result is a DNF, and an empty list also counts as a draw. This
			// runs in its own loop first because Result reads draw.
			for (int i = 0; i < data.results.Length; i++)
			{
				draw = draw && data.results[i].dnf;
			}

			for (int i = 0; i < data.results.Length; i++)
			{
				results.Add((uint) data.results[i].user.id, Result(data.results[i]));
			}

			multiplayer.SetResults(results, data.world_rank, data.national_rank);

			finished = true;
		}

		protected MultiplayerResult Result (RoomResultResponseData serverResult)
		{
			int playerId = serverResult.user.id;
			long time = serverResult.time;
			int pos = draw ? 0 : serverResult.place;

			return new MultiplayerResult((uint) playerId, time, (byte) pos, serverResult.race_points, serverResult.total_points, serverResult.race_fuel, serverResult.race_coins);
		}
	}
}
