/*
 * Maps numeric ids to texture paths under Resources, in two separate id spaces, one for decals and
 * one for add-ons, so decal 1 and add-on 1 are different textures. The Get methods load
 * synchronously and return the texture at once; the Request methods start a coroutine that loads
 * asynchronously and hands the result to OnDecalReady or OnAddonReady. The callbacks carry only
 * the texture, not the id, so a listener with several requests in flight sees results in
 * completion order and cannot tell them apart by id.
 */
namespace NordaVel.Customizations
{
  using NordaVel.Engine;

  using System.Collections;
  using System.Collections.Generic;
  using System;

  using UnityEngine;

  public class CustomizationDatabase : BaseBehaviour
  {
    public Action<Texture2D> OnDecalReady;

    public Action<Texture2D> OnAddonReady;

    /// <summary>
    /// Car, helmet and wheel decals share one id range, 1 to 31; the paths are relative to a
    /// Resources folder and have no file extension.
    /// </summary>
    private Dictionary<uint, string> decalTextures = new Dictionary<uint, string>
    {
      { 1, "Customizations/CarDecals/formula_decalA_R" },
      { 2, "Customizations/CarDecals/formula_decalB_R" },
      { 3, "Customizations/CarDecals/formula_decalC_R" },
      { 4, "Customizations/CarDecals/formula_decalD_R" },
      { 5, "Customizations/CarDecals/formula_decalE_R" },
      { 6, "Customizations/CarDecals/formula_decalF_R" },
      { 7, "Customizations/CarDecals/formula_decalG_R" },
      { 8, "Customizations/CarDecals/formula_decalA_RG" },
      { 9, "Customizations/CarDecals/formula_decalB_RG" },
      { 10, "Customizations/CarDecals/formula_decalC_RG" },
      { 11, "Customizations/CarDecals/formula_decalD_RG" },
      { 12, "Customizations/CarDecals/formula_decalE_RG" },
      { 13, "Customizations/CarDecals/formula_decalF_RG" },
      { 14, "Customizations/CarDecals/formula_decalG_RG" },
      { 15, "Customizations/CarDecals/formula_decalH_RG" },
      { 16, "Customizations/CarDecals/formula_decalI_RG" },
      { 17, "Customizations/CarDecals/formula_decalJ_RG" },
      { 18, "Customizations/CarDecals/formula_decalA_RGB" },
      { 19, "Customizations/CarDecals/formula_decalB_RGB" },
      { 20, "Customizations/CarDecals/formula_decalC_RGB" },
      { 21, "Customizations/CarDecals/formula_decalD_RGB" },
      { 22, "Customizations/CarDecals/formula_decalE_RGB" },
      { 23, "Customizations/CarDecals/formula_decalF_RGB" },
      { 24, "Customizations/CarDecals/formula_decalG_RGB" },
      { 25, "Customizations/HelmetDecals/driver_helmet_RG_A" },
      { 26, "Customizations/HelmetDecals/driver_helmet_RG_B" },
      { 27, "Customizations/WheelsDecals/tyreA" },
      { 28, "Customizations/WheelsDecals/tyreB" },
      { 29, "Customizations/WheelsDecals/tyreC" },
      { 30, "Customizations/WheelsDecals/tyreD" },
      { 31, "Customizations/WheelsDecals/tyreE" },
    };

    /// <summary>
    /// Add-on ids run from 1 to 11, with car, helmet and wheel add-ons in consecutive blocks.
    /// </summary>
    private Dictionary<uint, string> addonTextures = new Dictionary<uint, string>
    {
      { 1, "Customizations/CarAddons/formula_add-onsA" },
      { 2, "Customizations/CarAddons/formula_add-onsB" },
      { 3, "Customizations/CarAddons/formula_add-onsC" },
      { 4, "Customizations/CarAddons/formula_add-onsD" },
      { 5, "Customizations/CarAddons/formula_add-onsE" },
      { 6, "Customizations/CarAddons/formula_add-onsF" },
      { 7, "Customizations/HelmetAddons/driver_helmet_add-ons_A" },
      { 8, "Customizations/HelmetAddons/driver_helmet_add-ons_B" },
      { 9, "Customizations/HelmetAddons/driver_helmet_add-ons_C" },
      { 10, "Customizations/HelmetAddons/driver_helmet_add-ons_D" },
      { 11, "Customizations/WheelsAddons/tyre-add-ons" },
    };

    protected override void Awake()
    {
      base.Awake();
    }

    public Texture2D GetDecalTexture(uint id)
    {
      // An id missing from the table throws KeyNotFoundException here instead of returning null.
      var path = decalTextures[id];

      // Returns null when no asset exists at the path or when the asset is not a Texture2D.
      return Resources.Load(path, typeof(Texture2D)) as Texture2D;
    }

    public Texture2D GetAddonTexture(uint id)
    {
      var path = addonTextures[id];

      return Resources.Load(path, typeof(Texture2D)) as Texture2D;
    }

    public void RequestDecalTexture(uint id)
    {
      // Returns at once; the texture arrives later through OnDecalReady, and the coroutine stops
      // if this object is disabled or destroyed first.
      StartCoroutine(LoadDecalTexture(id));
    }

    protected void ProvideDecalTexture(Texture2D tex)
    {
      if (OnDecalReady != null)
      {
        OnDecalReady(tex);
      }
    }

    protected IEnumerator LoadDecalTexture(uint id)
    {
      // The lookup runs on the coroutine's first step, which happens inside StartCoroutine, so an
      // unknown id throws from RequestDecalTexture itself.
      var path = decalTextures[id];

      var request = Resources.LoadAsync(path);

      // Yielding the ResourceRequest resumes the coroutine once the load has finished.
      yield return request;

      // A missing asset or a non-texture asset reaches listeners as null.
      ProvideDecalTexture(request.asset as Texture2D);
    }

    public void RequestAddonTexture(uint id)
    {
      StartCoroutine(LoadAddonTexture(id));
    }

    protected void ProvideAddonTexture(Texture2D tex)
    {
      if (OnAddonReady != null)
      {
        OnAddonReady(tex);
      }
    }

    protected IEnumerator LoadAddonTexture(uint id)
    {
      var path = addonTextures[id];

      var request = Resources.LoadAsync(path);

      yield return request;

      ProvideAddonTexture(request.asset as Texture2D);
    }
  }
}
