/*
 * Serializable coin pack record that pairs the normal and discounted store product ids with the
 * coins awarded and the shop display data.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Tracking;
using NordaVel;
using NordaVel.Engine;

[Serializable]
public class CoinsProduct
{
	public byte id;
	public string original;
	public string discounted;
	public uint amount;

	public Sprite background;
	public bool disableAds;
	public bool hot;

	public Vector3 position;
	public Vector2 size;

	/// <summary>
	/// Leaves position and size at their default zero values.
	/// </summary>
	public CoinsProduct(byte id, string original, string discounted, uint amount, Sprite background, bool disableAds, bool hot)
	{
		this.id = id;
		this.original = original;
		this.discounted = discounted;
		this.amount = amount;
		this.background = background;
		this.disableAds = disableAds;
		this.hot = hot;
	}
}
