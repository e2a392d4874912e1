using System;

namespace Oblerio.DRAVABEX.Interfaces.DeviceDriver.Frame.TextSearch
{
    /// <summary>
    /// A text that takes part in a search; texts with the same tag belong to one search entry.
    /// </summary>
    public interface ISearchableText
    {
        object Tag { get; }

        /// <summary> The match in this text, or null when it was not searched. </summary>
        ISearchableTextResult SearchResult { get; }

        event Action<ISearchableText> OnTextChanged;
    }

    /// <summary> A match in a searchable text. </summary>
    public interface ISearchableTextResult
    {
        int Length { get; }
    }
}
