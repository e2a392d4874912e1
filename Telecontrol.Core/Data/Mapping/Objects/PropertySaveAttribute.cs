/*
 * Parameterless marker attribute placed on CSignal's saved properties.
 */
using System;


namespace TelecontrolCore.Data.Mapping.Objects
{
    class PropertySaveAttribute : Attribute
    {


        public PropertySaveAttribute() { }
    }
}
