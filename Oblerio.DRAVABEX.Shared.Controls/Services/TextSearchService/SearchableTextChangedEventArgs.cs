/*
 * Event data carrying the one ISearchableText whose content changed, so a handler can react to
 * that single entry.
 */
using Oblerio.DRAVABEX.Interfaces.DeviceDriver.Frame.TextSearch;
using System;

namespace Oblerio.DRAVABEX.Shared.Controls.Services.TextSearchService
{
    internal class SearchableTextChangedEventArgs : EventArgs
    {
        internal ISearchableText SearchableText { get; }

        public SearchableTextChangedEventArgs(ISearchableText searchableText)
        {
            SearchableText = searchableText;
        }
    }
}
