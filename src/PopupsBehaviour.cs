using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Race;

/// <summary>
/// Opens and closes the popups of the screen
/// </summary>
public class PopupsBehaviour : MonoBehaviour
{
    public GhostsPopupBehaviour ghosts;
    public ConfirmPopupBehaviour confirm;
    public ConfirmPopupBehaviour gameUpdate;
    public TrophiesPositionsPopupBehaviour trophiesPositions;

    /// <summary>
    /// Opens the ghosts popup
    /// </summary>
    /// <param name="personalBest">Player's personal best</param>
    public void OpenGhosts(TrackTime personalBest)
    {
        // Open runs before activation, so the popup is given its data before it becomes active.
        ghosts.Open(personalBest);
        ghosts.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the ghosts popup
    /// </summary>
    public void CloseGhosts()
    {
        ghosts.Close();
        ghosts.gameObject.SetActive(false);
        // Closing any popup hides the whole container, so only one popup is meant to be shown at a
        // time.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the confirm popup
    /// </summary>
    /// <param name="question">Question to show</param>
    /// <param name="yes">Called when accepted</param>
    /// <param name="no">Called when declined</param>
    public void OpenConfirm(string question, UnityAction yes, UnityAction no)
    {
        confirm.Open(question, yes, no);
        confirm.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the confirm popup
    /// </summary>
    public void CloseConfirm()
    {
        // Unlike CloseGhosts, no Close method is called on the popup.
        confirm.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the game update popup
    /// </summary>
    /// <param name="question">Question to show</param>
    /// <param name="yes">Called when accepted</param>
    /// <param name="no">Called when declined</param>
    public void OpenGameUpdate(string question, UnityAction yes, UnityAction no)
    {
        gameUpdate.Open(question, yes, no);
        gameUpdate.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the game update popup
    /// </summary>
    public void CloseGameUpdate()
    {
        gameUpdate.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the trophies positions popup
    /// </summary>
    /// <param name="world">World rank</param>
    /// <param name="national">National rank</param>
    /// <param name="close">Called when closed</param>
    public void OpenTrophiesPositions(TrackRank world, TrackRank national, UnityAction close)
    {
        trophiesPositions.Open(world, national, close);
        trophiesPositions.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the trophies positions popup
    /// </summary>
    public void CloseTrophiesPositions()
    {
        trophiesPositions.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }
}

/// <summary>
/// Texts of the race info messages
/// </summary>
public class RaceInfoMessage
{
    public RaceInfoMessage() 
    {
    }
    public static string raceCompleted = "RACE\nCOMPLETED";
    public static string personalBest = "PERSONAL\nBEST";
}

/// <summary>
/// Manages the action automatically and create needed GameObjects
/// </summary>
/// <typeparam name="T">Type to be cached</typeparam>
public class PrefabCache<T>
{
    Queue<T> instances;
    CacheBehaviour<T> behaviour;

    /// <summary>
    /// The first capacity instances are created up front; a capacity of 0 creates them only when
    /// requested.
    /// </summary>
    public PrefabCache(int capacity, CacheBehaviour<T> behaviour)
    {
        // Init
        instances = new Queue<T>();
        this.behaviour = behaviour;

        // Create X instances
        for (int i = 0; i < capacity; i++)
        {
            AddInstance();
        }
    }

    // Creates an instance from the behaviour and adds it to the queue
    void AddInstance()
    {
        instances.Enqueue(behaviour.CreateInstance());
    }

    /// <summary>
    /// Returns an instance of the prefab. Pops it from the queue
    /// </summary>
    /// <returns>Prefab instance</returns>
    public T GetInstance()
    {
        // Initialize a new instance if queue is empty
        if (0 == instances.Count)
        {
            // An empty queue creates a new instance, so the pool can grow past its starting
            // capacity.
            AddInstance();
        }

        // Return whatever in the top of the queue
        return instances.Dequeue();
    }

    /// <summary>
    /// Adds the prefab instance again to the queue 
    /// </summary>
    /// <param name="instance">Prefabi instance to re-add</param>
    public void ReturnInstance(T instance)
    {
        // Returned items are not checked, so returning the same one twice puts it in the queue
        // twice.
        instances.Enqueue(instance);
    }
}
