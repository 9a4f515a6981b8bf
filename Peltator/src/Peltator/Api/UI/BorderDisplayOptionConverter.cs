/*
 * Lets a property editor expand an object into its own properties: GetPropertiesSupported always
 * reports support, and GetProperties returns the value's properties filtered by the given
 * attributes.
 */
using System;
using System.ComponentModel;
using Peltator.Api.Daba;


namespace Peltator.Api.UI
{
    internal class BorderDisplayOptionConverter : TypeConverter
    {

        #region TypeConverter Members

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] filter)
        {
           return TypeDescriptor.GetProperties(value, filter);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        #endregion
    }
}
