/*
 * Shows one or two placement banners that slide in, hold and slide out. Display skips an empty
 * rank. DisplayPlacements shows the track placement and then the trophies placement, each one
 * finishing before the next starts. DisplayPlacement fills the texts and the fuel reward, then
 * animates using the widths measured in SplashBehaviour.Start.
 */
using NordaVel;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlacementSplashBehaviour : SplashBehaviour
{
    public Text placement;
    public Text suffix;
    public Text title;

    [SerializeField] private FuelRewardBehaviour fuelReward;
    [SerializeField, TextArea(3, 10)] private string trackTitle;
    [SerializeField, TextArea(3, 10)] private string trophiesTitle;

    public IEnumerator Display(TrackRank placement, string title, byte fuel, ushort coins)
    {
        if (false == placement.IsEmpty())
        {
            yield return DisplayPlacement(placement, title, fuel, coins);
        }
    }

    public IEnumerator DisplayPlacements(TrackRank trackPlacement, TrackRank trophiesPlacement)
    {
        // Yielding a nested IEnumerator makes Unity run it to completion before this coroutine
        // continues.
        yield return Display(trackPlacement, trackTitle, 0, 0);
        yield return Display(trophiesPlacement, trophiesTitle,  0, 0);
    }

    private IEnumerator DisplayPlacement(TrackRank placement, string title, byte fuel, ushort coins)
    {
        this.placement.text = placement.ToString();
        this.suffix.text = placement.GetSuffix();
        this.title.text = title;
        fuelReward.SetAmount(fuel, coins);

        float scale = 0.0f;
        float time = 0.0f;
        float duration = 0.5f;
        // Slides in over duration while scale goes from 0 to 1. The panel moves from half the
        // screen plus half the splash plus 10 to x 0; with widths 1000 and 400 that is 710 to 0.
        while (scale < 1.0f)
        {
            scale = Mathf.Clamp01(time / duration);
            TranslateX(scale, (screenWidth * 0.5f) + (splashWidth * 0.5f) + 10.0f, 0.0f);

            time += Time.deltaTime;
            yield return null;
        }

        time = 0.0f;
        // Holds for up to 3 seconds, less if a key or mouse button is held down.
        while (time < 3.0f && !Input.anyKey)
        {
            time += Time.deltaTime;
            yield return null;
        }

        time = 0.0f;
        // Slides out toward the mirrored position left of the screen as scale falls from 1 to 0.
        while (scale > 0.0f)
        {
            scale = 1.0f - Mathf.Clamp01(time / duration);
            TranslateX(scale, -1.0f * ((screenWidth * 0.5f) + (splashWidth * 0.5f) + 10.0f), 0.0f);

            time += Time.deltaTime;
            yield return null;
        }
    }
}
