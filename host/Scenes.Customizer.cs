// The "customizer" scene (the garage): CustomizationInterface with its bar, tiles, popups, overlay, server parts and the car preview
// whose PartPreview/FormulaSkin objects the Inspector wires to CI's preview and select events; the garage entry and painted car of the menu.
using System.Collections.Generic;
using System.Linq;
using NordaVel;
using NordaVel.Customizations;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void Customizer()
    {
        var services = Root("GarageServices");
        var player = services.AddComponent<PlayerBehaviour>();
        player.tracksList = GameData.Tracks;
        player.nationalities = GameData.Nationalities;
        var decals = GameData.Decals();
        var addons = GameData.Addons();

        var canvas = Root("Garage");
        canvas.AddComponent<Canvas>();
        var ci = canvas.AddComponent<CustomizationInterface>();
        var header = Add<PlayerHeaderBarBehaviour>(canvas, "Header");
        header.player = player;
        header.currency = Label(header.gameObject, "Coins");
        var bar = Add<CustomizationBar>(canvas, "Bar");
        var scroll = bar.gameObject.AddComponent<ScrollRect>();
        scroll.content = Child(bar.gameObject, "Items").GetComponent<RectTransform>();
        Serialized(bar, "scroll", scroll);
        var back = Button(canvas, "Back");
        var accept = Button(canvas, "Accept");
        var loaderObject = Child(services, "Loader");
        Serialized(loaderObject.AddComponent<TrackLoaderBehaviour>(), "percentsForScene", 0.7f);
        var loader = loaderObject.AddComponent<LoaderBehaviour>();

        var error = Add<ErrorPopupBehaviour>(canvas, "Error", false);
        error.message = Label(error.gameObject, "Message");
        Button(error.gameObject, "Close", error.Close);
        var saveFailed = Add<BasePopupBehaviour>(canvas, "SaveFailed", false);
        Label(saveFailed.gameObject, "Message", "Saving your car failed. Please try again.");
        Button(saveFailed.gameObject, "Close", saveFailed.Close);
        var fetchFailed = Add<BasePopupBehaviour>(canvas, "FetchFailed", false);
        Label(fetchFailed.gameObject, "Message", "Loading your garage failed.");
        Button(fetchFailed.gameObject, "Retry", ci.Restart);
        var wait = Add<Text>(canvas, "Wait", false).gameObject;
        wait.GetComponent<Text>().text = "Please wait...";
        var overlay = Add<Fade>(canvas, "Overlay");
        overlay.image = overlay.gameObject.AddComponent<Image>();
        overlay.loading = Label(overlay.gameObject, "Loading", "Loading...").gameObject;
        loader.loadingScreen = LoadingScreen(canvas);

        var car = Root("Car");
        FormulaSkin Skin(PartPreview preview) => preview.gameObject.AddComponent<FormulaSkin>();
        var body = Preview(car, "Body");
        var wheels = Preview(car, "Wheels");
        var helmet = Preview(car, "Helmet");
        var (bodySkin, wheelsSkin, helmetSkin) = (Skin(body), Skin(wheels), Skin(helmet));
        Wire(body, bodySkin, out ci.onPreviewCarDecal, out ci.onSelectCarDecal, out ci.onPreviewCarColor, out ci.onSelectCarColor, out ci.onPreviewCarAddon, out ci.onSelectCarAddon);
        Wire(wheels, wheelsSkin, out ci.onPreviewWheelsDecal, out ci.onSelectWheelsDecal, out ci.onPreviewWheelsColor, out ci.onSelectWheelsColor, out ci.onPreviewWheelsAddon, out ci.onSelectWheelsAddon);
        Wire(helmet, helmetSkin, out ci.onPreviewHelmetDecal, out ci.onSelectHelmetDecal, out ci.onPreviewHelmetColor, out ci.onSelectHelmetColor, out ci.onPreviewHelmetAddon, out ci.onSelectHelmetAddon);

        CarDecal[] Decals(Parts part, int colors = 0) => decals.Where(d => d.part == part && (colors == 0 || d.GetColorsCount() == colors)).ToArray();
        Addon[] Addons(Parts part) => addons.Where(a => a.part == part).ToArray();
        var fields = new Dictionary<string, object>
        {
            ["loader"] = loader, ["loading"] = wait, ["errorPopup"] = error,
            ["persistFailedPopup"] = saveFailed, ["fetchFailedPopup"] = fetchFailed, ["overlay"] = overlay, ["player"] = player,
            ["database"] = services.AddComponent<CustomizationDatabase>(), ["backButton"] = back, ["backButtonText"] = Label(back.gameObject, "Label"),
            ["acceptButton"] = accept, ["acceptButtonText"] = Label(accept.gameObject, "Label"), ["acceptButtonIcon"] = Add<Image>(accept.gameObject, "Coin").gameObject,
            ["bar"] = bar, ["carBodySkin"] = bodySkin, ["wheelsSkin"] = wheelsSkin, ["helmetSkin"] = helmetSkin,
            ["parts"] = GameData.CarParts(), ["partPrefab"] = Tile<PartButton>("Part", "icon", "title"),
            ["singleColorCarDecals"] = Decals(Parts.CarBody, 2), ["doubleColorCarDecals"] = Decals(Parts.CarBody, 3),
            ["tripleColorCarDecals"] = Decals(Parts.CarBody, 4), ["wheelsDecals"] = Decals(Parts.Wheels), ["helmetDecals"] = Decals(Parts.Helmet),
            ["colorsCountPrefab"] = Named(Tile<ColorsCountButton>("ColorsCount", "number")),
            ["ownedDecalPrefab"] = Tile<OwnedDecalButton>("OwnedDecal", "title"), ["buyDecalPrefab"] = Tile<BuyDecalButton>("BuyDecal", "price"),
            ["decalColorPrefab"] = Named(Tile<DecalColorButton>("DecalColor", "color", "title")),
            ["dyes"] = GameData.AddDyes(services),
            ["ownedColorPrefab"] = Tile<OwnedColorButton>("OwnedColor", "background", "border", "check"),
            ["buyColorPrefab"] = Tile<BuyColorButton>("BuyColor", "background", "border", "check", "price"),
            ["carAddons"] = Addons(Parts.CarBody), ["wheelsAddons"] = Addons(Parts.Wheels), ["helmetAddons"] = Addons(Parts.Helmet),
            ["addonPrefab"] = Named(Tile<DecalColorButton>("AddonsEntry", "color", "title")),
            ["ownedAddonPrefab"] = Tile<OwnedAddonButton>("OwnedAddon", "title"), ["buyAddonPrefab"] = Tile<BuyAddonButton>("BuyAddon", "price"),
            ["unlockedFetcher"] = services.AddComponent<UnlockedFetcher>(), ["customizationFetcher"] = services.AddComponent<CustomizationFetcher>(),
            ["customizationPersister"] = services.AddComponent<CustomizationPersister>(), ["decalPurchaser"] = services.AddComponent<DecalPurchaser>(),
            ["colorPurchaser"] = services.AddComponent<ColorPurchaser>(), ["addonPurchaser"] = services.AddComponent<AddonPurchaser>(),
        };
        foreach (var field in fields) Serialized(ci, field.Key, field.Value);
    }

    static void Wire(PartPreview preview, FormulaSkin skin, out PreviewDecalEvent previewDecal, out CarDecalEvent selectDecal,
        out ColorEvent previewColor, out DyeEvent selectColor, out PreviewAddonEvent previewAddon, out AddonEvent selectAddon)
    {
        (previewDecal = new PreviewDecalEvent()).AddPersistentListener(preview.PreviewDecal);
        (selectDecal = new CarDecalEvent()).AddPersistentListener(skin.SetDecal);
        (previewColor = new ColorEvent()).AddPersistentListener(preview.PreviewColor);
        (selectColor = new DyeEvent()).AddPersistentListener(skin.SetCarColor);
        (previewAddon = new PreviewAddonEvent()).AddPersistentListener(preview.PreviewAddon);
        (selectAddon = new AddonEvent()).AddPersistentListener(skin.SetAddon);
    }

    /// <summary>A bar tile prefab: a button clicking the tile's OnClick, an Image per image field, an Outline for "border", a Text for the rest.</summary>
    static GameObject Tile<T>(string name, params string[] fields) where T : Component
    {
        var prefab = GameObject.CreatePrefab(name, typeof(RectTransform), typeof(Image), typeof(Button));
        var tile = prefab.AddComponent<T>();
        foreach (var field in fields)
        {
            var child = char.ToUpper(field[0]) + field.Substring(1);
            Serialized(tile, field, field == "border" ? Add<Outline>(prefab, child) : field == "title" || field == "number" || field == "price" ? Label(prefab, child) : Add<Image>(prefab, child));
        }
        var click = (UnityEngine.Events.UnityAction)System.Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), tile, "OnClick");
        prefab.GetComponent<Button>().onClick.AddPersistentListener(click);
        return prefab;
    }

    /// <summary>Tiles the game leaves named "X(Clone)" take their label's text as name, so the text screen can tell them apart.</summary>
    static GameObject Named(GameObject prefab)
    {
        prefab.AddComponent<NamedByLabel>().label = prefab.GetComponentsInChildren<Text>().First();
        return prefab;
    }

    class NamedByLabel : MonoBehaviour
    {
        public Text label;

        void Start() => name = label.text.Replace(' ', '-');
    }

    /// <summary>A car part's renderer (made when not given) with its PartPreview.</summary>
    static PartPreview Preview(GameObject car, string name, MeshRenderer renderer = null)
    {
        if (renderer == null) (renderer = Add<MeshRenderer>(car, name)).materials = new[] { new Material(Shader.Find("Car")) };
        var preview = renderer.gameObject.AddComponent<PartPreview>();
        Serialized(preview, "bodies", new[] { renderer });
        Serialized(preview, "previewColors", new[] { Color.white, Color.black });
        return preview;
    }

    /// <summary>Paints the saved skin on a car (SkinsApplication): the body on <paramref name="body"/>, helmet and wheels on renderers made here.</summary>
    public static SkinsApplication PaintedCar(GameObject car, MeshRenderer body)
    {
        var skins = car.AddComponent<SkinsApplication>();
        Serialized(skins, "carBody", Preview(car, "Body", body));
        skins.helmet = Preview(car, "Helmet");
        skins.wheels = Preview(car, "Wheels");
        Serialized(skins, "reflection", 0.5f);
        Serialized(skins, "cubemap", new Cubemap { name = "Garage" });
        TextScreen.AddCommand("paint", Paint);
        return skins;
    }

    static partial void MenuCustomizer(MenuParts parts)
    {
        var loader = parts.loader;
        Button(parts.mainButtons, "Garage", () => loader.LoadLevelAfterAd("customizer"));
        var car = Root("Car");
        var body = Add<MeshRenderer>(car, "Body");
        body.materials = new[] { new Material(Shader.Find("Car")) };
        PaintedCar(car, body);
    }

    static readonly string[] paints = { "_DecalTex", "_AddonsTex", "_Color", "_DecalPrimaryColor", "_DecalSecondaryColor", "_DecalTertiaryColor" };

    /// <summary>The rendering stand-in's view of a renderer's first material: its shader, decal and add-ons textures and colours.</summary>
    static string Paint(string[] args)
    {
        var renderer = args.Length == 1 ? TextScreen.Find(args[0])?.GetComponent<Renderer>() : null;
        if (renderer == null) return "usage: paint <renderer path>";
        var material = renderer.materials[0];
        var values = material.values;
        return material.shader?.name + string.Concat(paints.Where(p => values.ContainsKey(Shader.PropertyToID(p)))
            .Select(p => " " + p + "=" + (values[Shader.PropertyToID(p)] is Object o ? o.name : values[Shader.PropertyToID(p)])));
    }
}
