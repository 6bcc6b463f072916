/*
 * Holds the client's copy of one multiplayer race room and turns each incoming update into an
 * Action callback that listeners can subscribe to. The Set methods store data and raise the
 * matching callbacks, and the Get and Is methods read the data back. The flags full, started and
 * finished move the room from lobby to race to end, and the attached countdown timer drives the
 * race. While the lobby is full but the race has not started, the timer's ticks are the pre-race
 * countdown and its end starts the race. The race then restarts the timer with the race length,
 * and while the race is running the ticks are remaining time and the timer's end finishes the
 * race. SetRoom with a new room id wipes all of this, so anything stored earlier for another room
 * is lost.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using NordaVel.Engine;

namespace NordaVel
{

[RequireComponent(typeof(SecondsCountdownBehaviour))]
[RequireComponent(typeof(GhostDecoderBehaviour))]
public class MultiplayerGameState : Singleton<MultiplayerGameState>
{

    /// <summary>
    /// Callbacks are public delegate fields, each checked for null before it is called, so a
    /// missing listener is skipped without error.
    /// </summary>
    public Action<byte> OnLobbySize;
    public Action<LobbyPlayer[]> OnPlayerUpdate;
    public Action OnFullLobby;
    public Action<TrackData> OnTrack;
    public Action<byte> OnCountdownChange;
    public Action<uint> OnRemainingTimeChange;
    public Action<int> OnStartRace;
    public Action OnRaceInProgress;
    public Action OnEndRace;
    public Action OnResults;


    [SerializeField]
    private uint roomId;
    /// <summary>
    /// size is the player count at which SetPlayers marks the lobby full; length is the value
    /// StartRace hands to the timer as the race duration.
    /// </summary>
    [SerializeField]
    private byte size;
    [SerializeField]
    private uint length;
    /// <summary>
    /// raceStart and raceEnd are compared with Time.realtimeSinceStartup in SetTimes; once both are
    /// non-zero, later SetTimes calls are ignored.
    /// </summary>
    [SerializeField]
    private float raceStart;
    [SerializeField]
    private float raceEnd;
    [SerializeField]
    private byte countdown;
    [SerializeField]
    private uint time;
    [SerializeField]
    private List<LobbyPlayer> players = new List<LobbyPlayer>();
    [SerializeField]
    private MultiplayerRanksData worldRank;
    [SerializeField]
    private MultiplayerRanksData nationalRank;
    [SerializeField]
    private TrackData track;
    /// <summary>
    /// full is set only by SetPlayers and started/finished by the timer paths or SetTimes; only a
    /// SetRoom with a new id clears them.
    /// </summary>
    [SerializeField]
    private bool full;
    [SerializeField]
    private bool started;
    [SerializeField]
    private bool finished;
    /// <summary>
    /// trackLoaded changes only through SetTrackLoaded and survives a room change; SkipAdverts
    /// reads it.
    /// </summary>
    [SerializeField]
    private bool trackLoaded;

    private SecondsCountdownBehaviour timer;
    private GhostDecoderBehaviour decoder;

    /// <summary>
    /// The timer and decoder are guaranteed by RequireComponent and must be fetched here, because
    /// OnEnable, which Unity runs after Awake, subscribes to the timer.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        timer = GetComponent<SecondsCountdownBehaviour>();
        decoder = GetComponent<GhostDecoderBehaviour>();
    }

    protected void OnEnable()
    {
        timer.OnChange += TimerChange;
        timer.OnDone += TimerDone;
    }

    /// <summary>
    /// Unsubscribing mirrors OnEnable, so a disabled state ignores timer events and no handler is
    /// added twice on re-enable.
    /// </summary>
    protected void OnDisable()
    {
        timer.OnChange -= TimerChange;
        timer.OnDone -= TimerDone;
    }

    /// <summary>
    /// One timer serves both phases, and the flags pick which value a tick updates: for example,
    /// full and not started with 5 sets countdown to 5 and raises OnCountdownChange(5). Ticks
    /// before the lobby is full or after the race finishes are dropped.
    /// </summary>
    protected void TimerChange(int totalSeconds)
    {
        if (full && !started) {
            countdown = (byte)totalSeconds;
            if (OnCountdownChange != null) {
                OnCountdownChange(countdown);
            }
        } else {
            if (full && started && !finished) {
                time = (uint)totalSeconds;
                if (OnRemainingTimeChange != null) {
                    OnRemainingTimeChange(time);
                }
            }
        }
    }

    /// <summary>
    /// Like TimerChange, the flags decide what the timer's end means: it starts the race after the
    /// countdown and ends it after the race time.
    /// </summary>
    protected void TimerDone()
    {
        if (full && !started) {
            StartRace();
        } else {
            if (full && started && !finished) {
                EndRace();
            }
        }
    }

    /// <summary>
    /// started is set before the timer restarts, so the new ticks go to remaining time and not to
    /// the countdown. track.id is read here, so SetTrack must have run first.
    /// </summary>
    void StartRace()
    {
        started = true;
        time = length;
        timer.StartCountdown((int)time);
        if (OnStartRace != null) {
            OnStartRace(track.id);
        }
    }

    /// <summary>
    /// Setting finished makes TimerChange and TimerDone ignore any later timer events.
    /// </summary>
    void EndRace()
    {
        finished = true;
        if (OnEndRace != null) {
            OnEndRace();
        }
    }

    /// <summary>
    /// Resetting happens only when the id changes; repeating the same id keeps all state and only
    /// re-raises OnLobbySize.
    /// </summary>
    public void SetRoom(uint roomId, byte size, uint length)
    {
        if (this.roomId != roomId) {
            this.roomId = roomId;
            this.size = size;
            this.length = length;
            raceStart = 0;
            raceEnd = 0;
            countdown = 0;
            time = 0;
            players.Clear();
            worldRank = null;
            nationalRank = null;
            track = null;
            full = false;
            started = false;
            finished = false;
        }
        if (OnLobbySize != null) {
            OnLobbySize(size);
        }
    }

    /// <summary>
    /// The list takes the caller's elements, and OnPlayerUpdate gets the caller's array itself, not
    /// a copy.
    /// </summary>
    public void SetPlayers(LobbyPlayer[] players)
    {
        this.players.Clear();
        this.players.AddRange(players);
        if (OnPlayerUpdate != null) {
            OnPlayerUpdate(players);
        }
        // full is latched: with size 4, an update of 3 players does nothing and the next update of
        // 4 raises OnFullLobby once. A later drop back to 3 does not clear it.
        if (!full && size == players.Length) {
            full = true;
            if (OnFullLobby != null) {
                OnFullLobby();
            }
        }
    }

    public void SetTrack(TrackData track)
    {
        this.track = track;
        if (OnTrack != null) {
            OnTrack(track);
        }
    }

    /// <summary>
    /// Times are accepted only while at least one stored bound is zero, which in practice means the
    /// first call after a room reset.
    /// </summary>
    public void SetTimes(float raceStart, float raceEnd, byte countdown, uint time)
    {
        if (this.raceStart != 0 && this.raceEnd != 0) {
            return;
        }
        this.raceStart = raceStart;
        this.raceEnd = raceEnd;
        this.countdown = countdown;
        this.time = time;
        // A positive countdown means the race has not begun yet. With no countdown, a race whose
        // start has passed on the local realtime clock (the times MultiplayerBehaviour gives) is
        // in progress until raceEnd, and the timer runs the remaining time; after raceEnd it has
        // finished.
        if (0 < this.countdown) {
            timer.StartCountdown(this.countdown);
        } else {
            // Rounding up to whole seconds means 12.3 s counts as 13 when compared with the race
            // bounds.
            float now = Mathf.Ceil(Time.realtimeSinceStartup);
            // A race joined midway runs the timer from the supplied time, not from length, and
            // StartRace and OnStartRace are skipped.
            if (raceStart <= now && now < raceEnd) {
                started = true;
                finished = false;
                timer.StartCountdown((int)this.time);
                if (OnRaceInProgress != null) {
                    OnRaceInProgress();
                }
            } else {
                // When now is still before raceStart and there is no countdown, no flag changes
                // and the timer is not started.
                if (raceStart <= now && raceEnd <= now) {
                    started = true;
                    finished = true;
                }
            }
        }
    }

    /// <summary>
    /// Each list player is looked up by id in every dictionary, and a player missing from one keeps
    /// their earlier value for that field.
    /// </summary>
    public void SetRaceTimes(
        Dictionary<uint, long> times,
        Dictionary<uint, long[]> splits,
        Dictionary<uint, byte> positions,
        Dictionary<uint, string> ghosts
    )
    {
        for (int i = 0; i < players.Count; i++) {
            long raceTime;
            bool newRecord = false;
            if (times.TryGetValue(players[i].id, out raceTime)) {
                var time = TrackTime.createFromMilliseconds(raceTime);
                // The comparison must come before SetRaceTime overwrites the previous time. A
                // ghost is decoded only when the new time is lower than the stored one.
                newRecord = time.CompareTo(players[i].raceTime) < 0;
                players[i].SetRaceTime(time);
            }
            long[] playerSplits;
            if (splits.TryGetValue(players[i].id, out playerSplits)) {
                players[i].SetSplits(playerSplits);
            }
            byte playerPosition;
            if (positions.TryGetValue(players[i].id, out playerPosition)) {
                players[i].SetPosition(playerPosition);
            }
            string ghost;
            if (newRecord && ghosts.TryGetValue(players[i].id, out ghost)) {
                players[i].SetGhost(decoder.Decode(ghost));
            }
        }
        if (OnPlayerUpdate != null) {
            OnPlayerUpdate(players.ToArray());
        }
    }

    /// <summary>
    /// Players without an entry in results keep their values. The rank data is stored before the
    /// callbacks, so OnResults listeners can read the new ranks through the getters.
    /// </summary>
    public void SetResults(Dictionary<uint, MultiplayerResult> results, MultiplayerRanksData world, MultiplayerRanksData national)
    {
        foreach (LobbyPlayer player in players) {
            MultiplayerResult result;
            if (results.TryGetValue(player.id, out result)) {
                player.SetPosition(result.position);
                player.SetRaceTime(result.time);
                player.SetPoints(result.racePoints);
                player.SetFuel(result.raceFuel);
                player.SetCoins(result.raceCoins);
            }
        }
        this.worldRank = world;
        this.nationalRank = national;
        if (OnPlayerUpdate != null) {
            OnPlayerUpdate(players.ToArray());
        }
        if (OnResults != null) {
            OnResults();
        }
    }

    public void SetTrackLoaded(bool loaded)
    {
        trackLoaded = loaded;
    }

    public uint GetRoomId()
    {
        return roomId;
    }

    public LobbyPlayer[] GetPlayers()
    {
        // The array is new, but the LobbyPlayer objects in it are the same ones this state
        // updates.
        return players.ToArray();
    }

    /// <summary>
    /// The winner is the player with position 1; before positions arrive there is none, and an
    /// empty time is returned.
    /// </summary>
    public TrackTime GetBestTime()
    {
        LobbyPlayer player = players.Find(x => x.position == 1);
        if (player == null) {
            return TrackTime.createEmpty();
        }
        return player.raceTime;
    }

    /// <summary>
    /// An unknown id makes Find return null, and reading raceTime then throws.
    /// </summary>
    public TrackTime GetPlayersTime(int playerId)
    {
        return players.Find(x => x.id == playerId).raceTime;
    }

    /// <summary>
    /// Returns the winner's split at index position, or 0 when there is no winner or the index is
    /// past the last split; a negative index throws.
    /// </summary>
    public long GetBestGap(int position)
    {
        LobbyPlayer player = players.Find(x => x.position == 1);
        if (player == null || position >= player.splits.Length) {
            return 0;
        }
        return player.splits[position];
    }

    public long GetPlayersGap(int playerId, int position)
    {
        LobbyPlayer player = players.Find(x => x.id == playerId);
        if (position < player.splits.Length) {
            return player.splits[position];
        }
        return 0;
    }

    /// <summary>
    /// Unlike the other per-player getters, an unknown id gives an empty rank here instead of
    /// throwing.
    /// </summary>
    public TrackRank GetPlayersPosition(int playerId)
    {
        LobbyPlayer player = players.Find(x => x.id == playerId);
        if (player == null) {
            return TrackRank.CreateEmpty();
        }
        return new TrackRank(player.position);
    }

    /// <summary>
    /// These getters, like GetPlayersTime, throw on an id that is not in the list.
    /// </summary>
    public byte GetPlayersFuel(int playerId)
    {
        return players.Find(x => x.id == playerId).fuel;
    }

    public byte GetPlayersRaceFuel(int playerId)
    {
        return players.Find(x => x.id == playerId).raceFuel;
    }

    public ushort GetPlayersRaceCoins(int playerId)
    {
        return players.Find(x => x.id == playerId).raceCoins;
    }

    public int GetPlayersRacePoints(int playerId)
    {
        return players.Find(x => x.id == playerId).racePoints;
    }

    /// <summary>
    /// Rank getters return 0 until SetResults supplies the data, and again after a SetRoom with a
    /// new id.
    /// </summary>
    public uint GetWorldRankBefore()
    {
        if (worldRank == null) {
            return 0;
        }
        return worldRank.from;
    }

    public uint GetWorldRankAfter()
    {
        if (worldRank == null) {
            return 0;
        }
        return worldRank.to;
    }

    public ulong GetWorldPlayers()
    {
        if (worldRank == null) {
            return 0;
        }
        return worldRank.total;
    }

    public uint GetNationalRankBefore()
    {
        if (nationalRank == null) {
            return 0;
        }
        return nationalRank.from;
    }

    public uint GetNationalRankAfter()
    {
        if (nationalRank == null) {
            return 0;
        }
        return nationalRank.to;
    }

    public ulong GetNationalPlayers()
    {
        if (nationalRank == null) {
            return 0;
        }
        return nationalRank.total;
    }

    public byte GetCountdown()
    {
        return countdown;
    }

    public uint GetRemainingTime()
    {
        return time;
    }

    public bool IsFull()
    {
        return full;
    }

    public bool IsStarted()
    {
        return started;
    }

    public bool IsFinished()
    {
        return finished;
    }

    public bool IsTrackLoaded()
    {
        return trackLoaded;
    }

    /// <summary>
    /// Re-raises the size, players, track and remaining time from the stored state. Countdown, full
    /// lobby and results are not re-raised.
    /// </summary>
    public void TriggerReload()
    {
        if (OnLobbySize != null) {
            OnLobbySize(size);
        }
        if (OnPlayerUpdate != null) {
            OnPlayerUpdate(players.ToArray());
        }
        if (OnTrack != null) {
            OnTrack(track);
        }
        if (OnRemainingTimeChange != null) {
            OnRemainingTimeChange(time);
        }
    }

    /// <summary>
    /// True only while a race is in progress and its track has loaded.
    /// </summary>
    public bool SkipAdverts()
    {
        return IsStarted() && IsTrackLoaded() && !(IsFinished());
    }

}
}
