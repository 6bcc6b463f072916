/*
 * Wraps a child HorizontalSelectBehaviour as a level-of-detail option and forwards its value
 * changes to OnValueUpdated once Start has hooked them up.
 */
using UnityEngine;

public class LevelOfDetailsOptionBehaviour : MonoBehaviour
{
    private HorizontalSelectBehaviour select;
    public delegate void ValueUpdated(int value);
    public ValueUpdated OnValueUpdated;

    protected void Awake()
    {
        select = GetComponentInChildren<HorizontalSelectBehaviour>();
    }

    protected void Start()
    {
        select.OnValueUpdated = UpdateLevelOfDetails;
    }

    public void UpdateLevelOfDetails()
    {
        if (OnValueUpdated != null)
        {
            OnValueUpdated(select.value);
        }
    }

    public void SetValue(int value)
    {
        // SetValue may run before Awake, so the child select is looked up on demand.
        if (select == null)
        {
            select = GetComponentInChildren<HorizontalSelectBehaviour>();
        }
        select.SetValue(value);
    }
}
