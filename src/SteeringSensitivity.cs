/// <summary>
/// Maps an option linearly onto a steering factor and back: option 0 gives 1.5, 1 gives 3.0, 0.5
/// gives 2.25.
/// </summary>
public static class SteeringSensitivity
{
	const float min = 1.5f;
	const float max = 3.0f;

	public static float compute(float option)
	{
		return min + option * (max - min);
	}

	public static float migrate(float controllerSteering)
	{
		return (controllerSteering - min) / (max - min);
	}
}
