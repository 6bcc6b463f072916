/*
 * A two-value enumeration tells random sales apart from custom ones.
 */
namespace NordaVel
{
	public enum SaleType
	{
		Random,
		Custom,
	}
}
