/*
 * Works out which trophies a race newly earns by comparing the trophy for the race time with the
 * trophy for the stored best time.
 */
namespace Race {
    using System.Collections.Generic;

    public class BeatenTrophiesMatcher : TrophyMatcher {
        private TrackTime bestTime;
        private TrackTrophyTimes times;

        public BeatenTrophiesMatcher(TrackTime bestTime, TrackTrophyTimes times) {
            this.bestTime = bestTime;
            this.times = times;
        }
        
        public BeatenTrophies matchByTime(TrackTime raceTime) {
            List<Trophy> newTrophies = new List<Trophy>();

            Trophy prevTrophy = times.currentTrophy(bestTime);
            Trophy currTrophy = times.currentTrophy(raceTime);

            bool hasCurrTrophy = (currTrophy.type != TrophyType.Empty);
            bool isNewTime = ((prevTrophy.type == TrophyType.Empty) || (bestTime.seconds > raceTime.seconds));
            bool isDiffType = (prevTrophy.type != currTrophy.type);
            bool isNewTrophy = (isNewTime && isDiffType);

            if (hasCurrTrophy && isNewTrophy) {
                TrophyType type = (prevTrophy.type == TrophyType.Empty)
                    ? TrophyType.First
                    : prevTrophy.type + 1;

                // Adds every type from just above the previous trophy up to the current one.
                // Example: previous Empty and current First+2 adds First, First+1 and First+2.
                // Previous First with the same current adds only First+1 and First+2.
                for ( ; type <= currTrophy.type; type++) {
                    newTrophies.Add(times.getTrophy(type));
                }
            }

            return new BeatenTrophiesList(newTrophies);
        }
    }
}
