/*
 * Shows one selectable dye swatch: SetDye paints the background with the dye's color and names the
 * GameObject after it, and a click marks this swatch as the only checked one among its siblings
 * before raising onClick with the stored car color and dye. SetDye must run before a click, or
 * onClick carries unset values.
 */
namespace NordaVel.Customizations
{
  using NordaVel.Engine;

  using UnityEngine;
  using UnityEngine.UI;

  public class ColorButton : BaseBehaviour
  {
    [ SerializeField ]
    Image background;

    [ SerializeField ]
    Outline border;

    [ SerializeField ]
    Image check;

    CarColors carColor;

    Dye dye;

    [ HideInInspector ]
    public DyeEvent onClick;

    protected override void Awake()
    {
      // Created here in code rather than by serialization, so listeners can only be added after
      // Awake has run.
      onClick = new DyeEvent();

      base.Awake();
    }

    protected override void CheckDependencies()
    {
      base.CheckDependencies();

      IsAssigned(background);
      IsAssigned(border);
      IsAssigned(check);
    }

    public virtual void SetDye(CarColors carColor, Dye dye)
    {
      this.carColor = carColor;
      this.dye = dye;

      background.color = this.dye.color;

      gameObject.name = this.dye.name;
    }

    public void OnClick()
    {
      // Collects every ColorButton under the same parent, including this one, so all checks are
      // cleared before this one is set.
      var colorButtons = transform.parent.GetComponentsInChildren<ColorButton>();

      for (var i = 0; i < colorButtons.Length; i++)
      {
        colorButtons[i].Unselect();
      }

      Select();

      onClick.Invoke(carColor, dye);
    }

    public void Select()
    {
      check.gameObject.SetActive(true);
    }

    public void Unselect()
    {
      check.gameObject.SetActive(false);
    }
  }
}
