using UnityEngine;

namespace NordaVel {
    /**
   * Definition to communicate with a proper API server.
   */
    [CreateAssetMenu()]
    public class ServerDefinition : ScriptableObject {

        [SerializeField]
        private string Url;

        [SerializeField]
        private uint Port;

        [SerializeField]
        private string Name;

        /**
     * Return base server address full name in a form of http://[url]:[port].
     */
        public string GetAddress() {
            // Url is expected to contain the scheme; no separator is added besides the colon
            // before the port.
            return string.Format("{0}:{1}", Url, Port);
        }

        /**
     * Return server address with a particular endpoint appended.
     */
        public string GetAddress(string endpoint) {
            // The endpoint is appended after a single slash, so it should not start with one.
            return string.Format("{0}/{1}", GetAddress(), endpoint);
        }

        public override string ToString() {
            return string.Format("{0} server {1}", Name, GetAddress());
        }
    }
}
