/*
 * Shows each beaten trophy in turn on a sliding banner with its cup image, label and coin reward.
 * DisplayTrophies looks up each trophy's coins in the given map. It runs DisplaySingle as a nested
 * coroutine and waits for it before the next trophy. DisplaySingle uses the same slide-in, hold
 * and slide-out timing as the placement splash.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Race;

public class TrophySplashBehaviour : SplashBehaviour
{
    public Image trophyImage;
    public Text trophyText;
    public Text coinsAmount;

    public Sprite bronze;
    public Sprite silver;
    public Sprite gold;
    public Sprite platinum;

    /// <summary>
    /// Bronze gives BRONZE, a line break and CUP after ToUpper; a type not listed gives only the
    /// line break and CUP.
    /// </summary>
    public string GetTrophyText(TrophyType type)
    {
        string text = string.Empty;

        switch (type)
        {
            case TrophyType.Bronze: text = "Bronze"; break;
            case TrophyType.Silver: text = "Silver"; break;
            case TrophyType.Gold: text = "Gold"; break;
            case TrophyType.Platinum: text = "Platinum"; break;
        }
        text += "\nCup";

        return text.ToUpper();
    }

    public Sprite GetTrophySprite(TrophyType type)
    {
        switch (type)
        {
            case TrophyType.Bronze: return bronze;
            case TrophyType.Silver: return silver;
            case TrophyType.Gold: return gold;
            case TrophyType.Platinum: return platinum;
            // A type not listed returns null, which clears the image's sprite.
            default: return null;
        }
    }

    public IEnumerator DisplayTrophies(BeatenTrophies trophies, System.Collections.Generic.Dictionary<TrophyType, Reward> map)
    {
        foreach (Trophy trophy in trophies.asList())
        {
            // The map must hold every beaten trophy type, or this lookup throws before the banner
            // shows.
            yield return StartCoroutine(DisplaySingle(trophy, map[trophy.type].currency));
        }
    }

    public IEnumerator DisplaySingle(Trophy trophy, uint coins)
    {
        trophyImage.sprite = GetTrophySprite(trophy.type);
        trophyText.text = GetTrophyText(trophy.type);
        coinsAmount.text = coins.ToString();

        float scale = 0.0f;
        float time = 0.0f;
        float duration = 0.5f;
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
        while (scale > 0.0f)
        {
            scale = 1.0f - Mathf.Clamp01(time / duration);
            TranslateX(scale, -1.0f * ((screenWidth * 0.5f) + (splashWidth * 0.5f) + 10.0f), 0.0f);

            time += Time.deltaTime;
            yield return null;
        }
        
        StopCoroutine("DisplaySingle");
    }
}
