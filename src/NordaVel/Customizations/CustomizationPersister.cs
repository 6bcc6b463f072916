/*
 * Sends the chosen body, wheels and helmet skins to the server through the shared Api singleton.
 * It reports the outcome through two optional callbacks, so callers learn the result without
 * handling the Response themselves.
 */
using System;
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel.Customizations {
    public class CustomizationPersister: BaseBehaviour {
        private Api server;
        public Action onPersisted;
        public Action onFailed;

        protected override void Awake() {
            server = Singleton<Api>.GetInstance();
            base.Awake();
        }

        protected override void CheckDependencies() {
            base.CheckDependencies();
            IsAssigned(server);
        }

        public void Persist(Customization skins) {
            server.Skins(skins.carBody, skins.wheels, skins.helmet, OnDone);
        }

        /// <summary>
        /// Only ResponseCode.OK counts as success, and any other code calls onFailed. A callback
        /// that is not set is skipped.
        /// </summary>
        private void OnDone(Response response) {
            if (response.code == ResponseCode.OK) {
                if (onPersisted != null) {
                    onPersisted();
                }
            }
            else {
                if (onFailed != null) {
                    onFailed();
                }
            }
        }
    }
}
