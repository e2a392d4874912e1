/*
 * Builds a BaseObservableCollection from a sequence, throwing ArgumentNullException on a null
 * source.
 */
using System;
using System.Collections.Generic;

namespace Oblerio.DRAVABEX.Shared.Controls.Collections
{
	public static class BaseObservableCollectionExtensions
	{
		public static BaseObservableCollection<TSource> ToBaseObservableCollection<TSource>(this IEnumerable<TSource> source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			return new BaseObservableCollection<TSource>(source);
		}

		/// <summary>
		/// Chosen over the IEnumerable overload when the static type is List&lt;TSource&gt;, so
		/// lists reach the List constructor.
		/// </summary>
		public static BaseObservableCollection<TSource> ToBaseObservableCollection<TSource>(this List<TSource> source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			return new BaseObservableCollection<TSource>(source);
		}
	}
}
