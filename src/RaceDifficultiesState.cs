/*
 * Race menu state that builds the difficulty tiles before the base switches content to "Race".
 */
using UnityEngine;

public class RaceDifficultiesState : MenuScreenState {
    public DifficultyTilesBehaviour difficulties;

    public RaceDifficultiesState() {
        contentName = "Race";
    }

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The tiles are created before the content switch and buttons are applied.
        difficulties.CreateTiles();

        base.OnStateEnter (animator, stateInfo, layerIndex);
    }
}
