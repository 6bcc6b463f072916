/*
 * Sends a trophies-seen request through the Api singleton and reports progress through three
 * optional callbacks: OnRequest before sending, then OnSeen when the response code is CREATED, or
 * OnSeenFailed for any other code.
 */
using System;
using NordaVel;
using NordaVel.Engine;
using UnityEngine;

namespace NordaVel
{
	public class ServerTrophiesSeenBehaviour : BaseBehaviour
	{
		private Api server;
		public Action OnRequest;
		public Action OnSeen;
		public Action OnSeenFailed;

		protected override void Awake()
		{
			server = Singleton<Api> .GetInstance ();
			base.Awake();
		}

		protected override void CheckDependencies()
		{
			base.CheckDependencies ();
			IsAssigned (server);
		}

		public void TrophiesSeen()
		{
			if (OnRequest != null) {
				OnRequest ();
			}

			server.TrophiesSeen (Seen);
		}

		protected void Seen(Response response)
		{
			if (response.code == ResponseCode.CREATED) {
				if (OnSeen != null) {
					OnSeen ();
				}
			} else {
				if (OnSeenFailed != null) {
					OnSeenFailed ();
				}
			}
		}
	}
}
