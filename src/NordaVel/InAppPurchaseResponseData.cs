/*
 * Serializable holder for the single product string of an in-app purchase reply.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class InAppPurchaseResponseData
    {
        public string product;
    }
}
