/*
 * Holds a round's identifier and supplies a fixed object id for saving through ISaveable.
 */
using UnityEngine;

[System.Serializable]
public class Round : ISaveable
{

 
    public string id;

    public Round(string Id)
    {
        this.Id = Id;

    }

    public string Id { get; set; }

    #region ISaveable implementation


    /// <summary>
    /// Returns the same constant for every instance, whatever Id holds.
    /// </summary>
    public string GetObjectId()
    {
        return "round";
    }
    #endregion




}
