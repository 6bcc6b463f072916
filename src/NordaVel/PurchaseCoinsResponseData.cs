/*
 * Serializable wrapper that nests an InAppPurchaseResponseData under a data field.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class PurchaseCoinsResponseData
    {
        public InAppPurchaseResponseData data;
    }
}
