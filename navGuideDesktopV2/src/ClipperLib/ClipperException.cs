/*
 * Internal exception carrying only a description text as its message.
 */
using System;

namespace ClipperLib
{
    internal class ClipperException : Exception
    {
        public ClipperException(string description) : base(description)
        {
        }
    }
}
