/*
 * Tree search helpers for WPF objects. Upward searches use GetParent, which tries the logical
 * parent, then content parents, then the visual parent of a FrameworkElement, and finally a
 * non-public inheritance context read by reflection. Downward searches go depth-first through
 * visual children only. Upward searches start at the parent, never at the element itself, and
 * return null when nothing matches.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System;
using System.Reflection;
using System.Windows.Controls;

namespace Oblerio.DRAVABEX.Shared.StandardControlStyles.Extensions
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// The non-public InheritanceContext property is looked up by reflection once, when the
        /// class is first used.
        /// </summary>
        private static readonly PropertyInfo InheritanceContextProp = typeof(DependencyObject).GetProperty("InheritanceContext", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Gathers every visual descendant of type T in depth-first, parent-before-child order; the
        /// element itself is not included.
        /// </summary>
        public static IEnumerable<T> FindChildrenByType<T>(this DependencyObject control) where T : DependencyObject
        {
            var results = new List<T>();
            control.FindChildrenByType(results);
            return results;
        }

        /// <summary>
        /// Strukturierte Suche nach bestimmten Parent-Controls (ViewModell von Tochter-Controls). Es wird erstmal ein Parent aufgrund der Hierarchie gesucht. Sollte es
        /// in der Hierarchie keinen geben, wird die zur Laufzeit angelegte Parent-Hierarchie für den Suchvorgang verwendet.
        /// </summary>
        /// <typeparam name="TType">Der Typ des gesuchten Controls</typeparam>
        /// <param name="control">Das zu suchende Control</param>
        /// <returns>Gibt das gefundene Control zurück.</returns>
        public static TType FindParent<TType>(this DependencyObject control) where TType : DependencyObject
        {
            // Matches with "is", so subclasses of TType count too, unlike FindParentByType.
            return (TType)control.FindParentByPredicate(parent => parent is TType);
        }

        public static DependencyObject FindParentByPredicate(this DependencyObject control, Predicate<DependencyObject> predicate)
        {
            var parent = GetParent(control);
            // The search climbs until the predicate matches or GetParent returns null.
            while (parent != null && !predicate(parent))
                parent = GetParent(parent);

            return parent;
        }
        
        public static DependencyObject FindParentByType(this DependencyObject control, Type type)
        {
            // Compares exact runtime types, so subclasses of the given type never match.
            return control.FindParentByPredicate(parent => parent.GetType() == type);
        }

        /// <summary>
        /// Each child is tested before its own children, and the first match in that depth-first
        /// order is returned.
        /// </summary>
        public static DependencyObject FindChildByPredicate(this DependencyObject control, Predicate<DependencyObject> predicate)
        {
            var childrenCount = VisualTreeHelper.GetChildrenCount(control);
            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(control, i);
                if (predicate(child))
                    return child;

                child = child.FindChildByPredicate(predicate);
                if (child != null)
                    return child;
            }
            return null;
        }

        /// <summary>
        /// Appends to the caller's list without clearing it.
        /// </summary>
        public static void FindChildrenByType<T>(this DependencyObject control, IList<T> results) where T : DependencyObject
        {
            var childrenCount = VisualTreeHelper.GetChildrenCount(control);
            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(control, i);
                var typeChild = child as T;
                if (typeChild != null)
                    results.Add(typeChild);
                if (child != null)
                    child.FindChildrenByType(results);
            }
        }

        /// <summary>
        /// Holt das Parent-Dependency-Object. Caution: Holt auch den InheritanceParent.
        /// </summary>
        /// <param name="obj">Das DependencyObject, für welches der Parent geholte werden soll.</param>
        /// <returns></returns>
        private static DependencyObject GetParent(DependencyObject obj)
        {
            // A null input returns null, which ends every upward search.
            if (obj == null)
                return null;

            DependencyObject parent = LogicalTreeHelper.GetParent(obj);
            if (parent == null)
            {
                var contentElement = obj as ContentElement;
                if (contentElement != null)
                {
                    parent = ContentOperations.GetParent(contentElement);
                    if (parent == null)
                    {
                        var frameworkContentElement = contentElement as FrameworkContentElement;
                        parent = frameworkContentElement != null ? frameworkContentElement.Parent : null;
                    }
                }

                // The visual parent is tried only for a FrameworkElement.
                if (parent == null && obj is FrameworkElement)
                {
                    parent = VisualTreeHelper.GetParent(obj);
                }

                if (parent == null)
                {
                    // As a last resort, the inheritance context links objects that sit in neither
                    // tree to the object that holds them.
                    parent = InheritanceContextProp.GetValue(obj, null) as DependencyObject;
                }
            }
            return parent;
        }

        public static DependencyObject FindChildByName(this DependencyObject control, string name)
        {
            // Reads FrameworkElement.NameProperty from every descendant and compares it with the
            // given name using string equality, which is case-sensitive.
            return control.FindChildByPredicate(child => name == (child.GetValue(FrameworkElement.NameProperty) as string));
        }

        public static T FindChildByType<T>(this DependencyObject control) where T : DependencyObject
        {
            // Returns the first descendant, in depth-first order, assignable to T, or null.
            return (T)control.FindChildByPredicate(child => child is T);
        }
    }
}
