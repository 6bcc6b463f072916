/*
 * Fills the four trophy showcase items with the player's seen counts when enabled and, if the
 * player has pending trophies, asks the server to mark them seen. A loading object is shown while
 * the request runs. On success the pending counts are shown and each category is marked seen
 * locally; on failure the loading object is only hidden.
 */
using NordaVel;
using NordaVel.Engine;
using UnityEngine;

namespace NordaVel
{
	public class ShowCaseBehaviour : BaseBehaviour
	{
		[SerializeField]
		private ShowCaseItemBehaviour bronzeTrophy;
		[SerializeField]
		private ShowCaseItemBehaviour silverTrophy;
		[SerializeField]
		private ShowCaseItemBehaviour goldTrophy;
		[SerializeField]
		private ShowCaseItemBehaviour platinumTrophy;
		[SerializeField]
		private ServerTrophiesSeenBehaviour server;
		[SerializeField]
		private GameObject loading;

		private PlayerState player;

		protected override void Awake()
		{
			player = PlayerState.GetInstance ();
			base.Awake ();
		}

		protected override void CheckDependencies()
		{
			base.CheckDependencies ();
			IsAssigned (bronzeTrophy);
			IsAssigned (silverTrophy);
			IsAssigned (goldTrophy);
			IsAssigned (platinumTrophy);
			IsAssigned (server);
			IsAssigned (loading);
			IsAssigned (player);
		}

		protected void OnEnable()
		{
			Trophies trophies = player.GetTrophies ();
			bronzeTrophy.SetEarned ((byte)trophies.bronze.seen);
			silverTrophy.SetEarned ((byte)trophies.silver.seen);
			goldTrophy.SetEarned ((byte)trophies.gold.seen);
			platinumTrophy.SetEarned ((byte)trophies.platinum.seen);

			server.OnRequest += ShowLoading;
			server.OnSeen += TrophiesSeen;
			// Handlers are attached before Pendings runs, because the request raises OnRequest at
			// once and that event must reach ShowLoading.
			server.OnSeenFailed += HideLoading;

			Pendings ();
		}

		protected void Pendings()
		{
			if (player.GetTrophies ().hasPendings) {
				server.TrophiesSeen ();
			}
		}

		protected void OnDisable()
		{
			server.OnRequest -= ShowLoading;
			server.OnSeen -= TrophiesSeen;
			server.OnSeenFailed -= HideLoading;
		}

		protected void TrophiesSeen()
		{
			HideLoading ();

			Trophies trophies = player.GetTrophies ();
			// Pending counts are read before the Seen calls below, which run only after the server
			// confirms.
			bronzeTrophy.SetPending ((byte)trophies.bronze.pending);
			silverTrophy.SetPending ((byte)trophies.silver.pending);
			goldTrophy.SetPending ((byte)trophies.gold.pending);
			platinumTrophy.SetPending ((byte)trophies.platinum.pending);

			trophies.bronze.Seen ();
			trophies.silver.Seen ();
			trophies.gold.Seen ();
			trophies.platinum.Seen ();
		}

		protected void ShowLoading()
		{
			loading.SetActive (true);
		}

		protected void HideLoading()
		{
			loading.SetActive (false);
		}
	}
}
