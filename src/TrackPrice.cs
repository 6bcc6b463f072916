/*
 * Wraps a uint price, formats it with group separators through the shared NumberFormat, and
 * converts implicitly to string.
 */
using UnityEngine;

public class TrackPrice
{
	private static NumberFormat format = new NumberFormat();
	private uint price;

	public TrackPrice(uint price)
	{
		this.price = price;
	}

	public uint value
	{
		get { return this.price; }
	}

	override public string ToString()
	{
		// With "#,#", 1500 gives 1,500 using the provider's separator, and 0 gives an empty
		// string.
		return price.ToString("#,#", format.info);
	}

	public static implicit operator string(TrackPrice price)
	{
		// A null TrackPrice throws here, because ToString is called on it.
		return price.ToString();
	}
}
