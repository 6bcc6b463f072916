/*
 * Abstract save storage, made of one coroutine that loads a save file and one that stores given
 * bytes.
 */
using System.Collections;
using System.Collections.Generic;

namespace NordaVel.Saves
{
    public abstract class Cloud
    {
        public abstract IEnumerator LoadSaveFile();
        public abstract IEnumerator StoreSaveFile(byte[] saveData);
    }
}
