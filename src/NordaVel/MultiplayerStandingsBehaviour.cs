/*
 * Shows the local user's place and the number of players in the room. The display is refreshed on
 * enable and on every player update from the multiplayer state.
 */
using NordaVel.Engine;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel
{
	public class MultiplayerStandingsBehaviour : BaseBehaviour
	{
		[SerializeField]
		protected Text display;

		[SerializeField]
		protected string format;

		private Api server;
		private MultiplayerGameState state;
		private byte position;
		private byte count;

		protected override void Awake ()
		{
			server = Singleton<Api>.GetInstance();
			state = Singleton<MultiplayerGameState>.GetInstance();

			base.Awake();
		}

		protected override void CheckDependencies ()
		{
			base.CheckDependencies();
			IsAssigned(display);
			IsAssigned(server);
			IsAssigned(state);
		}

		protected void OnEnable ()
		{
			InitDisplay();
			state.OnPlayerUpdate += StandingsChange;
		}

		protected void OnDisable ()
		{
			state.OnPlayerUpdate -= StandingsChange;
		}

		protected void InitDisplay ()
		{
			StandingsChange(state.GetPlayers());
		}

		protected void StandingsChange (LobbyPlayer[] players)
		{
			LobbyPlayer player = Array.Find(players, FindPlayer);
            byte placed = (byte) Array.FindAll(players, Placed).Length;

			position = player != null ? player.position : (byte) 0;
            // An unplaced user is shown right after those already placed. Example: with four
            // players, two placed and the user unplaced, the position is 3 and the count 4. With
            // nobody placed the position stays 0 and shows as a dash.
            position = (0 < placed && position == 0) ? (byte) (placed + 1) : position;
            
            count = (byte) players.Length;

            // The format string takes the position as {0} and the player count as {1}.
            display.text = string.Format(format, FormatNumber(position), FormatNumber(count));
		}

		protected string FormatNumber (byte number)
		{
			return number == 0 ? "-" : number.ToString();
		}

		protected bool FindPlayer (LobbyPlayer player)
		{
			return server.UserId == player.id;
		}

		protected bool Placed (LobbyPlayer player)
		{
			return player.position != 0;
		}
	}
}
