/*
 * Asks the server which decals, colours and addons are unlocked. It parses the reply into three id
 * arrays and hands them to onFetched. Any response other than OK calls onFailed instead, and a
 * callback that is not set is skipped.
 */
using System;
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel.Customizations {
    public class UnlockedFetcher: BaseBehaviour {
        private Api server;
        public Action<uint[], uint[], uint[]> onFetched;
        public Action onFailed;

        protected override void Awake() {
            server = Singleton<Api>.GetInstance();
            base.Awake();
        }

        protected override void CheckDependencies() {
            base.CheckDependencies();
            IsAssigned(server);
        }

        public void Fetch() {
            server.UnlockedCustomizations(OnDone);
        }

        private void OnDone(Response response) {
            if (response.code == ResponseCode.OK) {
                // JsonUtility fills fields by name, so the body's keys must be decals, colors and
                // addons to reach ResponseData.
                ResponseData data = JsonUtility.FromJson<ResponseData>(response.body);
                if (onFetched != null) {
                    onFetched(data.decals, data.colors, data.addons);
                }
            }
            else {
                if (onFailed != null) {
                    onFailed();
                }
            }
        }

        [Serializable]
        public class ResponseData {
            public uint[] decals;
            public uint[] colors;
            public uint[] addons;

            public ResponseData(uint[] decals, uint[] colors, uint[] addons) {
                this.decals = decals;
                this.colors = colors;
                this.addons = addons;
            }
        }
    }
}
