using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Threading;

namespace Oblerio.DRAVABEX.Shared.StandardControlStyles.StyleHelper
{
    /// <summary>
    /// Die shared Resources können erst dann hinzugefügt werden, wenn der Resoruce-Nodes bereits in einen Visual-Tree eingefügt wurde aber
    /// noch nicht initialisiert wurde.
    /// </summary>
    [Localizability(LocalizationCategory.Ignore)]
    [Ambient]
    [UsableDuringInitialization(true)]
    public class GlobalResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// Read from the default metadata of the design-mode property, so it is true only when the
        /// process runs inside a designer.
        /// </summary>
        private static readonly bool IsInDesignerMode;
        /// <summary>
        /// Keyed by source URI. Later instances with the same URI merge the stored dictionary
        /// instead of loading the source again.
        /// </summary>
        public static Dictionary<Uri, ResourceDictionary> SharedDictionaries { get; private set; }
        /// <summary>
        /// The dispatcher of the thread that created each shared copy, which is the thread that may
        /// access it.
        /// </summary>
        private static readonly Dictionary<Uri, Dispatcher> Dispatchers = new Dictionary<Uri, Dispatcher>();

        static GlobalResourceDictionary()
        {
            IsInDesignerMode = (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue;
            SharedDictionaries = new Dictionary<Uri, ResourceDictionary>();
        }

        private Uri _sourceUri;
        public new Uri Source
        {
            get { return _sourceUri; }
            set
            {
                _sourceUri = value;
                // The first non-designer instance for a URI loads the source itself and registers
                // as the shared copy. In the designer every instance loads its own source and
                // nothing is registered.
                if (!SharedDictionaries.ContainsKey(value) || IsInDesignerMode)
                {
                    // Workaround, da Styles des CustomDialog nicht folgendes Problem produzieren: http://stackoverflow.com/questions/12952800/resource-found-in-wrong-shared-resource-dictionary
                    base.Source = value;
                    if (!IsInDesignerMode)
                    {      
                        // Only the first instance per URI is registered. Every later one reaches
                        // the else branch, so Add never sees a duplicate key.
                        SharedDictionaries.Add(value, this);

                        Dispatchers.Add(value, Dispatcher.CurrentDispatcher);
                    }
                }
                else
                {
                    // Die Resourcen müssen die gemergten Dictionaries auf demselben Thread erhalten, aus dem sie erstellt wurden. Erst danach ist sicher, dass
                    // die Ressourcen alle vollständig angelegt sind.
                    var dispatcher = Dispatchers.ContainsKey(value) ? Dispatchers[value] : null;
                    // On another thread the shared copy cannot be merged, so this instance loads
                    // its own copy and nothing is registered.
                    if (dispatcher != null && !dispatcher.CheckAccess())
                    {
                        // Workaround, da Styles des CustomDialog nicht folgendes Problem produzieren: http://stackoverflow.com/questions/12952800/resource-found-in-wrong-shared-resource-dictionary
                        base.Source = value;
                        return;
                    }
                    // The shared instance itself is merged, so its resources are created once
                    // however many dictionaries use the URI.
                    MergedDictionaries.Add(SharedDictionaries[value]);
                }
            }
        }
    }
}
