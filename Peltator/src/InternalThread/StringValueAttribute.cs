/*
 * Defines two attribute classes that each carry one constructor-supplied value, a string or a
 * bool. Their protected setters let only subclasses change it.
 */
using System;

namespace InternalThread
{
    class StringValueAttribute : Attribute
    {
        public string StringValue { get; protected set; }
        public StringValueAttribute(string value)
        {
            StringValue = value;
        }
    }

    class BooleanValueAttribute : Attribute
    {
        public bool BooleanValue { get; protected set; }
        public BooleanValueAttribute(bool value)
        {
            BooleanValue = value;
        }
    }
}
