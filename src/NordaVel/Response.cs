/*
 * Serializable pair of an integer status code and a body string.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class Response
    {
        public int code;
        public string body;
    }
}
