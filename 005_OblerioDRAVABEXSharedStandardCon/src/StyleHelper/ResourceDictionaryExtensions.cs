using System;
using System.Reflection;
using System.Windows;

namespace Oblerio.DRAVABEX.Shared.StandardControlStyles.StyleHelper
{
    internal static class ResourceDictionaryExtensions
    {
        public static Uri GetBaseUri(this ResourceDictionary dictionary)
        {
            // Reads a non-public field by reflection. Returns null when the runtime type has no
            // such field.
            FieldInfo baseUri = dictionary.GetType().GetField("_baseUri", BindingFlags.Instance | BindingFlags.NonPublic);
            return baseUri == null ? null : baseUri.GetValue(dictionary) as Uri;
        }
    }
}
