using NordaVel;
using UnityEngine;

namespace Formula
{
    /**
   * Factory for customized colors.
   */
    public class Colors : MonoBehaviour
    {
        /**
       * Access a common colors instance. There are no options for dependency injection since
       * class deeply extends MonoBehaviour.
       */
        public static Colors color;

        public Color error;

        [SerializeField]
        private Color worldRecord;
        /// <summary>
        /// Penalty is fixed in code and cannot be changed in the inspector.
        /// </summary>
        private Color penalty = new Color(0.746f, 0.516f, 0.117f, 0.797f);

        public Color success;
        public Color basic;
        public Color background;
        public Color oddRow;
        public Color evenRow;
        public Color black;

        void Awake()
        {
            // The last Colors to wake becomes the shared instance; reading it before any Awake
            // gives null.
            color = this;
        }

        /**
       * Return color for race launch false. It's relative to `error` color.
       */
        public Color Error {
            get { return error; }
        }

        /**
         * Return color for penalty. 
         */
        public Color Penalty{
            get { return penalty; }
        }

        /**
       * Return color for successfully completing a race. It's relative to `success` color.
       */
        public Color Success {
            get { return success; }
        }
        /**
       * Return color for basic thingys.
       */
        public Color Basic {
            get { return basic; }
        }
        /**
       * Return color for background stuff.
       */
        public Color Background {
            get { return background; }
        }
        /**
       * Return color for odd row.
       */
        public Color OddRow {
            get { return oddRow; }
        }
        /**
       * Return color for even row.
       */
        public Color EvenRow {
            get { return evenRow; }
        }
        /**
       * Return color for black.
       */
        public Color Black {
            get { return black; }
        }

        /**
         * Return color for world record.
         */
        public Color WorldRecord {
            get { return worldRecord; }
        }
    }
}
