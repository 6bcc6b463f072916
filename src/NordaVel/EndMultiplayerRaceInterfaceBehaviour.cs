/*
 * Drives the end-of-race and lobby screens of a multiplayer race. When endRace reports that the
 * session has ended, EndMultiplayer tells the state machine and fills the splash screen with the
 * before and after values. The splash screen's OnDone then starts the Lobby coroutine, which shows
 * the end screen, reloads the lobby, waits for the end screen's AnimateIn and a set pause, and
 * only then shows race points. Activate and Deactivate pair a reference resolution change with
 * showing or hiding this object.
 */
using UnityEngine;
using UnityEngine.UI;
using NordaVel.Engine;
using Race;
using System.Collections;

namespace NordaVel
{
	public class EndMultiplayerRaceInterfaceBehaviour : BaseBehaviour
	{
		[SerializeField]
		protected CanvasScaler scaler;

		[SerializeField]
		protected EndRaceManager endRace;

		[SerializeField]
		protected RaceStateMachineBehaviour machine;

		[SerializeField]
		protected LoaderBehaviour loader;

		[SerializeField]
		protected LobbyBehaviour lobby;

		[SerializeField]
		protected MultiplayerSplashScreen splashScreen;

		[SerializeField]
		protected EndScreen endScreen;

		[SerializeField]
		protected float waitBeforeRacePoints;

		private MultiplayerGameState multiplayer;

		protected override void Awake ()
		{
			// The serialized reference is replaced by a fresh copy, so every later use, including
			// the OnDone listener, goes to the copy under this object. Parenting with
			// worldPositionStays false keeps its local layout values.
			splashScreen = Instantiate(splashScreen.gameObject).GetComponent<MultiplayerSplashScreen>();
			splashScreen.transform.SetParent(transform, false);
			
			// Sibling index 1 makes it the second child, and that sets its draw order among the
			// other UI children.
			splashScreen.transform.SetSiblingIndex(1);

			multiplayer = Singleton<MultiplayerGameState>.GetInstance();
			base.Awake();
		}

		protected override void CheckDependencies ()
		{
			base.CheckDependencies();
			IsAssigned(endRace);
			IsAssigned(machine);
			IsAssigned(loader);
			IsAssigned(lobby);
			IsAssigned(splashScreen);
			IsAssigned(endScreen);
			IsAssigned(multiplayer);
		}

		protected void OnEnable ()
		{
			endRace.OnMultiplayerEndRace.AddListener(EndRace);
			endRace.OnMultiplayerEnd.AddListener(EndMultiplayer);
			splashScreen.OnDone.AddListener(PlayLobbyAnimation);
		}

		protected void OnDisable ()
		{
			endRace.OnMultiplayerEndRace.RemoveListener(EndRace);
			endRace.OnMultiplayerEnd.RemoveListener(EndMultiplayer);
			splashScreen.OnDone.RemoveListener(PlayLobbyAnimation);
		}

		public void Activate ()
		{
			gameObject.SetActive(true);

			// Only wide screens switch the reference resolution; Deactivate restores the other value
			// under the same test.
			if (Screen.width > 1280)
			{
				// Example: at 1920 pixels wide the reference becomes 800 by 600, while at exactly
				// 1280 it stays as it was.
				scaler.referenceResolution = new Vector2(800, 600);
			}

			scaler.enabled = true;
		}

		public void Deactivate ()
		{
			gameObject.SetActive(false);

			if (Screen.width > 1280)
			{
				scaler.referenceResolution = new Vector2(1280, 768);
			}

			scaler.enabled = false;
		}

		protected void EndRace ()
		{
			machine.Trigger("Lobby");
		}

		protected void EndMultiplayer (MultiplayerEndData data)
		{
			machine.EndMultiplayer();
			PlaySplashAnimation(data);
		}

		public void ShowInterface ()
		{
			Activate();

			endScreen.Prepare();

			lobby.FinalResults();
		}

		public void ShowLobby ()
		{
			Activate();

			endScreen.Reset();

			lobby.RunningResults();
		}

		public void HideInterface ()
		{
			Deactivate();
		}

		public void BackToMenu ()
		{
			// The flag must be cleared before leaving, because MultiplayerGapBehaviour only
			// subscribes to its trigger while the track counts as loaded.
			multiplayer.SetTrackLoaded(false);
			loader.LoadLevel("mainMenu");
		}

		public void RestartRace ()
		{
			loader.Reload();
		}

		protected void PlaySplashAnimation (MultiplayerEndData data)
		{
			splashScreen.Activate(
				data.placement,
				data.worldBefore, data.worldAfter,
				data.nationalBefore, data.nationalAfter,
				data.worldPlayers, data.nationalPlayers,
				data.nationalFlag,
				data.coinsBefore, data.coinsAfter,
				data.fuelBefore, data.fuelAfter
			);
		}

		public void PlayLobbyAnimation ()
		{
			StartCoroutine(Lobby());
		}

		protected IEnumerator Lobby ()
		{
			endScreen.Activate();
			lobby.Reload();

			machine.Trigger("Lobby");

			// Yielding the Coroutine waits until AnimateIn has finished before the pause below
			// starts, and WaitForSeconds uses scaled time.
			yield return endScreen.StartCoroutine("AnimateIn");

			yield return new WaitForSeconds(waitBeforeRacePoints);

			lobby.DisplayRacePoints();
		}
	}
}
