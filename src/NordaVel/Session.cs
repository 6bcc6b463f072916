using System.Linq;
using UnityEngine;

namespace NordaVel {
    /**
   * User session caches and provides user information for a while since on-disk save is very
   * complex. Solely values may be set from UI directly hence now derivations must be handled.
   */
    public class Session : ScriptableObject {
        protected static Session instance = null;

        // Game state data

        [SerializeField]
        private int multiplayerWinsInRow;

        [SerializeField]
        private bool singleplayerWin;

        [SerializeField]
        private bool specialOfferGameTime;

        [SerializeField]
        private bool falseStartExplained;

        /**
       * Actual constructor is hidden. Use static creation methods instead.
       */
        protected Session() {}
        
        /**
       * Access to an instance of the session. Session is a unique structure.
       */
        public static Session GetInstance() {
            // Falls back to any loaded Session when none was created; may still return null.
            if (null == instance) {
                instance = Resources.FindObjectsOfTypeAll<Session>().FirstOrDefault();
            }
            return instance;
        }

        /**
       * Implicit creator. Creates a new and unique instance.
       */
        public static void CreateSession(
            int multiplayerWinsInRow,
            bool singleplayerWin,
            bool specialOfferGameTime
        ) {
            // Replaces any previous instance; falseStartExplained is not set here and keeps its
            // default of false.
            instance = CreateInstance<Session>();
            // Ignore this instance of session on save since on every game start non empty session
            // instance persist (very bad assumptions).
            instance.hideFlags = HideFlags.DontSave;
            instance.SetMultiplayerWinsInRow(multiplayerWinsInRow);
            instance.SetSingleplayerWin(singleplayerWin);
            instance.SetSpecialOfferGameTime(specialOfferGameTime);
        }

        /**
       * Implicit creator. Creates a new and empty instance.
       */
        public static void CreateEmpty() {
            CreateSession(0, false, false);
        }

        /**
       * Expose current number of wins in a row.
       */
        public int GetMultiplayerWins() {
            return multiplayerWinsInRow;
        }

        /**
       * Expose to set number of wins in a row.
       */
        public void SetMultiplayerWinsInRow(int multiplayerWinsInRow) {
            this.multiplayerWinsInRow = multiplayerWinsInRow;
        }

        /**
       * Increments number of wins in a row.
       */
        public void AddMultiplayerWin() {
            this.multiplayerWinsInRow += 1;
        }

        public void AddMultiplayerLose() {
            // A loss resets the streak to zero rather than decreasing it.
            multiplayerWinsInRow = 0;
        }

        /**
        * Returns win state of the latest singleplayer game mode.
        */
        public bool GetSingleplayerWin() {
            return singleplayerWin;
        }

        /**
        *Set singleplayer state
        */
        public void SetSingleplayerWin(bool singleplayerWin) {
            this.singleplayerWin = singleplayerWin;
        }

        /**
       * Returns special offer state for Game Time
       */
        public bool GetSpecialOfferGameTime() {
            return specialOfferGameTime;
        }

        /**
       * Set special offer state for Game Time
       */
        public void SetSpecialOfferGameTime(bool specialOfferGameTime) {
            this.specialOfferGameTime = specialOfferGameTime;
        }

        /**
       * Has false start happened during a race ?
       */
        public bool GetFalseStartExplained() {
            return falseStartExplained;
        }

        /**
       * Change false start state.
       */
        public void SetFalseStartExplained(bool falseStartExplained) {
            this.falseStartExplained = falseStartExplained;
        }
    }
}
