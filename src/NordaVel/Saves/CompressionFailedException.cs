/*
 * Exception carrying only a message; GhostFileSerializer throws it when LZ4 output is not smaller.
 */
using System;

namespace NordaVel.Saves
{
    public class CompressionFailedException : Exception
    {
        public CompressionFailedException(string message) : base(message)
        {
        }
    }
}
