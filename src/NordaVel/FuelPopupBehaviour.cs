/*
 * Declares a BasePopupBehaviour subclass that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using NordaVel.Engine;

namespace NordaVel {
  public class FuelPopupBehaviour : BasePopupBehaviour {
  }
}
