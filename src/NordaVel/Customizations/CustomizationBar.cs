/*
 * Replaces the contents of a scroll view with the given items and scrolls it back to the start.
 */
namespace NordaVel.Customizations
{
  using NordaVel.Engine;

  using UnityEngine;
  using UnityEngine.UI;

  public class CustomizationBar : BaseBehaviour
  {
    [ SerializeField ]
    ScrollRect scroll;

    protected override void CheckDependencies()
    {
      base.CheckDependencies();

      IsAssigned(scroll);
    }

    public void SetItems(GameObject[] items)
    {
      scroll.normalizedPosition = Vector2.zero;

      // Destroy takes effect at the end of the frame, so childCount stays fixed while this index
      // loop runs; the old children still sit beside the new ones until then.
      for (var i = 0; i < scroll.content.childCount; i++)
      {
        Destroy(scroll.content.GetChild(i).gameObject);
      }

      for (var j = 0; j < items.Length; j++)
      {
        // Passing false keeps each item's local layout values instead of its world position.
        items[j].transform.SetParent(scroll.content, false);
      }
    }
  }
}
