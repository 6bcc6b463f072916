/*
 * Base for animator states that drive screen music; it only holds the music behaviour reference
 * for subclasses.
 */
using UnityEngine;

public class MusicState : StateMachineBehaviour {
    public ScreenMusicBehaviour music;

    public MusicState() {}
}
