/*
 * Button that shows a zero-based color count as a one-based number and, on click, raises onClick
 * with the stored zero-based value.
 */
namespace NordaVel.Customizations
{
  using NordaVel.Engine;

  using UnityEngine;
  using UnityEngine.Events;
  using UnityEngine.UI;

  public class ColorsCountEvent : UnityEvent<byte> { }

  public class ColorsCountButton : BaseBehaviour
  {
    [ SerializeField ]
    Text number;

    byte count;

    public ColorsCountEvent onClick;

    protected override void Awake()
    {
      onClick = new ColorsCountEvent();

      base.Awake();
    }

    protected override void CheckDependencies()
    {
      base.CheckDependencies();

      IsAssigned(number);
    }

    public void SetCount(byte count)
    {
      this.count = count;

      // The addition is done as int, so a count of 0 shows "1" and 255 shows "256" without
      // wrapping.
      number.text = (this.count + 1).ToString();
    }

    public void OnClick()
    {
      onClick.Invoke(count);
    }
  }
}
