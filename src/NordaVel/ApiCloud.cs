/*
 * Implements cloud saves on top of the game's Api. Storing sends the save bytes as a Base64
 * profile update, then yields every frame until the server's callback fires. Loading yields once
 * and does nothing else.
 */
using System;
using System.Collections;
using UnityEngine;

namespace NordaVel
{
    public class ApiCloud : Saves.Cloud
    {
        private Api server;

        public ApiCloud( Api server )
        {
            this.server = server;
        }

        public override IEnumerator LoadSaveFile()
        {
            yield return null;
        }

        public override IEnumerator StoreSaveFile( byte[] saveData )
        {
            bool done = false;
            var profile = Convert.ToBase64String( saveData );

            this.server.UpdateUserProfile( profile, ( response ) => {
                done = true;
            } );

            do {
                yield return null;
            } while ( !done ); // Wait for response.
        }
    }
}
