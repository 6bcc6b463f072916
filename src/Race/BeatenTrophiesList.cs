/*
 * Wraps a list of trophies as BeatenTrophies; CreateEmpty gives an instance with no trophies.
 */
namespace Race {
    using System.Collections.Generic;

    public class BeatenTrophiesList : BeatenTrophies {
        private List<Trophy> trophies;

        public BeatenTrophiesList(List<Trophy> trophies) {
            this.trophies = trophies;
        }

        public static BeatenTrophies CreateEmpty() {
            return new BeatenTrophiesList(new List<Trophy>());
        }

        public List<Trophy> asList() {
            // Returns the stored list itself, so any change the caller makes shows up in this
            // object.
            return this.trophies;
        }

        public bool isEmpty() {
            return (0 == trophies.Count);
        }
    }
}
