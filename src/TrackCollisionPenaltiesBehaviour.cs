/*
 * Turns collisions with colliders using either of two physics materials into penalties on the
 * RaceTimeController, at most one per second through a PenaltyWatcher. The race-start event
 * attaches the handler and the finish event detaches it. Collisions outside a race still reach the
 * watcher and start its one-second wait, but they call nothing on the controller.
 */
using UnityEngine;
using Penalty;

public class TrackCollisionPenaltiesBehaviour : MonoBehaviour
{

    public RaceTimeController controller;
    PenaltyWatcher watcher;

    public void Awake()
    {
        // The repeat rate is 1 second, so continuous contact gives one penalty per second of game
        // time.
        watcher = new PenaltyWatcher(1);
    }

    void OnEnable()
    {
        RaceStartController.onRaceStart += startWatching;
        FinishLineController.onFinished += stopWatching;
    }

    void OnDisable()
    {
        RaceStartController.onRaceStart -= startWatching;
        FinishLineController.onFinished -= stopWatching;
    }

    void PenaltyHandler()
    {
        controller.OnPenalty();
    }

    /// <summary>
    /// Each call adds another handler, so two race starts without a finish in between would
    /// penalize twice per fired notice.
    /// </summary>
    public void startWatching()
    {
        watcher.penaltyHandler += PenaltyHandler;
    }

    public void stopWatching()
    {
        watcher.penaltyHandler -= PenaltyHandler;
    }

    void OnCollisionEnter(Collision info)
    {
        NoticeWatcher(info.collider);
    }

    /// <summary>
    /// Stay runs on every physics step while contact lasts, and the watcher keeps this from
    /// penalizing each step.
    /// </summary>
    void OnCollisionStay(Collision info)
    {
        NoticeWatcher(info.collider);
    }

    void NoticeWatcher(Collider other)
    {
        // Reading Collider.material gives an instance whose name ends in " (Instance)", so the
        // names are matched with that suffix.
        if (other.material.name == "Track (Instance)" || other.material.name == "Pneu_barrier (Instance)") {
            watcher.notice(Time.time);
        }
    }

}
