/*
 * Layout record for a menu tile. It holds a size counted in slots, a title, a sprite name and a
 * level, plus a position and pixel dimensions that setSides computes from the size.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tile
{
	public Tile(int size, string title)
	{
		this.size = size;
		this.title = title;

		// Keeps the constructor's size so resetSize can restore it after setSize changes it.
		originalSize = size;
		// Level starts empty until setLevel assigns it.
		level = string.Empty;
	}

	public float width{get; set; }
	public float height{get; set; }
	public float x{get; set; }
	public float y{get; set; }

	public string title{ get; set; }

	public int size { get; private set; }
	public int originalSize { get; private set; }

	public string sprite { get; set; }
	public string level{get; private set;}

	public void setSize(int size)
	{
		this.size = size;
	}

	public void resetSize()
	{
		this.size = originalSize;
	}

	public void setSides(float baseWidth, float baseHeight, float padding)
	{
		// Spans size base widths plus the padding between them: size 3, base width 100 and padding
		// 10 give 3*100 + 10*2 = 320.
		this.width = this.size * baseWidth + padding * (this.size - 1);
		this.height = baseHeight;
	}

	public Vector2 getSizeDelta()
	{
		return new Vector2 (this.width, this.height);
	}

	public Vector2 getPosition()
	{
		return new Vector2 (this.x, this.y);
	}

	public void setPosition(float x, float y)
	{
		this.x = x;
		this.y = y;
	}
	
	public void setLevel(string level)
	{
		this.level = level;
	}
}
