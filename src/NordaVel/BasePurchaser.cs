using NordaVel.Engine;
using System;
using UnityEngine;
using UnityEngine.Assertions;

namespace NordaVel
{
    /// <summary>
    /// Base for purchase components; maps the server's purchase status code onto the three
    /// callbacks below.
    /// </summary>
    public abstract class BasePurchaser : BaseBehaviour
    {
        public const Int32 PurchaseOk = 201;
        public const Int32 InsufficientFunds = 402;

        protected Api server;

        public Action onSuccess;
        public Action<UInt32> onInsufficientFunds;
        public Action onFail;

        protected BasePurchaser() : base() { }

        protected override void Awake()
        {
            // Fetched before base.Awake, so the CheckDependencies check on server sees it
            // assigned.
            this.server = Singleton<Api>.GetInstance();

            base.Awake();
        }

        protected override void CheckDependencies()
        {
            base.CheckDependencies();

            IsAssigned( this.server );
        }

        protected virtual void OnDone( Response response )
        {
            if ( response.code == PurchaseOk ) {
                // Success means, that Player purchased this and we can notify him, that everything is fine
                // and UI screen can be closed.
                if ( this.onSuccess != null ) {
                    this.onSuccess();
                }
            } else if ( response.code == InsufficientFunds ) {
                // Show Message about required in-game Currency - Chips.
                if ( this.onInsufficientFunds != null ) {
                    // The price comes from the subclass so the message can show how much currency
                    // is required.
                    this.onInsufficientFunds( GetPurchasePrice() );
                }
            } else { // All others means: something is broken.
                if ( this.onFail != null ) {
                    this.onFail();
                }
            }
        }

        protected abstract UInt32 GetPurchasePrice();
    }
}
