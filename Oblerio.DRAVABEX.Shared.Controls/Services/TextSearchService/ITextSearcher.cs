using System.ComponentModel;
using System.Windows.Input;
using Oblerio.DRAVABEX.Interfaces.DeviceDriver.Frame.TextSearch;

namespace Oblerio.DRAVABEX.Shared.Controls.Services.TextSearchService
{
    /// <summary>
    /// Defines interface for the object that processes a search in the text searchable container.
    /// </summary>
    public interface ITextSearcher : INotifyPropertyChanged
    {
        /// <summary> Gets or sets the text of the searching criteria. </summary>
        /// <value> The text to search for. </value>
        string SearchText { get; set; }

        /// <summary> Gets the text searchable container of the tree. </summary>
        /// <value> The text searcable container. </value>
        ITextSearchableContainer TextSearchableContainer { get; }

        /// <summary> Gets a value indicating whether this searcher has result. </summary>
        /// <value> <c>true</c> if this searcher has result, otherwise, <c>false</c>. </value>
        bool HasResult { get; }

        /// <summary>
        /// Gets the select next result command.
        /// </summary>
        /// <value>
        /// The select next result command.
        /// </value>
        ICommand SelectNextResultCommand { get; }

        /// <summary>
        /// Gets the select previous result command.
        /// </summary>
        /// <value>
        /// The select previous result command.
        /// </value>
        ICommand SelectPreviousResultCommand { get; }

        /// <summary> Clears the search text. </summary>
        void ClearSearchText();

        /// <summary> Searches the node by the default search pattern (<see cref="SearchText"/>). </summary>
        void RestartSearch();
    }
}
