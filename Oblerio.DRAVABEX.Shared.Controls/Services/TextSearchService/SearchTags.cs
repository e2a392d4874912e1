/*
 * Groups a container's searchable texts by tag and lets callers step forward and backward through
 * the tags whose texts have a search hit. The constructor subscribes to each text's change
 * notification, and SearchableTextChanged re-raises it. Dispose removes those subscriptions.
 * Navigation starts from the container's SelectedItem when it is non-null, otherwise from the last
 * tag selected here, and walks the tags in grouping order without wrapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oblerio.DRAVABEX.Interfaces.DeviceDriver.Frame.TextSearch;

namespace Oblerio.DRAVABEX.Shared.Controls.Services.TextSearchService
{
	internal class SearchTags : IDisposable
	{
		public event EventHandler<SearchableTextChangedEventArgs> SearchableTextChanged;

		private readonly List<TagWithSearchableTexts> _tagsWithSearchableTexts;
		private bool _disposed;

		private readonly ITextSearchableContainer _textSearchableContainer;
		/// <summary>
		/// Last tag chosen by a Select method. It is the starting point only while the container's
		/// SelectedItem is null.
		/// </summary>
		private TagWithSearchableTexts _currentSelection;

		/// <summary>
		/// Gets the search result.
		/// </summary>
		/// <returns>search result</returns>
		public IEnumerable<object> SearchResult
		{
			get
			{
				VerifyNotDisposed();
				// The query is deferred, so each enumeration reads HasResult at that moment rather
				// than when the property was read.
				return
					_tagsWithSearchableTexts
						.Where(c => c.HasResult)
						.Select(c => c.Tag);
			}
		}

		public bool HasNextResult
		{
			get
			{
				VerifyNotDisposed();
				// Each read rescans from the current selection, so the cost grows with the number
				// of tags.
				return GetNextResult() != null;
			}
		}

		public bool HasPreviousResult
		{
			get
			{
				VerifyNotDisposed();
				return GetPreviousResult() != null;
			}
		}

		public bool HasResult
		{
			get
			{
				VerifyNotDisposed();
				return _tagsWithSearchableTexts.Any(c => c.HasResult);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SearchTags"/> class.
		/// </summary>
		/// <param name="textSearchableContainer">The control container.</param>
		public SearchTags(ITextSearchableContainer textSearchableContainer)
		{
			_textSearchableContainer = textSearchableContainer;

			// AddTextChangedHandler runs inside the pipeline, and ToList forces it once per text.
			// GroupBy keeps first-appearance order: texts A(tag1), B(tag2), C(tag1) give
			// [tag1:{A,C}, tag2:{B}].
			_tagsWithSearchableTexts = textSearchableContainer
				.SearchableTextControlViewModels
				.Select(AddTextChangedHandler)
				.GroupBy(c => c.Tag)
				.Select(group => new TagWithSearchableTexts(group.Key, group.ToList()))
				.ToList();
		}

		public object SelectFirstResult()
		{
			VerifyNotDisposed();
			_currentSelection = _tagsWithSearchableTexts.FirstOrDefault(c => c.HasResult);
			return _currentSelection?.Tag;
		}

		public object SelectNextResult()
		{
			VerifyNotDisposed();
			var tagWithSearchableTexts = GetNextResult();
			if (tagWithSearchableTexts != null)
			{
				// If there is no later hit, the selection is kept and the same tag is returned
				// again.
				_currentSelection = tagWithSearchableTexts;
			}

			return _currentSelection?.Tag;
		}

		public object SelectPreviousResult()
		{
			VerifyNotDisposed();
			var newSelection = GetPreviousResult();
			if (newSelection != null)
			{
				_currentSelection = newSelection;
			}

			return _currentSelection?.Tag;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Detaches the text-changed handlers and sets the flag. Every public member then throws
		/// InvalidOperationException.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				// Walks every grouped text so that each subscription made in the constructor is
				// removed.
				foreach (var searchableText in _tagsWithSearchableTexts.SelectMany(c => c.SearchableTexts))
				{
					searchableText.OnTextChanged -= SearchableTextOnTextChanged;
				}
			}

			_disposed = true;
		}

		protected virtual void OnSearchableTextChanged(SearchableTextChangedEventArgs e)
		{
			SearchableTextChanged?.Invoke(this, e);
		}

		private ISearchableText AddTextChangedHandler(ISearchableText searchableText)
		{
			searchableText.OnTextChanged += SearchableTextOnTextChanged;
			return searchableText;
		}

		private TagWithSearchableTexts GetCurrentSelection()
		{
			var currentSelectedItem = _textSearchableContainer.SelectedItem;
			if (currentSelectedItem != null)
			{
				// Tags are compared by reference. A SelectedItem matching no tag yields null, so
				// neither direction finds a result.
				return _tagsWithSearchableTexts.FirstOrDefault(c => c.Tag == currentSelectedItem);
			}

			return _currentSelection;
		}

		private TagWithSearchableTexts GetNextResult()
		{
			var currentSelection = GetCurrentSelection();
			// With no selection, startIndex equals Count and the loop never runs. With the
			// selection at index 2 of 5, indices 3 and 4 are checked.
			int startIndex = currentSelection == null ? _tagsWithSearchableTexts.Count : _tagsWithSearchableTexts.IndexOf(currentSelection) + 1;
			for (int i = startIndex; i < _tagsWithSearchableTexts.Count; i++)
			{
				if (_tagsWithSearchableTexts[i].HasResult)
				{
					return _tagsWithSearchableTexts[i];
				}
			}

			return null;
		}

		private TagWithSearchableTexts GetPreviousResult()
		{
			var currentSelection = GetCurrentSelection();
			// With the selection at index 2, index 1 is checked, then index 0. With no selection,
			// startIndex is -1 and nothing is found.
			int startIndex = currentSelection == null ? -1 : _tagsWithSearchableTexts.IndexOf(currentSelection) - 1;
			for (int i = startIndex; i >= 0; i--)
			{
				if (_tagsWithSearchableTexts[i].HasResult)
				{
					return _tagsWithSearchableTexts[i];
				}
			}

			return null;
		}

		private void SearchableTextOnTextChanged(ISearchableText searchableText)
		{
			OnSearchableTextChanged(new SearchableTextChangedEventArgs(searchableText));
		}

		private void VerifyNotDisposed()
		{
			if (_disposed)
			{
				throw new InvalidOperationException("Object is already disposed");
			}
		}
	}
}
