using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the player info information in the top bar cabled of the main menu screen
/// </summary>
public class PlayerHeaderBarBehaviour : MonoBehaviour
{
    public PlayerBehaviour player;

    public Image flag;
    public Text nickname;
    public Text trophies;
    public Text currency;
    public Text fuel;
    public Text points;

    /// <summary>
    /// Called from Unity
    /// </summary>
    void Start()
    {
        UpdateValues();
    }

    /// <summary>
    /// Called from Unity
    /// </summary>
    void FixedUpdate()
    {
        // FixedUpdate runs at the physics rate, and with a time scale of 0 it does not run, so the
        // bar stops refreshing while the game is paused.
        UpdateValues();
    }

    /// <summary>
    /// Updates player values
    /// </summary>
    public void UpdateValues()
    {
        // Each field is optional; a header can show any subset of the values.
        if (flag)
        {
            flag.sprite = player.GetNationality().flag;
        }

        if (nickname)
        {
            nickname.text = player.nickname;
        }

        if (trophies)
        {
            trophies.text = player.trophies.ToString();
        }

        if (currency)
        {
            // The currency is built with 10000 as its second argument.
            currency.text = (new Player.Currency(player.currency, 10000ul)).ToString();
        }

        if (fuel)
        {
            fuel.text = player.fuel.ToString();
        }

        if (points)
        {
            points.text = player.points.ToString();
        }
    }
}
