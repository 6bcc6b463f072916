using System;
using UnityEngine;
using UnityEngine.UI;
using Outline = UnityEngine.UI.Outline;
using Image = UnityEngine.UI.Image;

[Serializable]
/// <summary>
/// Class to cache the nationality frequently used fields
/// </summary>
public class Nationality
{
    public uint id;
    public string name;
    public string code;
    public Sprite flag;

    /// <summary>
    /// Initializes a new instance of the <see cref="Nationality"/> class.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="name">Name.</param>
    /// <param name="code">Code.</param>
    /// <param name="flag">Flag.</param>
    public Nationality(uint id, string name, string code, Sprite flag)
    {
        this.id = id;
        this.name = name;
        this.code = code;
        this.flag = flag;
    }
}
    

/// <summary>
/// Class that represents the checkbox in the nationality element of the profile screen
/// </summary>
public class NationalityCheckbox : MonoBehaviour
{
    [Header("Data")]
    public uint countryId;

    [Header("Components")]
    public Text code;
    public Image flag;
    public Image checkbox;
    bool isChecked;

    [Header("Style")]
    public Color checkedOutline;
    public Sprite checkedSprite;

    public Color uncheckedOutline;
    public Sprite uncheckedSprite;

    /// <summary>
    /// Called when the checkbox selected
    /// </summary>
    public Action<NationalityCheckbox> OnChecked;

    /// <summary>
    /// Called when the checkbox is unchecked
    /// </summary>
    public Action OnUnchecked;

    Outline outline;

    /// <summary>
    /// Called from Unity
    /// </summary>
	void Awake()
    {
        // The Outline must be on the same GameObject; without it Check and Uncheck fail when they
        // set the container colour.
        outline = GetComponent<Outline>();
	}

    /// <summary>
    /// Sets data to the checkbox from server response
    /// </summary>
    /// <param name="data">"Data" as a single item from server response structure</param>
    public void SetValues(Nationality data)
    {
        // Only the id is kept from the data; the name is not stored on the checkbox.
        countryId = data.id;

        code.text = data.code;
        flag.sprite = data.flag;
    }

    /// <summary>
    /// Return true if the checkbox is selected
    /// </summary>
    /// <returns><c>true</c>, if checked, <c>false</c> otherwise.</returns>
    public bool IsChecked()
    {
        return isChecked;
    }

    /// <summary>
    /// Called from Unity. Check the checkbox if unchecked
    /// </summary>
    public void OnClick()
    {
        // Clicking an already checked box does nothing, so it can only be turned off by calling
        // Uncheck, which lets a group keep one country always selected.
        if (!IsChecked())
        {
            Check();
        }
    }

    /// <summary>
    /// Select the checkbox without checking the current status
    /// </summary>
    public void Check()
    {
        // The state is set before the callback fires, so a handler that reads IsChecked sees true;
        // a handler that unchecks other boxes in the group can rely on this one staying checked.
        isChecked = true;

        // Apply style
        checkbox.color = checkedOutline;
        checkbox.sprite = checkedSprite;

        // Same color for the container outline
        outline.effectColor = checkedOutline;

        // Fire
        OnCheckedCallback();
    }

    /// <summary>
    /// Unselect the checkbox without checking current status
    /// </summary>
    public void Uncheck()
    {
        // Uncheck always fires OnUnchecked, even when the box was already unchecked.
        isChecked = false;

        // Apply style
        checkbox.color = uncheckedOutline;
        checkbox.sprite = uncheckedSprite;

        // Same uncolor for the container outline
        outline.effectColor = uncheckedOutline;

        // Fire
        OnUncheckedCallback();
    }

    /// <summary>
    /// Fires OnChecked if set
    /// </summary>
    private void OnCheckedCallback()
    {
        if (null != OnChecked)
        {
            OnChecked(this);
        }
    }

    /// <summary>
    /// Fires OnUnchecked if set
    /// </summary>
    private void OnUncheckedCallback()
    {
        if (null != OnUnchecked)
        {
            OnUnchecked();
        }
    }
}
