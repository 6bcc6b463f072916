/*
 * Holds the free-coins amount and the claim timer as a ScriptableObject shared across scenes.
 * GetInstance takes the first loaded asset of this type, while CreateFromServer replaces it with a
 * fresh, unsaved instance filled from server values. The setters raise OnAmountChange and
 * OnTimerChange for the UI. The timer is stored as seconds to wait plus the realtimeSinceStartup
 * moment it was set, and remaining time is worked out from both on demand.
 */
using System;
using System.Linq;
using UnityEngine;

namespace NordaVel
{
    [CreateAssetMenu]
    public class FreeCoinsState : ScriptableObject
    {
        // Free coins available

        [SerializeField]
        private ushort amount;

        [SerializeField]
        private uint freeAfter;

        /// <summary>
        /// Time.realtimeSinceStartup when freeAfter was set. It is not serialized, so it starts at
        /// 0 when the asset loads.
        /// </summary>
        private float applicationTime;

        public System.Action<ushort> OnAmountChange;
        public System.Action OnTimerChange;

        protected static FreeCoinsState instance = null;

        protected FreeCoinsState() {}
        
        public static FreeCoinsState GetInstance()
        {
            if (null == instance)
            {
                // FindObjectsOfTypeAll also returns loaded assets that are not in a scene. If none
                // is loaded, instance stays null and the lookup runs again on the next call.
                instance = Resources.FindObjectsOfTypeAll<FreeCoinsState>().FirstOrDefault();
            }

            return instance;
        }

        public static void CreateFromServer(ushort amount, uint freeAfter, float now)
        {
            instance = CreateInstance<FreeCoinsState>();
            // DontSave keeps this runtime-made instance out of saved scenes and assets.
            instance.hideFlags = HideFlags.DontSave;
            
            instance.SetAmount(amount);
            instance.SetFreeAfter(freeAfter, now);
        }

        public ushort GetAmount()
        {
            return amount;
        }

        public void SetAmount(ushort amount)
        {
            this.amount = amount;
            if (null != OnAmountChange)
            {
                OnAmountChange(this.amount);
            }
        }

        public void SetFreeAfter(uint freeAfter, float applicationTime)
        {
            this.freeAfter = freeAfter;
            this.applicationTime = applicationTime;

            if (null != OnTimerChange)
            {
                OnTimerChange();
            }
        }

        public float GetRemainingTime()
        {
            float elapsed = Time.realtimeSinceStartup - applicationTime;
            // Example: freeAfter 60 set at 100 s gives 30 remaining at 130 s and a negative value
            // after 160 s. The uint is converted to float for the subtraction.
            return freeAfter - elapsed;
        }

        public bool IsAvailable()
        {
            // Zero or negative remaining time means the coins can be claimed.
            return GetRemainingTime() <= 0;
        }
    }
}
