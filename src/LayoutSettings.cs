/// <summary>
/// Immutable grid description handed to VerticalTilesLayout.
/// </summary>
public class LayoutSettings {
  public LayoutSettings(uint rows, uint slots, float padding) {
    this.rows = rows;
    this.slots = slots;
    this.padding = padding;
  }
  // Number of rows
  public uint rows { get; private set; }
  // Number of slots
  public uint slots { get; private set; } 
  // Padding beetween tiles
  public float padding { get; private set; }
}
