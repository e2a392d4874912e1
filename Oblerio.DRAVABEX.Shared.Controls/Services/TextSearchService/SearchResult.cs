/*
 * Holds a search's tags and searched text together with the list of searchable texts the search
 * ran over; the constructor only stores the three values as given.
 */
using Oblerio.DRAVABEX.Interfaces.DeviceDriver.Frame.TextSearch;
using System.Collections.Generic;

namespace Oblerio.DRAVABEX.Shared.Controls.Services.TextSearchService
{
    internal class SearchResult
    {
        internal SearchTags SearchTags { get; }
        internal string SearchedText { get; }
        internal IList<ISearchableText> SearchBase { get; }

        public SearchResult(SearchTags searchTags, string searchedText, IList<ISearchableText> searchBase)
        {
            SearchTags = searchTags;
            SearchedText = searchedText;
            SearchBase = searchBase;
        }
    }
}
