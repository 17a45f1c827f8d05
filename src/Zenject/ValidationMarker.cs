/*
 * Wraps one Type, which the constructor sets and other classes can only read.
 */
using System;

namespace Zenject
{
    public class ValidationMarker
    {
        public ValidationMarker(Type markedType)
        {
            MarkedType = markedType;
        }

        public Type MarkedType
        {
            get;
            private set;
        }
    }
}
