/*
 * Keeps a float between minimalValue and maximalValue that the user either types into an input
 * field or steps with prev and next by increment. Stepping first snaps an off-grid value onto the
 * increment grid. FormatValue rewrites the field and raises OnValueChange.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel {
  public class IncrementalInputSelectBehaviour : Engine.BaseBehaviour {
    [Header("UI elements")]
    [SerializeField]
    private InputField field;
    [SerializeField]
    private Button prev;
    [SerializeField]
    private Button next;
    [Header("Configuration")]
    [SerializeField]
    private float minimalValue;
    [SerializeField]
    private float maximalValue;
    [SerializeField]
    private float increment;
    [SerializeField]
    private string format;
    [Header("Debug")]
    [SerializeField]
    private float number;

    [Header("Events")]
    public SensitivityChange OnValueChange;

    public float value {
      get { return number; }
      set { number = value; FormatValue(); }
     }

    /// <summary>
    /// Worked in hundredths to avoid float modulo error: number 0.35 with increment 0.1 gives 35 %
    /// 10 = 5, so 0.05.
    /// </summary>
    protected float remainder { get {
      int n = Mathf.RoundToInt(number * 100);
      int inc = Mathf.RoundToInt(increment * 100);

      return (n % inc) / 100.0f;
    } }

    public void ParseValue(string text) {
      // Empty text sets 0 without clamping, formatting or raising the event.
      if (string.IsNullOrEmpty(text)) {
        number = 0;
        return;
      }

      // The field shows the text as typed; the clamped number appears only after FormatValue runs.
      field.text = text;

      if (text.StartsWith(".")) {
        text = "0" + text;
      }

      // float.Parse uses the current culture and throws on text it cannot parse.
      number = float.Parse(text);

      if (number < minimalValue) {
        number = minimalValue;
      } else if (maximalValue < number) {
        number = maximalValue;
      }
    }

    /// <summary>
    /// The text argument is ignored; the field is rebuilt from number.
    /// </summary>
    public void FormatValue(string text = null) {
      field.text = string.Format(format, number);
      OnValueChange.Invoke(number);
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
      // From 0.35 with increment 0.1, this snaps to 0.30 and then steps to 0.40; PrevValue from
      // 0.35 stops at 0.30.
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
}
