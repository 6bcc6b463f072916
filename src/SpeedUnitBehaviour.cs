/*
 * Shows the speed unit label in this object's UI Text, set from the saved option at Start and
 * refreshed each time options are applied. The unit enum name is looked up in labels to get the
 * shown text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpeedUnitBehaviour : MonoBehaviour
{
    public DashBoard dashboard;

    Text text;

    public static Dictionary<string, string> labels = new Dictionary<string, string>
                                                           {{"Kmh", "km/h"},
                                                           {"Mph", "mph"}};

    void Awake()
    {
        text = GetComponent<Text>();
    }

    void Start()
    {
        GameSettings.settings.Options.OnOptionsApply += OnSpeedUnitOptionUpdate;
        // default
        string stringFromSpeedUnit = ((DashBoard.Unit)GameSettings.settings.Options.speedUnit).ToString();
        // The enum name must be a labels key, or the lookup throws.
        text.text = labels[stringFromSpeedUnit];
    }

    void OnDestroy()
    {
        GameSettings.settings.Options.OnOptionsApply -= OnSpeedUnitOptionUpdate;
    }

    private void OnSpeedUnitOptionUpdate()
    {
        // Called before reading digitalSpeedoUnit, which the label is taken from.
        dashboard.UpdateSpeedUnit();
        string stringFromSpeedUnit = dashboard.digitalSpeedoUnit.ToString();
        text.text = labels[stringFromSpeedUnit];
    }
}
