/*
 * Steps through a fixed list of label and value pairs with prev and next, showing the label and
 * raising OnValueUpdated on every change, including the first one made in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class HorizontalSelectBehaviour : MonoBehaviour {
  public HorizontalSelectValue[] labelsByValues;
  public Text label;
  public Button prev;
  public Button next;

  public int initValueIndex;
  private int currentValueIndex;
  public ValueUpdated OnValueUpdated;

  private int matchValue;

  public int value { get; private set; }

  private void Awake()
  {
    ChangeValue(initValueIndex);
  }

  private void Update() {
  }

  public delegate void ValueUpdated();

  public void SetValue(int value) {
    matchValue = value;
    // FindIndex reads matchValue through MatchValue; a value found in no entry gives -1, and
    // ChangeValue then throws.
    int optionIndex = System.Array.FindIndex(labelsByValues, MatchValue);
    ChangeValue(optionIndex);
  }

  private bool MatchValue(HorizontalSelectValue option) {
    return option.value == matchValue;
  }

  private void ChangeValue(int valueIndex) {
    currentValueIndex = valueIndex;
    label.text = labelsByValues[valueIndex].label;
    value = labelsByValues[valueIndex].value;
    triggerEvent();
  }

  public void Prev() {
    // Prev and Next stop at the ends instead of wrapping around.
    if(currentValueIndex > 0) {
      ChangeValue(currentValueIndex-1);
    }
  }

  public void Next() {
    if(currentValueIndex < labelsByValues.Length - 1) {
      ChangeValue(currentValueIndex+1);
    }
  }

  private void triggerEvent() {
    if(OnValueUpdated != null) {
      OnValueUpdated();
    }
  }
}
