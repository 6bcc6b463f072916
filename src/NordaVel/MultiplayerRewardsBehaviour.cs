/*
 * Grants the local user's multiplayer rewards each time the state raises OnResults. The rewards
 * are fuel, coins (persisted through playerBehaviour), race points, a race count, and a win or a
 * loss.
 */
using NordaVel.Engine;
using UnityEngine;

namespace NordaVel
{
	public class MultiplayerRewardsBehaviour : BaseBehaviour
	{
		[SerializeField]
		protected PlayerBehaviour playerBehaviour;

		private Api server;
		private FuelState fuel;
		private PlayerState player;
		private MultiplayerGameState multiplayer;
		private Session session;

		protected override void Awake ()
		{
			server = Singleton<Api>.GetInstance();
			fuel = FuelState.GetInstance();
			player = PlayerState.GetInstance();
			multiplayer = Singleton<MultiplayerGameState>.GetInstance();
			session = Session.GetInstance();

			base.Awake();
		}

		protected override void CheckDependencies ()
		{
			base.CheckDependencies();
			IsAssigned(playerBehaviour);
			IsAssigned(server);
			IsAssigned(fuel);
			IsAssigned(player);
			IsAssigned(multiplayer);
			IsAssigned(session);
		}

		protected void OnEnable ()
		{
			multiplayer.OnResults += AddRewards;
		}

		protected void OnDisable ()
		{
			multiplayer.OnResults -= AddRewards;
		}

		private void AddRewards ()
		{
			int points = multiplayer.GetPlayersRacePoints(server.UserId);
			fuel.AddAmount(multiplayer.GetPlayersRaceFuel(server.UserId));
			playerBehaviour.AddCurrency(multiplayer.GetPlayersRaceCoins(server.UserId));
			playerBehaviour.Persist();

			player.AddPoints(points);
			player.AddMultiplayerRace();

			// Only a positive point total counts as a win, and zero or negative points record a
			// loss. Rewards are added again on every OnResults event received while enabled.
			if (0 < points)
			{
				player.AddWin();
				session.AddMultiplayerWin();
			}
			else
			{
				player.AddLose();
				session.AddMultiplayerLose();
			}
		}
	}
}
