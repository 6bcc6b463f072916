using NordaVel.Engine;
using UnityEngine;

namespace NordaVel
{
	[RequireComponent(typeof(GapController))]
	[RequireComponent(typeof(FetchMultiplayerTimesBehaviour))]
	public class MultiplayerGapBehaviour : BaseBehaviour
	{
		private GapController controller;
		private FetchMultiplayerTimesBehaviour downloader;
		private MultiplayerGameState state;
		
		protected override void Awake ()
		{
			controller = GetComponent<GapController>();
			downloader = GetComponent<FetchMultiplayerTimesBehaviour>();
			state = Singleton<MultiplayerGameState>.GetInstance();
			
			base.Awake();
		}
		
		protected override void CheckDependencies ()
		{
			base.CheckDependencies();
			IsAssigned(controller);
			IsAssigned(downloader);
			IsAssigned(state);
		}
		
		/// <summary>
		/// The FetchTimes subscription only happens when a track is loaded.
		/// </summary>
		protected void OnEnable ()
		{
			if (!state.IsTrackLoaded())
			{
				return;
			}

			controller.OnTriggered += downloader.FetchTimes;
		}
		
		protected void OnDisable ()
		{
			// Unsubscribes whatever IsTrackLoaded says now, since it may have changed since
			// OnEnable; removing a handler that was never added does nothing.
			controller.OnTriggered -= downloader.FetchTimes;
		}
	}
}
