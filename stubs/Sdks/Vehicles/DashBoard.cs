// Stand-in for the car-physics package: DashBoard (layout fields and the on-board digital speedo text).
using UnityEngine;

public class DashBoard : MonoBehaviour
{
    public enum Unit { Kmh, Mph }

    /// <summary>Where the package reads the player's speed unit from; the host points it at the game's options.</summary>
    public static System.Func<Unit> unitSetting;

    public Unit digitalSpeedoUnit;
    public GameObject digitalSpeedoOnBoard;
    public Drivetrain drivetrain;
    public float tachoMeterDimension;
    public Vector2 dashboardLightsPosition;
    public Vector2 digitalSpeedoPosition;
    public Vector2 gearMonitorPosition;
    public GUIStyle digitalSpeedoStyle = new GUIStyle();
    public GUIStyle gearMonitorStyle = new GUIStyle();

    void Start()
    {
        if (drivetrain == null && transform.parent != null)
            drivetrain = transform.parent.GetComponent<Drivetrain>();
    }

    void Update()
    {
        UpdateSpeedUnit();
    }

    public void UpdateSpeedUnit()
    {
        if (unitSetting != null) digitalSpeedoUnit = unitSetting();
        TextMesh speedo = digitalSpeedoOnBoard != null ? digitalSpeedoOnBoard.GetComponent<TextMesh>() : null;
        if (speedo == null || drivetrain == null) return;
        float speed = digitalSpeedoUnit == Unit.Mph ? drivetrain.speedKmh * 0.621371f : drivetrain.speedKmh;
        speedo.text = Mathf.RoundToInt(Mathf.Abs(speed)).ToString();
    }
}
