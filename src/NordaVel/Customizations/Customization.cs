/*
 * Three enumerations name the car colour slots, the dye kinds and the customizable parts, where
 * None is the first part.
 */
namespace NordaVel.Customizations
{
	public enum CarColors
	{
		Main,
		Primary,
		Secondary,
		Tertiary,
		Addons,
	}

	public enum DyeTypes
	{
		Main,
		Additional,
	}

	public enum Parts
	{
		None,
		CarBody,
		Wheels,
		Helmet,
	}

}
