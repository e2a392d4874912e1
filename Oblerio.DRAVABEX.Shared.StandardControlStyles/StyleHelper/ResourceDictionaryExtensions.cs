using System;
using System.Reflection;
using System.Windows;

namespace Oblerio.DRAVABEX.Shared.StandardControlStyles.StyleHelper
{
    internal static class ResourceDictionaryExtensions
    {
        public static Uri GetBaseUri(this ResourceDictionary dictionary)
        {
            // Reads a non-public field of ResourceDictionary by reflection, so subclasses are
            // covered too. Returns null when there is no such field.
            FieldInfo baseUri = typeof(ResourceDictionary).GetField("_baseUri", BindingFlags.Instance | BindingFlags.NonPublic);
            return baseUri == null ? null : baseUri.GetValue(dictionary) as Uri;
        }
    }
}
