/*
 * Shared leaderboard menu screen with the header hidden. On entry it picks a provider, sets
 * titles, applies the base layout, then reloads the leaderboard from that provider. Subclasses
 * supply the provider and may change the title.
 */
using UnityEngine;
using System;

public class LeaderboardsState : MenuScreenState {
    public TracksBehaviour tracks;
    public LeaderboardBehaviour leaderboard;
    public LeaderboardProvider provider;
    public string title;
    public string valueTitle;

    public LeaderboardsState() {
        contentName = "Leaderboards";
        headerHeight = 0f;
    }

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // This must run first because Reload below uses provider and GetTitle may depend on state
        // it sets.
        SetProvider();

        leaderboard.SetTitle (GetTitle());
        leaderboard.SetValueTitle (GetValueTitle());

        menu.header.gameObject.SetActive (false);

        // Reload runs only after the base has switched the content to "Leaderboards" and set the
        // buttons.
        base.OnStateEnter (animator, stateInfo, layerIndex);

        leaderboard.Reload (provider);
    }

    public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        menu.header.gameObject.SetActive (true);

        base.OnStateExit (animator, stateInfo, layerIndex);
    }

    /// <summary>
    /// The base version throws, so any state that reaches this class's entry without overriding it
    /// fails there.
    /// </summary>
    virtual public void SetProvider() {
        throw new EmptyLeaderboardProviderException();
    }

    /// <summary>
    /// Defaults to the title field; the track states override this with the track name.
    /// </summary>
    virtual public string GetTitle() {
        return title;
    }

    virtual public string GetValueTitle() {
        return valueTitle;
    }
}

/// <summary>
/// Signals that a leaderboard state was entered without a provider-choosing override.
/// </summary>
public class EmptyLeaderboardProviderException : Exception {
    public EmptyLeaderboardProviderException() : base() {}
}
