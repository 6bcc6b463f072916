/*
 * Keeps the lobby title in step with the multiplayer state. Each subscribed event, whatever it
 * carries, just calls SetTitle, which reads the full, started and finished flags afresh. Nothing
 * sets the title on enable, so it keeps its previous text until the first event arrives.
 */
using NordaVel.Engine;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel
{
	public class LobbyTitleBehaviour : BaseBehaviour
	{
		[SerializeField]
		protected string waitingForPlayers;

		[SerializeField]
		protected string startCountdown;

		[SerializeField]
		protected string raceInProgress;

		[SerializeField]
		protected string raceEnded;

		[SerializeField]
		protected Text title;

		private MultiplayerGameState multiplayer;

		protected override void Awake ()
		{
			multiplayer = Singleton<MultiplayerGameState>.GetInstance();
			base.Awake();
		}

		protected override void CheckDependencies ()
		{
			base.CheckDependencies();
			IsAssigned(title);
			IsAssigned(multiplayer);
		}

		protected void OnEnable ()
		{
			// Handlers are added here and removed in OnDisable, so events raised while this object
			// is disabled leave the title unchanged.
			multiplayer.OnLobbySize += LobbySize;
			multiplayer.OnFullLobby += FullLobby;
			multiplayer.OnStartRace += StartRace;
			multiplayer.OnRaceInProgress += RaceInProgress;
			multiplayer.OnEndRace += EndRace;
			multiplayer.OnResults += Results;
		}

		protected void OnDisable ()
		{
			multiplayer.OnLobbySize -= LobbySize;
			multiplayer.OnFullLobby -= FullLobby;
			multiplayer.OnStartRace -= StartRace;
			multiplayer.OnRaceInProgress -= RaceInProgress;
			multiplayer.OnEndRace -= EndRace;
			multiplayer.OnResults -= Results;
		}

		private void LobbySize (byte size)
		{
			SetTitle();
		}
		
		private void FullLobby ()
		{
			SetTitle();
		}
		
		private void StartRace (int trackId)
		{
			SetTitle();
		}
		
		private void RaceInProgress ()
		{
			SetTitle();
		}
		
		private void EndRace ()
		{
			SetTitle();
		}
		
		private void Results ()
		{
			SetTitle();
		}

		/// <summary>
		/// Only four flag combinations have a text: none set, full only, full and started, and all
		/// three. Any other mix, such as started without full, falls through to the fixed fallback
		/// title.
		/// </summary>
		private void SetTitle ()
		{
			bool isFull = multiplayer.IsFull();
			bool isStarted = multiplayer.IsStarted();
			bool isFinished = multiplayer.IsFinished();

			if (!isFull && !isStarted && !isFinished)
			{
				title.text = waitingForPlayers;
				return;
			}

			if (isFull && !isStarted && !isFinished)
			{
				title.text = startCountdown;
				return;
			}

			if (isFull && isStarted && !isFinished)
			{
				title.text = raceInProgress;
				return;
			}

			if (isFull && isStarted && isFinished)
			{
				title.text = raceEnded;
				return;
			}

			title.text = "Multiplayer lobby";
		}
	}
}
