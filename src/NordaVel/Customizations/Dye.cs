/*
 * A serializable colour offer with id, display name, colour, price and unlock flag. CompareTo
 * orders dyes by order, then by price.
 */
using System;
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel.Customizations {
    [Serializable]
    public class Dye {
        public uint id;
        public string name;
        public Color color;
        public uint price;
        public int order;
        public bool unlocked;

        public Dye(uint id, string name, Color color, uint price, int order, bool unlocked) {
            this.id     = id;
            this.name   = name;
            this.color  = color;
            this.price  = price;
            this.order  = order;
            this.unlocked = unlocked;
        }

        public TrackPrice GetPrice() {
            return new TrackPrice(price);
        }

        /// <summary>
        /// Example: two dyes with order 1 and prices 300 and 100 put the 100 dye first. A lower
        /// order wins whatever the price.
        /// </summary>
        public int CompareTo(Dye other) {
            int result = order.CompareTo(other.order);
            return result == 0 ? price.CompareTo(other.price) : result;
        }
    }
}
