/*
 * Works like a stepper with a text label, storing the value as signed hundredths in an sbyte, so
 * it spans -1.28 to 1.27. The value property converts both ways, and every change through the
 * setter or the buttons formats the label and raises OnValueChange.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel {
  public class IncrementalSelectBehaviour : Engine.BaseBehaviour {
    [Header("UI elements")]
    [SerializeField]
    private Text textValue;
    [SerializeField]
    private Button prev;
    [SerializeField]
    private Button next;
    [Header("Configuration")]
    [SerializeField]
    private SByte minimalValue;
    [SerializeField]
    private SByte maximalValue;
    [SerializeField]
    private SByte increment;
    [SerializeField]
    private string format;
    [Header("Debug")]
    [SerializeField]
    private SByte number;

    [Header("Events")]
    public SensitivityChange OnValueChange;

    public float value {
      get { return number / 100f; }
      // Values beyond the sbyte range wrap in the cast: 1.5 becomes 150, which is stored as -106.
      set { number = (SByte)Mathf.RoundToInt(value * 100); FormatValue(); }
     }

    /// <summary>
    /// Integer modulo: number 55 with increment 10 gives 5, so PrevValue moves to 50 and NextValue
    /// to 60.
    /// </summary>
    protected SByte remainder { get { return (SByte)(number % increment); } }

    protected override void CheckDependencies() {
      base.CheckDependencies();
      IsAssigned(textValue);
      IsAssigned(prev);
      IsAssigned(next);
    }

    public void FormatValue() {
      textValue.text = string.Format(format, value);
      OnValueChange.Invoke(value);
    }

    public void PrevValue() {
      if (remainder != 0) {
        number -= remainder;
      } else {
        number -= increment;
      }

      if (number < minimalValue) {
        number = minimalValue;
      }

      FormatValue();
    }

    public void NextValue() {
      if (remainder != 0) {
        number -= remainder;
      }
      number += increment;

      if (maximalValue < number) {
        number = maximalValue;
      }

      FormatValue();
    }
  }

  /// <summary>
  /// Both select behaviours raise this event with the new float value.
  /// </summary>
  [Serializable]
  public class SensitivityChange : UnityEngine.Events.UnityEvent<float> {}
}
