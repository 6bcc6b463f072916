/*
 * Drives the garage screen where the player picks a decal, colors and an addon for the car body,
 * wheels and helmet, previewing each choice, buying locked items and saving the result. Start
 * loads unlocked items and the saved customization from the server when the player state lacks
 * them, and ApplySkins then paints the three FormulaSkin objects and opens the part list. After
 * that, each screen rebuilds the shared button bar and rewires the back and accept buttons, and
 * most screen changes run only once an interstitial ad closes. currentPart routes every preview
 * and selection to the events and skin of the part being edited, and an id-keyed texture cache is
 * emptied whenever the kind of item browsed changes. Leaving sends the skins to the persister only
 * when something was confirmed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using NordaVel.Engine;
using NordaVel.Adverts;

namespace NordaVel.Customizations {

	/// <summary>
	/// Confirmed choices reach the FormulaSkin objects through the onSelect events and through
	/// texture fields set directly on the skins, and GetSkins reads them back from those skins.
	/// </summary>
	public class CustomizationInterface : BaseBehaviour {

		[SerializeField]
		private LoaderBehaviour loader;

		[SerializeField]
		private GameObject loading;

		[SerializeField]
		private ErrorPopupBehaviour errorPopup;

		[SerializeField]
		private BasePopupBehaviour persistFailedPopup;

		[SerializeField]
		private BasePopupBehaviour fetchFailedPopup;

		[SerializeField]
		private Fade overlay;

		[SerializeField]
		private PlayerBehaviour player;

		[SerializeField]
		private CustomizationDatabase database;

		[SerializeField]
		private Button backButton;

		[SerializeField]
		private Text backButtonText;

		[SerializeField]
		private Button acceptButton;

		[SerializeField]
		private Text acceptButtonText;

		[SerializeField]
		private GameObject acceptButtonIcon;

		[SerializeField]
		private CustomizationBar bar;

		[SerializeField]
		private FormulaSkin carBodySkin;

		[SerializeField]
		private FormulaSkin wheelsSkin;

		[SerializeField]
		private FormulaSkin helmetSkin;

		/// <summary>
		/// Listed on the first screen in array order; GetPart returns the first entry of a type or
		/// null when none matches, and ApplySkin and ShowDecalColors index its colors array by skin
		/// color position.
		/// </summary>
		[Header("Parts selection")]

		[SerializeField]
		private Part[] parts;

		[SerializeField]
		private GameObject partPrefab;

		[Header("Car decal selection")]

		[SerializeField]
		private CarDecal[] singleColorCarDecals;

		[SerializeField]
		private CarDecal[] doubleColorCarDecals;

		[SerializeField]
		private CarDecal[] tripleColorCarDecals;
		[SerializeField]
		private CarDecal[] wheelsDecals;

		[SerializeField]
		private CarDecal[] helmetDecals;

		[SerializeField]
		private GameObject colorsCountPrefab;

		[SerializeField]
		private GameObject ownedDecalPrefab;

		[SerializeField]
		private GameObject buyDecalPrefab;
		/// <summary>
		/// Body decal arrays keyed by the number shown on the color count buttons: 1, 2 and 3 map
		/// to the single, double and triple arrays. ApplySkins looks up colors.Length - 1, and the
		/// decal colors back action looks up GetColorsCount() - 1, so a body skin with 3 colors
		/// opens the double array.
		/// </summary>
		private Dictionary<byte, CarDecal[]> carDecals;
		/// <summary>
		/// Decal last previewed; DecalTextureLoaded shows an arriving texture only while its decal
		/// is still this one.
		/// </summary>
		private CarDecal previewDecal;
		/// <summary>
		/// Decals whose textures were requested and have not arrived yet, in request order; each
		/// arriving texture belongs to the first of them.
		/// </summary>
		private Queue<CarDecal> requestedDecals = new Queue<CarDecal>();

		/// <summary>
		/// Kind of items whose textures the cache holds; body decals are split by color count, so
		/// switching between body decal arrays also empties the cache.
		/// </summary>
		protected enum CachedTypes {
			None,
			CarDecalR,
			CarDecalRG,
			CarDecalRGB,
			HelmetDecal,
			WheelsDecal,
			CarAddon,
			HelmetAddon,
			WheelsAddon
		}
		/// <summary>
		/// Changed only by PrepareCache; starting at None means the first request for a real kind
		/// clears the empty cache and records that kind.
		/// </summary>
		private CachedTypes cachedType;
		/// <summary>
		/// Decal and addon textures by id, filled by arriving previews and by SelectDecal and
		/// SelectAddon, and emptied by ClearCache when the browsed kind changes and after a
		/// successful save.
		/// </summary>
		private Dictionary<uint, Texture2D> cache;

		// Decal events
		public PreviewDecalEvent onPreviewCarDecal;
		public CarDecalEvent onSelectCarDecal;
		public PreviewDecalEvent onPreviewWheelsDecal;
		public CarDecalEvent onSelectWheelsDecal;
		public PreviewDecalEvent onPreviewHelmetDecal;
		public CarDecalEvent onSelectHelmetDecal;

		[Header("Decal color selection")]

		[SerializeField]
		private GameObject decalColorPrefab;

		[Header("Color selection")]

		[SerializeField]
		private DyesCollection dyes;

		[SerializeField]
		private GameObject ownedColorPrefab;

		[SerializeField]
		private GameObject buyColorPrefab;

		// Color events
		public ColorEvent onPreviewCarColor;
		public DyeEvent onSelectCarColor;
		public ColorEvent onPreviewWheelsColor;
		public DyeEvent onSelectWheelsColor;
		public ColorEvent onPreviewHelmetColor;
		public DyeEvent onSelectHelmetColor;

		[Header("Addon selection")]

		[SerializeField]
		private Addon[] carAddons;

		[SerializeField]
		private Addon[] wheelsAddons;

		[SerializeField]
		private Addon[] helmetAddons;

		[SerializeField]
		private GameObject addonPrefab;

		[SerializeField]
		private GameObject ownedAddonPrefab;

		[SerializeField]
		private GameObject buyAddonPrefab;
		/// <summary>
		/// Addon counterpart of previewDecal, compared by reference in AddonTextureLoaded.
		/// </summary>
		private Addon previewAddon;
		/// <summary>
		/// Addon counterpart of requestedDecals; it is kept apart from the decal queue because the
		/// database reports addon textures through a separate event.
		/// </summary>
		private Queue<Addon> requestedAddons = new Queue<Addon>();

		// Addon events
		public PreviewAddonEvent onPreviewCarAddon;
		public AddonEvent onSelectCarAddon;
		public PreviewAddonEvent onPreviewWheelsAddon;
		public AddonEvent onSelectWheelsAddon;
		public PreviewAddonEvent onPreviewHelmetAddon;
		public AddonEvent onSelectHelmetAddon;

		private PlayerState playerState;

		private AdManager adverts;

		private Sales sales;

		[Header("Server")]

		[SerializeField]
		private UnlockedFetcher unlockedFetcher;

		[SerializeField]
		private CustomizationFetcher customizationFetcher;

		[SerializeField]
		private CustomizationPersister customizationPersister;

		[SerializeField]
		private DecalPurchaser decalPurchaser;

		[SerializeField]
		private ColorPurchaser colorPurchaser;

		[SerializeField]
		private AddonPurchaser addonPurchaser;

		[Header("Texts")]

		[SerializeField]
		private string backToMenu = "back to menu";

		[SerializeField]
		private string back = "back";

		[SerializeField]
		private string confirm = "confirm";

		/// <summary>
		/// Accept button label for locked items; {0} receives the text of the item's GetPrice().
		/// </summary>
		[SerializeField]
		private string buy = "buy for {0}";

		/// <summary>
		/// Set by each confirmed decal, color or addon, including those confirmed after a purchase;
		/// BackToMenu saves to the server only when it is true, and Start resets it.
		/// </summary>
		private bool pendingChanges = false;

		/// <summary>
		/// Part being edited; the preview, select and getter helpers branch on it and send nothing
		/// or return null for None, which ShowParts sets.
		/// </summary>
		private Parts currentPart;

		/// <summary>
		/// Builds the color count map and takes the shared singletons before the base Awake runs;
		/// the cache starts empty with kind None.
		/// </summary>
		protected override void Awake() {
			carDecals = new Dictionary<byte, CarDecal[]>();
			carDecals.Add(1, singleColorCarDecals);
			carDecals.Add(2, doubleColorCarDecals);
			carDecals.Add(3, tripleColorCarDecals);
			playerState = PlayerState.GetInstance();
			adverts = Singleton<AdManager>.GetInstance();
			sales = Singleton<Sales>.GetInstance();
			cache = new Dictionary<uint, Texture2D>();
			cachedType = CachedTypes.None;
			base.Awake();
		}

		/// <summary>
		/// Reports each required serialized reference and singleton through IsAssigned after the
		/// base checks.
		/// </summary>
		protected override void CheckDependencies() {
			base.CheckDependencies();
			IsAssigned(loader);
			IsAssigned(loading);
			IsAssigned(errorPopup);
			IsAssigned(this.backButton);
			IsAssigned(this.backButtonText);
			IsAssigned(this.acceptButton);
			IsAssigned(this.acceptButtonText);
			IsAssigned(this.acceptButtonIcon);
			IsAssigned(this.bar);
			IsAssigned(carBodySkin);
			IsAssigned(wheelsSkin);
			IsAssigned(helmetSkin);
			IsAssigned(player);
			IsAssigned(database);
			IsAssigned(playerState);
			IsAssigned(adverts);
			IsAssigned(sales);
			IsAssigned(this.partPrefab);
			IsAssigned(this.colorsCountPrefab);
			IsAssigned(this.ownedDecalPrefab);
			IsAssigned(this.buyDecalPrefab);
			IsAssigned(this.decalColorPrefab);
			IsAssigned(this.addonPrefab);
			IsAssigned(this.ownedAddonPrefab);
			IsAssigned(this.buyAddonPrefab);
			IsAssigned(unlockedFetcher);
			IsAssigned(customizationFetcher);
			IsAssigned(customizationPersister);
			IsAssigned(decalPurchaser);
			IsAssigned(colorPurchaser);
			IsAssigned(addonPurchaser);
		}

		/// <summary>
		/// OnDisable removes exactly these handlers, so the two lists must change together, or
		/// handlers would pile up across enable cycles.
		/// </summary>
		protected void OnEnable() {
			unlockedFetcher.onFetched += OnUnlocksFetched;
			unlockedFetcher.onFailed += OnFetchFailed;
			customizationFetcher.onFetched += OnCustomizationFetched;
			customizationFetcher.onFailed += OnFetchFailed;
			customizationPersister.onPersisted += PersistedCustomization;
			customizationPersister.onFailed += OnPersistFailed;
			decalPurchaser.onSuccess += OnDecalPurchase;
			decalPurchaser.onInsufficientFunds += InsufficientFunds;
			decalPurchaser.onFail += OnFailedPurchase;
			colorPurchaser.onSuccess += OnColorPurchase;
			colorPurchaser.onInsufficientFunds += InsufficientFunds;
			colorPurchaser.onFail += OnFailedPurchase;
			addonPurchaser.onSuccess += OnAddonPurchase;
			addonPurchaser.onInsufficientFunds += InsufficientFunds;
			addonPurchaser.onFail += OnFailedPurchase;
			database.OnDecalReady += DecalTextureLoaded;
			database.OnAddonReady += AddonTextureLoaded;
		}

		protected void OnDisable() {
			unlockedFetcher.onFetched -= OnUnlocksFetched;
			unlockedFetcher.onFailed -= OnFetchFailed;
			customizationFetcher.onFetched -= OnCustomizationFetched;
			customizationFetcher.onFailed -= OnFetchFailed;
			customizationPersister.onPersisted -= PersistedCustomization;
			customizationPersister.onFailed -= OnPersistFailed;
			decalPurchaser.onSuccess -= OnDecalPurchase;
			decalPurchaser.onInsufficientFunds -= InsufficientFunds;
			decalPurchaser.onFail -= OnFailedPurchase;
			colorPurchaser.onSuccess -= OnColorPurchase;
			colorPurchaser.onInsufficientFunds -= InsufficientFunds;
			colorPurchaser.onFail -= OnFailedPurchase;
			addonPurchaser.onSuccess -= OnAddonPurchase;
			addonPurchaser.onInsufficientFunds -= InsufficientFunds;
			addonPurchaser.onFail -= OnFailedPurchase;
			database.OnDecalReady -= DecalTextureLoaded;
			database.OnAddonReady -= AddonTextureLoaded;
		}

		/// <summary>
		/// Covers the screen, marks the customization tutorial done on the first visit, then runs
		/// the shortest load chain: unlocks, then the saved customization, then ApplySkins,
		/// skipping whatever the player state already holds.
		/// </summary>
		protected void Start() {
			overlay.ShowLoading();
			overlay.Solid();
			if (!player.tutorial.Customization()) {
				player.tutorial.CustomizationCompleted();
				player.Persist();
				adverts.StartWaiting();
			}
			if (!playerState.IsUnlockedCustomizationsLoaded()) {
				unlockedFetcher.Fetch();
			} else if (!playerState.IsCustomizationLoaded()) {
				customizationFetcher.Fetch();
			} else {
				ApplySkins();
			}
			// Nothing loaded at startup counts as an unsaved edit.
			pendingChanges = false;
		}

		/// <summary>
		/// Drops the dictionary's references first, so Resources.UnloadUnusedAssets can free the
		/// textures that nothing else still uses.
		/// </summary>
		private void ClearCache() {
			cache.Clear();
			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Stores the three unlock lists, then continues the Start chain with the customization
		/// fetch unless that is already loaded.
		/// </summary>
		private void OnUnlocksFetched(
			uint[] decals,
			uint[] colors,
			uint[] addons
		) {
			playerState.SetUnlockedDecals(decals);
			playerState.SetUnlockedColors(colors);
			playerState.SetUnlockedAddons(addons);
			if (!playerState.IsCustomizationLoaded()) {
				customizationFetcher.Fetch();
			} else {
				ApplySkins();
			}
		}

		private void OnCustomizationFetched(Customization loaded) {
			playerState.SetSkins(loaded);
			ApplySkins();
		}

		/// <summary>
		/// Shared by both fetchers; it hides the loading indicator and leaves the screen on the
		/// failure popup without applying skins.
		/// </summary>
		private void OnFetchFailed() {
			overlay.HideLoading();
			fetchFailedPopup.Open();
		}

		private Part GetPart(Parts type) {
			return parts.Where(x => x.type == type).FirstOrDefault();
		}

		/// <summary>
		/// Paints one part from saved data: the saved decal and addon are looked up by id in the
		/// given arrays (null when absent), each saved dye id goes to the part's color slot at the
		/// same index, and the stored textures are then pushed through the preview events.
		/// currentPart is set first because every preview helper routes on it.
		/// </summary>
		private void ApplySkin(
			Parts partType,
			Skin skin,
			FormulaSkin bodySkin,
			CarDecal[] decals,
			Addon[] addons,
			Texture2D decalTexture,
			Color[] colors,
			Texture2D addonTexture
		) {
			currentPart = partType;
			var part = GetPart(partType);
			var decal = decals.Where(x => x.GetId() == skin.decal).FirstOrDefault();
			bodySkin.SetDecal(decal);
			bodySkin.decalTexture = decalTexture;
			// skin.colors[i] is paired with part.colors[i] here and with colors[i] below, so both
			// arrays must be at least as long as skin.colors.
			for (int i = 0; i < skin.colors.Length; i += 1) {
				var dye = dyes.GetById(skin.colors[i]);
				bodySkin.SetCarColor(part.colors[i], dye);
			}
			var addon = addons.Where(x => x.id == skin.addon).FirstOrDefault();
			bodySkin.SetAddon(addon);
			bodySkin.addonTexture = addonTexture;

			// These previews use the textures and colors already held in
			// playerState.skinsTextures, not the cache.
			ApplyDecalPreview(decal, decalTexture);
			for (int i = 0; i < skin.colors.Length; i += 1) {
				PreviewColor(part.colors[i], colors[i]);
			}
			ApplyAddonPreview(addon, addonTexture);
		}

		private void ApplySkins() {
			overlay.HideLoading();
			var skins = playerState.GetSkins();
			var textures = playerState.skinsTextures;
			// The body color count chooses the decal array: 3 colors give key 2 and the double
			// array. Lengths 2 to 4 give keys 1 to 3; any other length has no entry, and the
			// indexer throws KeyNotFoundException.
			byte colorsCountKey =
				(byte)(skins.carBody.colors.Length - 1);
			ApplySkin(
				Parts.CarBody,
				skins.carBody,
				carBodySkin,
				carDecals[colorsCountKey],
				carAddons,
				textures.carBody.decal,
				textures.carBody.colors,
				textures.carBody.addon
			);
			ApplySkin(
				Parts.Wheels,
				skins.wheels,
				wheelsSkin,
				wheelsDecals,
				wheelsAddons,
				textures.wheels.decal,
				textures.wheels.colors,
				textures.wheels.addon
			);
			ApplySkin(
				Parts.Helmet,
				skins.helmet,
				helmetSkin,
				helmetDecals,
				this.helmetAddons,
				textures.helmet.decal,
				textures.helmet.colors,
				textures.helmet.addon
			);
			ShowPartsAfterAd();
			overlay.FadeOut();
		}

		private void ShowPartsAfterAd() {
			ShowAd(ShowParts);
		}

		/// <summary>
		/// Top level: resets currentPart to None so previews stop, lists one button per Part,
		/// points back at BackToMenu and hides the accept button.
		/// </summary>
		private void ShowParts() {
			currentPart = Parts.None;
			GameObject[] buttons = new GameObject[this.parts.Length];
			for (int i = 0; i < buttons.Length; i += 1) {
				buttons[i] = Instantiate(partPrefab);
				PartButton button = buttons[i].GetComponent<PartButton>();
				button.SetPart(this.parts[i]);
				// Clearing before adding keeps a new instance from carrying any listener set on
				// the prefab; the other button builders follow the same pattern.
				button.onClick.RemoveAllListeners();
				button.onClick.AddListener(PartSelectedAfterAd);
			}
			bar.SetItems(buttons);
			backButton.onClick.RemoveAllListeners();
			backButton.onClick.AddListener(BackToMenu);
			backButtonText.text = backToMenu;
			acceptButton.onClick.RemoveAllListeners();
			acceptButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// Every AfterAd wrapper goes through here: the screen change is passed as the close
		/// callback of an interstitial, so it runs only when the ad manager invokes that callback.
		/// </summary>
		private void ShowAd(Action onClose) {
			adverts.GetInterstitialAd(onClose).Show();
		}

		/// <summary>
		/// The clicked Part is captured in the closure, so it is still available when the ad
		/// closes.
		/// </summary>
		private void PartSelectedAfterAd(Part part) {
			ShowAd(() => { PartSelected(part); });
		}


		private void PartSelected(Part part) {
			if (part.type == Parts.CarBody) {
				ShowBodyPartAfterAd();
			} else if (part.type == Parts.Wheels) {
				ShowWheelsPartAfterAd();
			} else if (part.type == Parts.Helmet) {
				ShowHelmetPartAfterAd();
			} else {
				errorPopup.Open("Not implemented yet.");
			}
		}

		private void ShowBodyPartAfterAd() {
			ShowAd(ShowBodyPart);
		}

		/// <summary>
		/// The body screen first asks how many colors the decal has, with one button per carDecals
		/// key in dictionary enumeration order, each passing its count on. currentPart becomes
		/// CarBody so that the later decal list and previews target the body.
		/// </summary>
		private void ShowBodyPart() {
			var i = 0;
			GameObject[] buttons = new GameObject[this.carDecals.Keys.Count];
			foreach (byte colors in carDecals.Keys) {
				buttons[i] = Instantiate(colorsCountPrefab);
				ColorsCountButton button =
					buttons[i].GetComponent<ColorsCountButton>();
				button.SetCount(colors);
				button.onClick.RemoveAllListeners();
				button.onClick.AddListener(ColorsCountSelectedAfterAd);
				i += 1;
			}
			bar.SetItems(buttons);
			backButton.onClick.RemoveAllListeners();
			backButton.onClick.AddListener(ShowPartsAfterAd);
			backButtonText.text = back;
			acceptButton.onClick.RemoveAllListeners();
			acceptButton.gameObject.SetActive(false);
			currentPart = Parts.CarBody;
		}

		private void ShowWheelsPartAfterAd() {
			ShowAd(ShowWheelsPart);
		}

		/// <summary>
		/// currentPart must be set before ShowCarDecals, which reads the worn decal through
		/// GetSkin.
		/// </summary>
		private void ShowWheelsPart() {
			this.currentPart = Parts.Wheels;
			ShowCarDecals(this.wheelsDecals);
		}

		private void ShowHelmetPartAfterAd() {
			ShowAd(ShowHelmetPart);
		}

		private void ShowHelmetPart() {
			this.currentPart = Parts.Helmet;
			ShowCarDecals(this.helmetDecals);
		}

		private void ColorsCountSelectedAfterAd(byte count) {
			ShowAd(() => { ColorsCountSelected(count); });
		}

		/// <summary>
		/// A count outside 1 to 3 has no array; the KeyNotFoundException is caught and logged, and
		/// the bar stays as it was.
		/// </summary>
		private void ColorsCountSelected(byte count) {
			try {
				ShowCarDecals(carDecals[count]);
			} catch (KeyNotFoundException) {
				Debug.LogError(string.Format(
					"{0} is a wrong number of colors", count
				));
			}
		}

		/// <summary>
		/// Builds one button per decal: an owned prefab when playerState lists the id as unlocked,
		/// a buy prefab otherwise. Back goes through CarDecalsBack, and the accept button is left
		/// untouched until a decal is picked.
		/// </summary>
		private void ShowCarDecals(CarDecal[] decals) {
			CarDecalButton currentDecalButton = null;
			GameObject[] buttons = new GameObject[decals.Length];
			for (int i = 0; i < buttons.Length; i += 1) {
				if (playerState.IsDecalUnlocked(decals[i].GetId())) {
					buttons[i] = Instantiate(ownedDecalPrefab);
					OwnedDecalButton button =
						buttons[i].GetComponent<OwnedDecalButton>();
					button.SetDecal(decals[i]);
					button.onClick.RemoveAllListeners();
					button.onClick.AddListener(OwnedDecalSelectedAfterAd);
					// Compares with the decal the current skin wears; GetSkin needs currentPart to
					// be set already.
					if (decals[i].GetId() == GetSkin().GetDecal().GetId()) {
						currentDecalButton = button;
					}
				} else {
					buttons[i] = Instantiate(buyDecalPrefab);
					BuyDecalButton button =
						buttons[i].GetComponent<BuyDecalButton>();
					button.SetDecal(decals[i]);
					button.onClick.RemoveAllListeners();
					button.onClick.AddListener(BuyDecalSelectedAfterAd);
				}
			}
			bar.SetItems(buttons);
			backButton.onClick.RemoveAllListeners();
			backButton.onClick.AddListener(CarDecalsBack);
			backButtonText.text = back;
			
			// Opens with the worn decal selected by clicking its button; if the worn decal is not
			// unlocked or not in this array, nothing starts selected.
			if (currentDecalButton != null) {
				currentDecalButton.OnClick();
			}
		}

		/// <summary>
		/// Body decals were reached from the color count list, so back returns there; wheels and
		/// helmet decals were reached straight from the part list.
		/// </summary>
		private void CarDecalsBack() {
			

			if (currentPart == Parts.CarBody) {
				ShowBodyPartAfterAd();
			} else {
				ShowPartsAfterAd();
			}
		}

		/// <summary>
		/// A cached texture previews at once; otherwise the decal is queued and requested. Example:
		/// previewing A and then B before A's texture arrives caches A's texture without showing
		/// it, then shows B's texture when it arrives.
		/// </summary>
		private void PreviewDecal(CarDecal decal) {
			var id = decal.id;
			previewDecal = decal;
			if (cache.ContainsKey(id)) {
				ApplyDecalPreview(decal, cache[id]);
			} else {
				requestedDecals.Enqueue(decal);
				database.RequestDecalTexture(id);
			}
		}

		private void DecalTextureLoaded(Texture2D tex) {
			// Two requests for the same decal may both resolve, so the later one overwrites.
			var decal = requestedDecals.Dequeue();
			cache[decal.id] = tex;
			if (decal == previewDecal) {
				ApplyDecalPreview(decal, tex);
			}
		}

		/// <summary>
		/// Sends the decal, the texture and the current skin's colors to the edited part's preview
		/// event; with currentPart None nothing is sent.
		/// </summary>
		private void ApplyDecalPreview(CarDecal decal, Texture2D tex) {
			if (currentPart == Parts.CarBody) {
				onPreviewCarDecal.Invoke(decal, tex, GetSkin().GetColors());
			} else if (currentPart == Parts.Wheels) {
				onPreviewWheelsDecal.Invoke(decal, tex, GetSkin().GetColors());
			} else if (currentPart == Parts.Helmet) {
				onPreviewHelmetDecal.Invoke(decal, tex, GetSkin().GetColors());
			}
		}

		/// <summary>
		/// For the body, GetColorsCount 2, 3 and 4 give R, RG and RGB; any other count, and any
		/// part other than body, helmet or wheels, gives None.
		/// </summary>
		private CachedTypes DecalCache(Parts part, byte colors) {
			switch (part) {
			case Parts.CarBody:
				switch (colors) {
				case 2:
					return CachedTypes.CarDecalR;
				case 3:
					return CachedTypes.CarDecalRG;
				case 4:
					return CachedTypes.CarDecalRGB;
				default:
					return CachedTypes.None;
				}
			case Parts.Helmet:
				return CachedTypes.HelmetDecal;
			case Parts.Wheels:
				return CachedTypes.WheelsDecal;
			default:
				return CachedTypes.None;
			}
		}

		/// <summary>
		/// Keeps cached textures while the same kind is browsed; a different kind empties the cache
		/// and unloads unused assets before the new kind is recorded.
		/// </summary>
		private void PrepareCache(CachedTypes type) {
			if (cachedType == type) {
				return;
			}
			ClearCache();
			cachedType = type;
		}

		private void OwnedDecalSelectedAfterAd(CarDecal decal) {
			ShowAd(() => { OwnedDecalSelected(decal); });
		}

		/// <summary>
		/// The cache is prepared before previewing, so the texture the preview reads or requests
		/// belongs to a cache of the right kind.
		/// </summary>
		private void OwnedDecalSelected(CarDecal decal) {
			PrepareCache(
				DecalCache(decal.part, decal.GetColorsCount())
			);
			PreviewDecal(decal);
			// Back first restores the preview of the decal the skin still wears, then leaves the
			// list; UnityEvent listeners run in the order they were added.
			backButton.onClick.RemoveAllListeners();
			backButton.onClick.AddListener(DiscardCarDecal);
			backButton.onClick.AddListener(CarDecalsBack);
			backButtonText.text = back;
			acceptButton.gameObject.SetActive(true);
			acceptButton.onClick.RemoveAllListeners();
			acceptButton.onClick.AddListener(() => { ConfirmDecal(decal); });
			acceptButtonText.text = confirm;
			acceptButtonIcon.SetActive(false);
		}

		private void BuyDecalSelectedAfterAd(CarDecal decal) {
			ShowAd(() => { BuyDecalSelected(decal); });
		}

		private void BuyDecalSelected(CarDecal decal) {
			PrepareCache(
				DecalCache(decal.part, decal.GetColorsCount())
			);
			PreviewDecal(decal);
			backButton.onClick.RemoveAllListeners();
			backButton.onClick.AddListener(DiscardCarDecal);
			backButton.onClick.AddListener(CarDecalsBack);
			backButtonText.text = back;
			acceptButton.gameObject.SetActive(true);
			acceptButton.onClick.RemoveAllListeners();
			// Funds are checked locally first; with too few coins InsufficientFunds runs without
			// contacting the purchaser.
			acceptButton.onClick.AddListener(() => {
				if (player.HasCurrency(decal.price)) {
					BuyDecal(decal);
				} else {
					InsufficientFunds(decal.price);
				}
			});
			acceptButtonText.text = string.Format(
				buy, decal.GetPrice().ToString()
			);
			acceptButtonIcon.SetActive(true);
		}

		/// <summary>
		/// SelectDecal reads the texture from cache, loading it there at once when the preview's
		/// texture has not arrived yet.
		/// </summary>
		private void ConfirmDecal(CarDecal decal) {
			SelectDecal(decal);
			ApplyDecalColors();
			ShowDecalColorsAfterAd();
			pendingChanges = true;
		}

		/// <summary>
		/// Fires the edited part's select event, then gives that skin the cached texture, which is
		/// the same object the preview showed when it arrived in time.
		/// </summary>
		private void SelectDecal(CarDecal decal) {
			if (!cache.ContainsKey(decal.id)) {
				cache.Add(decal.id, database.GetDecalTexture(decal.id));
			}
			if (currentPart == Parts.CarBody) {
				onSelectCarDecal.Invoke(decal);
				carBodySkin.decalTexture = cache[decal.id];
			} else if (currentPart == Parts.Wheels) {
				onSelectWheelsDecal.Invoke(decal);
				wheelsSkin.decalTexture = cache[decal.id];
			} else if (currentPart == Parts.Helmet) {
				onSelectHelmetDecal.Invoke(decal);
				helmetSkin.decalTexture = cache[decal.id];
			}
		}

		/// <summary>
		/// Re-previews the current skin's colors by position: indexes 0 to 3 go to Main, Primary,
		/// Secondary and Tertiary, and indexes the skin lacks are skipped. Example: a skin with two
		/// colors previews Main and Primary only.
		/// </summary>
		private void ApplyDecalColors() {
			var skinColors = GetSkin().GetColors();
			if (1 <= skinColors.Length) {
				PreviewColor(CarColors.Main, skinColors[0]);
			}
			if (2 <= skinColors.Length) {
				PreviewColor(CarColors.Primary, skinColors[1]);
			}
			if (3 <= skinColors.Length) {
				PreviewColor(CarColors.Secondary, skinColors[2]);
			}
			if (4 <= skinColors.Length) {
				PreviewColor(CarColors.Tertiary, skinColors[3]);
			}
		}

		/// <summary>
		/// Returns the preview to the decal the skin still wears, going through the normal preview
		/// path if the cache lacks its texture.
		/// </summary>
		private void DiscardCarDecal() {
			if (currentPart == Parts.CarBody) {
				PreviewDecal(carBodySkin.GetDecal());
			} else if (currentPart == Parts.Wheels) {
				PreviewDecal(wheelsSkin.GetDecal());
			} else if (currentPart == Parts.Helmet) {
				PreviewDecal(helmetSkin.GetDecal());
			}
		}

		/// <summary>
		/// The loading indicator stays up until the purchaser reports success, insufficient funds
		/// or failure; each of those handlers hides it.
		/// </summary>
		private void BuyDecal(CarDecal decal) {
			loading.SetActive(true);
			decalPurchaser.Buy(decal);
		}

		/// <summary>
		/// Records the unlock and its cost on the player and persists it, then confirms the decal
		/// as for an owned one, which also marks pendingChanges.
		/// </summary>
		private void OnDecalPurchase(CarDecal decal) {
			loading.SetActive(false);
			player.UnlockDecal(decal.GetId(), decal.GetPrice().value);
			player.Persist();
			ConfirmDecal(decal);
		}

		private void OnFailedPurchase() {
			loading.SetActive(false);
			errorPopup.Open(
				"Failed to process your purchase. " +
				"Please try again after few seconds."
			);
		}

		/// <summary>
		/// Returns null when currentPart is None, so callers that dereference the result must only
		/// run after a part has been chosen.
		/// </summary>
		private FormulaSkin GetSkin() {
			if (currentPart == Parts.CarBody) {
				return carBodySkin;
			} else if (currentPart == Parts.Wheels) {
				return wheelsSkin;
			} else if (currentPart == Parts.Helmet) {
				return helmetSkin;
			}
			return null;
		}

		private void ShowDecalColorsAfterAd() {
			ShowAd(ShowDecalColors);
		}

		/// <summary>
		/// Lists one button per color slot the chosen decal uses, followed by addon buttons. The
		/// count is decalColorButtons.Length - colors.Length + GetColorsCount(): with 5 decal color
		/// buttons, 4 color slots and a 2-color decal that gives 3 buttons, slots 0 and 1 and then
		/// one addon button.
		/// </summary>
		private void ShowDecalColors() {
			var part = GetPart(currentPart);
			var partsColors = part.decalColorButtons;
			var decal = GetSkin().GetDecal();
			byte colors = (byte)
				(partsColors.Length - part.colors.Length + decal.GetColorsCount());
			GameObject[] buttons = new GameObject[colors];
			for (int i = 0; i < buttons.Length; i += 1) {
				if (i < decal.GetColorsCount()) {
					buttons[i] = Instantiate(decalColorPrefab);
					DecalColorButton button =
						buttons[i].GetComponent<DecalColorButton>();
					button.SetCarColor(
						part.colors[i],
						GetSkin().GetCarColor(part.colors[i]).color
					);
					button.onClick.RemoveAllListeners();
					button.onClick.AddListener(ShowColorsAfterAd);
				} else {
					buttons[i] = GetAddonButton();
				}
			}
			bar.SetItems(buttons);
			// Back depends on the part: the body returns to the decal list for this decal's count
			// (GetColorsCount 3 gives key 2), while wheels and helmet reopen their own decal list.
			if (currentPart == Parts.CarBody) {
				backButton.onClick.RemoveAllListeners();
				backButton.onClick.AddListener(() => {
					byte colorsCount = (byte)(decal.GetColorsCount() - 1);
					ColorsCountSelectedAfterAd(colorsCount);
				});
				backButtonText.text = back;
			} else if (currentPart == Parts.Wheels) {
				backButton.onClick.RemoveAllListeners();
				backButton.onClick.AddListener(ShowWheelsPartAfterAd);
				backButtonText.text = back;
			} else if (currentPart == Parts.Helmet) {
				backButton.onClick.RemoveAllListeners();
				backButton.onClick.AddListener(ShowHelmetPartAfterAd);
				backButtonText.text = back;
			}
			// Accept stays hidden here and appears again only once a color or an addon is picked.
			acceptButton.gameObject.SetActive(false);
			acceptButton.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// Reuses the decal color button with the Addons slot and black, wired to open the addon
		/// list instead of the dye list.
		/// </summary>
		private GameObject GetAddonButton() {
			var obj = Instantiate(addonPrefab);
			DecalColorButton button = obj.GetComponent<DecalColorButton>();
			button.SetCarColor(CarColors.Addons, Color.black);
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(ShowAddonsAfterAd);
			return obj;
		}

		/// <summary>
		/// The empty array for None makes ShowAddons build an empty bar.
		/// </summary>
		private Addon[] GetAddons() {
			if (currentPart == Parts.CarBody) {
				return carAddons;
			} else if (currentPart == Parts.Wheels) {
				return wheelsAddons;
			} else if (currentPart == Parts.Helmet) {
				return helmetAddons;
			}
			return new Addon[0];
		}

		private void ShowAddonsAfterAd(CarColors carColor) {
			ShowAd(() => { ShowAddons(carColor); });
		}

		/// <summary>
		/// Same layout as ShowCarDecals for addons: owned or buy buttons by unlock state, with the
		/// worn addon's button clicked so it starts selected. Back restores the preview of the worn
		/// addon and returns to the decal colors list.
		/// </summary>
		private void ShowAddons(CarColors carColor) {
			AddonButton currentButton = null;
			var addons = GetAddons();
			GameObject[] buttons = new GameObject[addons.Length];
			for (int i = 0; i < buttons.Length; i += 1) {
				if (playerState.IsAddonUnlocked(addons[i].id)) {
					buttons[i] = Instantiate(ownedAddonPrefab);
					OwnedAddonButton button =
						buttons[i].GetComponent<OwnedAddonButton>();
					button.SetAddon(addons[i]);
					button.onClick.RemoveAllListeners();
					button.onClick.AddListener(OwnedAddonSelectedAfterAd);
					if (addons[i].id == GetSkin().GetAddon().id) {
						currentButton = button;
					}
				} else {
					buttons[i] = Instantiate(buyAddonPrefab);
					BuyAddonButton button =
						buttons[i].GetComponent<BuyAddonButton>();
					button.SetAddon(addons[i]);
					button.onClick.RemoveAllListeners();
					button.onClick.AddListener(BuyAddonSelectedAfterAd);
				}
			}
			bar.SetItems(buttons);
			backButton.onClick.RemoveAllListeners();
			backButton.onClick.AddListener(() => {
				PreviewAddon(GetSkin().GetAddon());
				ShowDecalColorsAfterAd();
			});
			backButtonText.text = back;
			
			if (currentButton != null) {
				currentButton.OnClick();
			}
		}

		/// <summary>
		/// Works like PreviewDecal, but with the addon queue and previewAddon; it shares the same
		/// id-keyed cache.
		/// </summary>
		private void PreviewAddon(Addon addon) {
			var id = addon.id;
			previewAddon = addon;
			if (cache.ContainsKey(id)) {
				ApplyAddonPreview(addon, cache[id]);
			} else {
				requestedAddons.Enqueue(addon);
				database.RequestAddonTexture(id);
			}
		}

		private void AddonTextureLoaded(Texture2D tex) {
			// Files each texture under its own request, in the same way as DecalTextureLoaded.
			var addon = requestedAddons.Dequeue();
			cache[addon.id] = tex;
			if (addon == previewAddon) {
				ApplyAddonPreview(addon, tex);
			}
		}

		private void ApplyAddonPreview(Addon addon, Texture2D tex) {
			if (currentPart == Parts.CarBody) {
				onPreviewCarAddon.Invoke(addon, tex);
			} else if (currentPart == Parts.Wheels) {
				onPreviewWheelsAddon.Invoke(addon, tex);
			} else if (currentPart == Parts.Helmet) {
				onPreviewHelmetAddon.Invoke(addon, tex);
			}
		}

		/// <summary>
		/// Mirror of SelectDecal for addons: it loads a missing texture at once with
		/// GetAddonTexture, fires the part's addon select event and sets that skin's addonTexture.
		/// </summary>
		private void SelectAddon(Addon addon) {
			if (!cache.ContainsKey(addon.id)) {
				cache.Add(addon.id, database.GetAddonTexture(addon.id));
			}
			if (currentPart == Parts.CarBody) {
				onSelectCarAddon.Invoke(addon);
				carBodySkin.addonTexture = cache[addon.id];
			} else if (currentPart == Parts.Wheels) {
				onSelectWheelsAddon.Invoke(addon);
				wheelsSkin.addonTexture = cache[addon.id];
			} else if (currentPart == Parts.Helmet) {
				onSelectHelmetAddon.Invoke(addon);
				helmetSkin.addonTexture = cache[addon.id];
			}
		}

		/// <summary>
		/// One cache kind per part for addons; any other part gives None.
		/// </summary>
		private CachedTypes AddonCache(Parts part) {
			switch (part) {
			case Parts.CarBody:
				return CachedTypes.CarAddon;
			case Parts.Helmet:
				return CachedTypes.HelmetAddon;
			case Parts.Wheels:
				return CachedTypes.WheelsAddon;
			default:
				return CachedTypes.None;
			}
		}

		private void OwnedAddonSelectedAfterAd(Addon addon) {
			ShowAd(() => { OwnedAddonSelected(addon); });
		}

		/// <summary>
		/// Unlike the decal screens, the back button is left as ShowAddons set it, so both back and
		/// confirm return to the decal colors list.
		/// </summary>
		private void OwnedAddonSelected(Addon addon) {
			PrepareCache(AddonCache(addon.part));
			PreviewAddon(addon);
			acceptButton.gameObject.SetActive(true);
			acceptButton.onClick.RemoveAllListeners();
			acceptButton.onClick.AddListener(() => { ConfirmAddon(addon); });
			acceptButtonText.text = confirm;
			acceptButtonIcon.SetActive(false);
		}

		private void BuyAddonSelectedAfterAd(Addon addon) {
			ShowAd(() => { BuyAddonSelected(addon); });
		}

		private void BuyAddonSelected(Addon addon) {
			PrepareCache(AddonCache(addon.part));
			PreviewAddon(addon);
			acceptButton.gameObject.SetActive(true);
			acceptButton.onClick.RemoveAllListeners();
			acceptButton.onClick.AddListener(() => {
				if (player.HasCurrency(addon.price)) {
					BuyAddon(addon);
				} else {
					InsufficientFunds(addon.price);
				}
			});
			acceptButtonText.text = string.Format(
				buy, addon.GetPrice().ToString()
			);
			acceptButtonIcon.SetActive(true);
		}

		private void BuyAddon(Addon addon) {
			loading.SetActive(true);
			addonPurchaser.Buy(addon);
		}

		private void OnAddonPurchase(Addon addon) {
			loading.SetActive(false);
			player.UnlockAddon(addon.id, addon.price);
			player.Persist();
			ConfirmAddon(addon);
		}

		/// <summary>
		/// Invoking the back button runs the listener ShowAddons set, leaving the addon list right
		/// after the selection.
		/// </summary>
		private void ConfirmAddon(Addon addon) {
			SelectAddon(addon);
			backButton.onClick.Invoke();
			pendingChanges = true;
		}

		private void ShowColorsAfterAd(CarColors carColor) {
			ShowAd(() => { ShowColors(carColor); });
		}

		/// <summary>
		/// The Main slot lists the part's Main dyes and every other slot the Additional dyes; owned
		/// and locked dyes get different buttons, and the dye the skin has in this slot starts
		/// clicked. Back restores this slot's saved color preview before returning.
		/// </summary>
		private void ShowColors(CarColors carColor) {
			ColorButton colorButton = null;
			var carDyes = dyes.GetDyes(
				currentPart,
				carColor == CarColors.Main ? DyeTypes.Main : DyeTypes.Additional
			);
			GameObject[] buttons = new GameObject[carDyes.Length];
			for (int i = 0; i < buttons.Length; i += 1) {
				if (playerState.IsColorUnlocked(carDyes[i].id)) {
					buttons[i] = Instantiate(ownedColorPrefab);
					OwnedColorButton button =
						buttons[i].GetComponent<OwnedColorButton>();
					button.SetDye(carColor, carDyes[i]);
					button.onClick.RemoveAllListeners();
					button.onClick.AddListener(OwnedColorSelectedAfterAd);
					if (carDyes[i].id == GetSkin().GetCarColor(carColor).id) {
						colorButton = button;
					}
				} else {
					buttons[i] = Instantiate(buyColorPrefab);
					BuyColorButton button =
						buttons[i].GetComponent<BuyColorButton>();
					button.SetDye(carColor, carDyes[i]);
					button.onClick.RemoveAllListeners();
					button.onClick.AddListener(BuyColorSelectedAfterAd);
				}
			}
			bar.SetItems(buttons);
			backButton.onClick.RemoveAllListeners();
			backButton.onClick.AddListener(() => {
				PreviewColor(carColor, GetSkin().GetCarColor(carColor).color);
				ShowDecalColorsAfterAd();
			});
			backButtonText.text = back;
			
			if (colorButton != null) {
				colorButton.OnClick();
			}
		}

		/// <summary>
		/// Only previews; the skin changes only when SelectColor fires a select event.
		/// </summary>
		private void PreviewColor(CarColors carColor, Color color) {
			if (currentPart == Parts.CarBody) {
				onPreviewCarColor.Invoke(carColor, color);
			} else if (currentPart == Parts.Wheels) {
				onPreviewWheelsColor.Invoke(carColor, color);
			} else if (currentPart == Parts.Helmet) {
				onPreviewHelmetColor.Invoke(carColor, color);
			}
		}

		private void OwnedColorSelectedAfterAd(CarColors carColor, Dye dye) {
			ShowAd(() => { OwnedColorSelected(carColor, dye); });
		}

		/// <summary>
		/// Colors carry no texture, so no cache step precedes the preview.
		/// </summary>
		private void OwnedColorSelected(CarColors carColor, Dye dye) {
			PreviewColor(carColor, dye.color);
			acceptButton.gameObject.SetActive(true);
			acceptButton.onClick.RemoveAllListeners();
			acceptButton.onClick.AddListener(() => {
				ConfirmColor(carColor, dye);
			});
			acceptButtonText.text = confirm;
			acceptButtonIcon.SetActive(false);
		}

		private void BuyColorSelectedAfterAd(CarColors carColor, Dye dye) {
			ShowAd(() => { BuyColorSelected(carColor, dye); });
		}

		private void BuyColorSelected(CarColors carColor, Dye dye) {
			PreviewColor(carColor, dye.color);
			acceptButton.gameObject.SetActive(true);
			acceptButton.onClick.RemoveAllListeners();
			acceptButton.onClick.AddListener(() => {
				if (player.HasCurrency(dye.price)) {
					BuyColor(carColor, dye);
				} else {
					InsufficientFunds(dye.price);
				}
			});
			acceptButtonText.text = string.Format(
				buy, dye.GetPrice().ToString()
			);
			acceptButtonIcon.SetActive(true);
		}

		private void SelectColor(CarColors carColor, Dye dye) {
			if (currentPart == Parts.CarBody) {
				onSelectCarColor.Invoke(carColor, dye);
			} else if (currentPart == Parts.Wheels) {
				onSelectWheelsColor.Invoke(carColor, dye);
			} else if (currentPart == Parts.Helmet) {
				onSelectHelmetColor.Invoke(carColor, dye);
			}
		}

		/// <summary>
		/// Like ConfirmAddon, this reuses the back listener from ShowColors to return to the decal
		/// colors list.
		/// </summary>
		private void ConfirmColor(CarColors carColor, Dye dye) {
			SelectColor(carColor, dye);
			backButton.onClick.Invoke();
			pendingChanges = true;
		}

		private void BuyColor(CarColors carColor, Dye dye) {
			loading.SetActive(true);
			colorPurchaser.Buy(carColor, dye);
		}

		/// <summary>
		/// Unlocks with dye.price, persists the player, then confirms the bought dye for the slot
		/// the purchaser reports.
		/// </summary>
		private void OnColorPurchase(CarColors carColor, Dye dye) {
			loading.SetActive(false);
			player.UnlockColor(dye.id, dye.price);
			player.Persist();
			ConfirmColor(carColor, dye);
		}

		/// <summary>
		/// Snapshot of the three skins as a Customization, used both for the server save and for
		/// playerState.
		/// </summary>
		private Customization GetSkins() {
			return new Customization(
				carBodySkin.GetSkin(),
				wheelsSkin.GetSkin(),
				helmetSkin.GetSkin()
			);
		}

		/// <summary>
		/// With confirmed edits, shows loading and saves, and PersistedCustomization or
		/// OnPersistFailed continues from there; without edits the menu loads at once.
		/// </summary>
		public void BackToMenu() {
			if (pendingChanges) {
				loading.SetActive(true);
				customizationPersister.Persist(GetSkins());
			} else {
				LoadMainMenu();
			}
		}

		private void OnPersistFailed() {
			loading.SetActive(false);
			persistFailedPopup.Open();
		}

		/// <summary>
		/// After a save, copies each skin's shader, decal texture, colors and addon texture into
		/// playerState.skinsTextures, which ApplySkins reads on the next visit, then frees the
		/// cache before leaving.
		/// </summary>
		private void PersistedCustomization() {
			playerState.skinsTextures.carBody.shader = carBodySkin.shader;
			playerState.skinsTextures.carBody.decal = carBodySkin.decalTexture;
			playerState.skinsTextures.carBody.colors = carBodySkin.colors;
			playerState.skinsTextures.carBody.addon = carBodySkin.addonTexture;
			playerState.skinsTextures.helmet.shader = helmetSkin.shader;
			playerState.skinsTextures.helmet.decal = helmetSkin.decalTexture;
			playerState.skinsTextures.helmet.colors = helmetSkin.colors;
			playerState.skinsTextures.helmet.addon = helmetSkin.addonTexture;
			playerState.skinsTextures.wheels.shader = wheelsSkin.shader;
			playerState.skinsTextures.wheels.decal = wheelsSkin.decalTexture;
			playerState.skinsTextures.wheels.colors = wheelsSkin.colors;
			playerState.skinsTextures.wheels.addon = wheelsSkin.addonTexture;
			ClearCache();
			LoadMainMenu();
		}

		/// <summary>
		/// Stores the current skins in playerState on every exit, whether saved or not, so the
		/// player state holds the skins as they were left.
		/// </summary>
		public void LoadMainMenu() {
			playerState.SetSkins(GetSkins());
			loader.LoadLevelAfterAd("mainMenu");
		}

		public void Restart() {
			loader.ReloadAfterAd();
		}

		/// <summary>
		/// Shared by the local funds checks and the three purchasers; it hides loading, shows the
		/// popup and passes the item's price to Sales.
		/// </summary>
		private void InsufficientFunds(uint price) {
			loading.SetActive(false);
			errorPopup.Open(
				"You don't have enough coins to purchase this customization."
			);
			sales.SetInsufficientFundsNow(price);
		}
	}
}
