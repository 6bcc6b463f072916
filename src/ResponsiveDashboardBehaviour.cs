/*
 * Supplies mobile layout values for the DashBoard on the same object. mobile copies the tachometer
 * size, the light and gauge positions and the font sizes into it; desktop changes nothing, so the
 * dashboard keeps its own values.
 */
using NordaVel.Engine;
using UnityEngine;

public class ResponsiveDashboardBehaviour : ResponsiveObjectBehaviour
{
	public float tachoMeterDimension;
	public Vector2 dashboardLightsPosition;
	public int digitalSpeedoFontSize;
	public Vector2 digitalSpeedoPosition;
	public int gearMonitorFontSize;
	public Vector2 gearMonitorPosition;

	public override void mobile()
	{
		DashBoard dashboard = GetComponent<DashBoard> ();

		dashboard.tachoMeterDimension = tachoMeterDimension;
		dashboard.dashboardLightsPosition = dashboardLightsPosition;
		dashboard.digitalSpeedoStyle.fontSize = digitalSpeedoFontSize;
		dashboard.digitalSpeedoPosition = digitalSpeedoPosition;
		dashboard.gearMonitorStyle.fontSize = gearMonitorFontSize;
		dashboard.gearMonitorPosition = gearMonitorPosition;
	}

	public override void desktop()
	{
	}
}
