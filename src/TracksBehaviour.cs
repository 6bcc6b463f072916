/*
 * Fills the track grid for a difficulty and handles buying tracks. SetDifficulty clears the
 * container and adds one tile per track: an unlocked track opens its detail screen, a locked track
 * the player can afford asks to confirm the purchase, and any other locked track offers the shop.
 * A purchase goes through the server when the player is authenticated and is recorded only locally
 * otherwise. A successful unlock saves the player and rebuilds the grid, so all tiles reflect the
 * new state and balance. Awake fetches the server and sales singletons; analytics is read from the
 * tracker in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using NordaVel;
using NordaVel.Engine;
using Tracking;

public class TracksBehaviour : MonoBehaviour 
{
	public TracksListBehaviour tracksList;
	public PlayerBehaviour player;
	public DifficultiesBehaviour difficulties;
	public PopupsBehaviour popups;
	public GameObject tile;
	public GameObject lockedTile;
	public GameObject container;
	public MenuStateMachine machine;
	public GameObject loadingAnimation;
	public AnalyticsInitializer tracker;
	
	[Header("Popup messages")]
	[SerializeField, TextArea(3, 20)]
	private string insufficientFundsMessage;
	[SerializeField, TextArea(3, 20)]
	private string unlockingTrackMessage;
	[SerializeField, TextArea(3, 20)]
	private string failedUnlockingMessage;

	private Api server;
	private Analytics analytics;
	private Sales sales;

	void Awake()
	{
		server	= Singleton<Api>.GetInstance();
		sales 	= Singleton<Sales>.GetInstance();
	}

	void Start ()
	{
		analytics = tracker.analytics;
	}

	public void SetDifficulty(uint difficultyId)
	{
		// Reads the child count once. Destroy takes effect at the end of the frame, so GetChild(i)
		// still finds every old tile during the loop.
		var children = container.transform.childCount;
		
		for (var i = 0; i < children; i++)
		{
			Destroy(container.transform.GetChild(i).gameObject);
		}

		foreach (var track in tracksList.getTracks(difficultyId))
		{
			CreateTile(track, difficultyId);
		}
	}

	protected GameObject CreateTile(TrackData track, uint difficultyId)
	{
		GameObject iTile;
		// The price depends only on the difficulty. The checks run in order: already unlocked,
		// then affordable, then locked.
		var price = GetTrackPrice(difficultyId);

		if (player.HasUnlockedTrack(track.id))
		{
			iTile = CreateTrackTile(track);
		}
		else if (player.HasCurrency(price.value))
		{
			iTile = CreateBuyTrackTile(track, price);
		}
		else
		{
			iTile = CreateLockedTrackTile(track, price);
		}

		AppendTile(iTile);

		return iTile;
	}

	protected GameObject CreateTrackTile(TrackData track)
	{
		var instance 	= Instantiate(tile);
		var behaviour 	= instance.GetComponent<TrackTileBehaviour>();
		// The personal best becomes a TrackTime, so a value of zero or less shows no trophy.
		var personalBest = player.GetTrackStats(track.scene).personalBest;

		behaviour.SetName(track.name);
		behaviour.SetSize(2);
		behaviour.SetSprites(track.tile, track.pressedTile);
		behaviour.SetTrophy(new TrackTime(personalBest), track.trophyTimes);

		var button = instance.GetComponent<Button>();

		// Clears listeners added at runtime; listeners set in the Inspector are kept.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() =>
		{
			machine.TrackDetail(track.id);
		});

		return instance;
	}

	protected GameObject CreateBuyTrackTile(TrackData track, TrackPrice price)
	{
		var instance 	= Instantiate(lockedTile);
		var behaviour 	= instance.GetComponent<LockedTileBehaviour>();

		behaviour.SetRequirement(price);
		behaviour.SetSprites(track.tile, track.pressedTile);
		
		var button = instance.GetComponent<Button>();

		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() =>
		{
			popups.OpenConfirm(unlockingTrackMessage, () => UnlockTile(track), () => popups.CloseConfirm());
		});

		return instance;
	}

	protected GameObject CreateLockedTrackTile(TrackData track, TrackPrice price)
	{
		var instance 	= Instantiate(lockedTile);
		var behaviour 	= instance.GetComponent<LockedTileBehaviour>();

		behaviour.SetRequirement(price);
		behaviour.SetSprites(track.tile, track.pressedTile);
		// This tile uses LockedTileBehaviour's own click hook, not its Button. A click opens the
		// shop prompt and passes the missing price to sales.
		behaviour.SetOnClick(() => {
			popups.OpenConfirm(insufficientFundsMessage, () => machine.EnterShop(), () => popups.CloseConfirm());
			sales.SetInsufficientFundsNow(price.value);
		});

		return instance;
	}

	protected void AppendTile(GameObject tile)
	{
		tile.gameObject.SetActive(true);
		// worldPositionStays false keeps the prefab's local layout relative to the container.
		tile.transform.SetParent(container.transform, false);
	}

	protected void UnlockTile(TrackData track)
	{
		var price = GetTrackPrice(track.difficultyId);

		// The loading animation stays on until UnlockTrackCompleted answers. Without
		// authentication the unlock is only applied locally.
		loadingAnimation.SetActive(true);

		if (server.authenticated)
		{
			server.UnlockTrack((uint) track.id, price.value, (response) => UnlockTrackCompleted(response, track, price));
		}
		else
		{
			loadingAnimation.SetActive(false);
			PersistUnlockedTrack(track, price);
		}
	}

	protected void UnlockTrackCompleted(Response response, TrackData track, TrackPrice price)
	{
		loadingAnimation.SetActive(false);

		// Only status 201 counts as success. Any other code offers a retry that calls UnlockTile
		// again, and logs the code to analytics.
		if (response.code == 201)
		{
			PersistUnlockedTrack(track, price);
		}
		else
		{
			popups.OpenConfirm(failedUnlockingMessage, () => UnlockTile(track), () => popups.CloseConfirm());
			analytics.LogException("Failed to unlock track " + response.code, false);
		}
	}

	protected void PersistUnlockedTrack(TrackData track, TrackPrice price)
	{
		// Records the unlock with the price paid and saves it. The grid is then rebuilt for the
		// track's difficulty, so affordability is checked again for every tile.
		player.UnlockTrack(track.id, price.value);
		player.Persist();

		SetDifficulty(track.difficultyId);
	}

	protected TrackPrice GetTrackPrice(uint difficulty)
	{
		return difficulties.GetTrackPrice(difficulty);
	}
}
