/*
 * Outcome of a StringSearch: whether anything was found and, if so, the character start and length
 * of the hit; misses carry -1 and 0.
 */
namespace Oblerio.DRAVABEX.Shared.Controls.Services.TextSearchService
{
    internal class StringSearchResult
    {
        internal bool HasResult { get; }
        internal int StartIndex { get; }
        internal int Length { get; }

        public StringSearchResult(bool hasResult, int startIndex, int length)
        {
            HasResult = hasResult;
            StartIndex = startIndex;
            Length = length;
        }
    }
}
