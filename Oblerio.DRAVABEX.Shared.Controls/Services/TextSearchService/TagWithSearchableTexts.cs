/*
 * Groups a tag object with the searchable texts that belong to it and reports whether any of those
 * texts currently holds a hit.
 */
using Oblerio.DRAVABEX.Interfaces.DeviceDriver.Frame.TextSearch;
using System.Collections.Generic;
using System.Linq;

namespace Oblerio.DRAVABEX.Shared.Controls.Services.TextSearchService
{
    internal class TagWithSearchableTexts
    {
        internal object Tag { get; }
        internal IList<ISearchableText> SearchableTexts { get; }
        /// <summary>
        /// Evaluated on every read: true when at least one text has a non-null SearchResult whose
        /// Length is not zero.
        /// </summary>
        internal bool HasResult { get { return SearchableTexts.Any(c => c.SearchResult != null && c.SearchResult.Length != 0); } }

        public TagWithSearchableTexts(object tag, IList<ISearchableText> searchableTexts)
        {
            Tag = tag;
            SearchableTexts = searchableTexts;
        }
    }
}
