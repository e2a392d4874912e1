using System.Collections.Generic;

namespace Oblerio.DRAVABEX.Interfaces.DeviceDriver.Frame.TextSearch
{
    /// <summary> A container whose searchable texts are searched and whose selection is followed. </summary>
    public interface ITextSearchableContainer
    {
        IEnumerable<ISearchableText> SearchableTextControlViewModels { get; }

        object SelectedItem { get; }
    }
}
