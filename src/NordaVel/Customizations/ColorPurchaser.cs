/*
 * Buys a dye for a car color through the server and reports the pair through onSuccess when the
 * response code is 201; any other code goes to the base handler.
 */
namespace NordaVel.Customizations
{
  using NordaVel.Engine;

  using System;

  public class ColorPurchaser : BasePurchaser
  {
    private CarColors carColor;

    private Dye dye;

    public Action<CarColors, Dye> onSuccess;

    public void Buy(CarColors carColor, Dye dye)
    {
      this.carColor = carColor;
      this.dye = dye;

      // The pair is stored first because the callback has only the response to work with.
      server.UnlockColor(dye.id, dye.price, OnDone);
    }

    protected override void OnDone(Response response)
    {
      if (response.code == 201)
      {
        if (onSuccess != null)
        {
          onSuccess(carColor, dye);
        }
      }
      else
      {
        base.OnDone(response);
      }

      // The dye is cleared after each response, so GetPurchasePrice only has a dye between Buy and
      // OnDone.
      dye = null;
    }

    protected override uint GetPurchasePrice()
    {
      return dye.price;
    }
  }
}
