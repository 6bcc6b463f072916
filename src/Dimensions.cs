/*
 * Holds a width and height that only the constructor sets, so an instance stays fixed once built.
 */
using UnityEngine;

public class Dimensions {
  public Dimensions(float width, float height) {
    this.width = width;
    this.height = height;
  }
  public float width { get; private set; }
  public float height { get; private set; }
}
