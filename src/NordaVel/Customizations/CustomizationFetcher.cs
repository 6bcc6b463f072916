/*
 * Asks the Api for the player's skins and turns the JSON reply into a Customization for onFetched;
 * any response code other than OK only raises onFailed. The server reference is taken from the
 * singleton in Awake, so Fetch works only after Awake has run.
 */
namespace NordaVel.Customizations
{
  using NordaVel.Customizations;
  using NordaVel.Engine;

  using System;

  using UnityEngine;

  public class CustomizationFetcher : BaseBehaviour
  {
    private Api server;

    public Action<Customization> onFetched;

    public Action onFailed;

    protected override void Awake()
    {
      server = Singleton<Api>.GetInstance();

      base.Awake();
    }

    protected override void CheckDependencies()
    {
      base.CheckDependencies();

      IsAssigned(server);
    }

    public void Fetch()
    {
      server.Skins(OnDone);
    }

    private void OnDone(Response response)
    {
      if (response.code == ResponseCode.OK)
      {
        // JsonUtility fills public fields by name, so the snake_case field names in ResponseData
        // must match the keys in the reply body.
        var data = JsonUtility.FromJson<ResponseData>(response.body);

        if (onFetched != null)
        {
          onFetched(data.GetSkins());
        }
      }
      else
      {
        if (onFailed != null)
        {
          onFailed();
        }
      }
    }

    [ Serializable ]
    public class ResponseData
    {
      /// <summary>
      /// A key missing from the JSON leaves its field at its default value.
      /// </summary>
      public Skin car_body;
      public Skin wheels;
      public Skin helmet;

      public ResponseData(Skin car_body, Skin wheels, Skin helmet)
      {
        this.car_body = car_body;
        this.wheels = wheels;
        this.helmet = helmet;
      }

      public Customization GetSkins()
      {
        // Converts the wire-format field names to the camelCase ones used by the rest of the code.
        return new Customization(car_body, wheels, helmet);
      }
    }
  }

  [ Serializable ]
  public class Customization
  {
    public Skin carBody;
    public Skin wheels;
    public Skin helmet;

    public Customization(Skin carBody, Skin wheels, Skin helmet)
    {
      this.carBody = carBody;
      this.wheels = wheels;
      this.helmet = helmet;
    }
  }
}
