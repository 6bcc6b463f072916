using System.Collections;

namespace NordaVel
{
    /// <summary>
    /// Cloud for a player who is not signed in: nothing is loaded or stored.
    /// </summary>
    public class OfflineCloud : Saves.Cloud
    {
        public override IEnumerator LoadSaveFile()
        {
            yield break;
        }

        public override IEnumerator StoreSaveFile( byte[] saveData )
        {
            yield break;
        }
    }
}
