/*
 * Graphics quality levels with explicit values; None is zero, the enum's default value.
 */
namespace NordaVel
{
    public enum GraphicsPreset
    {
        None = 0,
        Low = 1,
        Medium = 2,
        High = 3
    }
}
