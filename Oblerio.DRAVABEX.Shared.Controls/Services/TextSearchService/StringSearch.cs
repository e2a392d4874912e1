/*
 * Finds a search phrase inside a text by cutting both into runs of spaces, runs of digits and runs
 * of other characters, then comparing run by run. The constructor splits the phrase once, and each
 * Search call splits the given text and picks a strategy by how many runs the phrase has: none
 * gives no match, one is a substring hunt through the text's runs, and several must line up with
 * consecutive text runs. The hit comes back as a StringSearchResult whose start and length are
 * summed from run lengths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Oblerio.DRAVABEX.Shared.Controls.Services.TextSearchService
{
    internal class StringSearch : IEnumerable<string>
    {
        /// <summary>
        /// The search phrase's runs, built once in the constructor; Search compares each new text's
        /// runs against them.
        /// </summary>
        private readonly IList<StringPart> _searchStringParts;
        /// <summary>
        /// Shared no-match result with start -1 and length 0, returned by every branch that finds
        /// nothing.
        /// </summary>
        private readonly StringSearchResult _noStringSearchResult = new StringSearchResult(false, -1, 0);
        /// <summary>
        /// Alternatives are a run of spaces, a run of digits, or a run of characters that are
        /// neither space, caret nor digit; the + quantifiers mean no match is ever empty.
        /// </summary>
        private static readonly Regex StringFragmentsRegex = new Regex("[ ]+|[\\d]+|[^ ^\\d]+");

        public StringSearch(string searchText)
        {
            _searchStringParts = new List<StringPart>(CreateParts(searchText));
        }

        /// <summary>
        /// The text is split on every call; the branch depends only on the phrase's run count, not
        /// on the text.
        /// </summary>
        internal StringSearchResult Search(string text)
        {
            List<StringPart> stringParts = new List<StringPart>(CreateParts(text));

            switch (_searchStringParts.Count)
            {
                case 0:
                    return NoStringPartToSearch();

                case 1:
                    return OneStringPartToSearch(stringParts, _searchStringParts[0]);

                default:
                    return MultipleStringPartsToSearch(stringParts, _searchStringParts);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Yields the phrase's runs as strings, in their original order.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            foreach (StringPart part in _searchStringParts)
            {
                yield return part.Text;
            }
        }

        private static IEnumerable<StringPart> CreateParts(string text)
        {
            return from Match match 
                   in StringFragmentsRegex.Matches(text)
                   select StringPart.Create(match.Value);
        }

        private bool EndPartStartsWithLastSearchStringPart(StringPart stringPart, StringPart searchStringPart)
        {
            return stringPart.StartsWith(searchStringPart);
        }

        /// <summary>
        /// Pairs text runs with phrase runs in order and requires each pair to pass the text run's
        /// own Match rules; for a two-run phrase both sequences are empty and All returns true.
        /// </summary>
        private bool MiddlePartsMatchWithMiddleSearchStringParts(IEnumerable<StringPart> stringParts, 
                                                                 IEnumerable<StringPart> searchStringParts)
        {
            return stringParts.Zip(searchStringParts, (part1, part2) => part1.Match(part2)).All(c => c);
        }

        /// <summary>
        /// The first text run only has to end with the first phrase run and the last only has to
        /// start with the last phrase run, so a hit may begin and end inside words, while every run
        /// between must match whole.
        /// </summary>
        private StringSearchResult MultipleStringPartsToSearch(IList<StringPart> stringParts, IList<StringPart> searchStringParts)
        {
            int middlePartCount = searchStringParts.Count - 2;

            StringPart firstSearchStringPart = searchStringParts[0];
            StringPart lastSearchStringPart = searchStringParts.Last();

            // The window slides only while enough text runs remain for all phrase runs, so a text
            // with fewer runs than the phrase never matches; the first window that fits wins.
            for (int firstIndex = 0; firstIndex <= stringParts.Count - searchStringParts.Count; firstIndex++)
            {
                int firstMiddleIndex = firstIndex + 1;
                int lastIndex = firstIndex + searchStringParts.Count - 1;

                StringPart firstPart = stringParts[firstIndex];
                StringPart lastPart = stringParts[lastIndex];

                if (StartPartEndsWithFirstSearchStringPart(firstPart, firstSearchStringPart) &&
                    MiddlePartsMatchWithMiddleSearchStringParts(stringParts.Skip(firstMiddleIndex).Take(middlePartCount),
                                                                searchStringParts.Skip(1).Take(middlePartCount)) &&
                    EndPartStartsWithLastSearchStringPart(lastPart, lastSearchStringPart))
                {
                    // Start is the length of all earlier runs plus the part of the first run that
                    // comes before its matching tail.
                    int startIndex = stringParts.Take(firstIndex).Sum(fragment => fragment.Length)
                                     + firstPart.Length
                                     - firstSearchStringPart.Length;

                    // Example: phrase "ab 12" gives ab, space, 12; text "xab  012y" gives xab, two
                    // spaces, 012, y. Window 0 fits, so start = 0 + 3 - 2 = 1 and length = 2 + 2 +
                    // 1 + 2 = 7, covering "ab  012"; middle runs count at their text length.
                    int length = firstSearchStringPart.Length
                                 + stringParts.Skip(firstMiddleIndex).Take(middlePartCount).Sum(c => c.Length)
                                 + lastPart.IndexOf(lastSearchStringPart)
                                 + lastSearchStringPart.Length;

                    return new StringSearchResult(true, startIndex, length);
                }
            }

            return _noStringSearchResult;
        }

        private StringSearchResult NoStringPartToSearch()
        {
            return _noStringSearchResult;
        }

        /// <summary>
        /// Walks the text's runs while keeping the offset of the current one; the first run
        /// containing the search run gives that offset plus the inner index. Example: "ab" in "12
        /// xab": 12 and the space miss (offset 3), xab holds it at 1, so start is 4 and length 2.
        /// IndexOf is not virtual, so digit and space runs get a plain substring search here.
        /// </summary>
        private StringSearchResult OneStringPartToSearch(List<StringPart> stringParts, StringPart searchStringPart)
        {
            int startIndex = 0;

            foreach (StringPart stringPart in stringParts)
            {
                int result = stringPart.IndexOf(searchStringPart);

                if (result >= 0)
                {
                    startIndex += result;
                    return new StringSearchResult(true, startIndex, searchStringPart.Length);
                }
                else
                {
                    startIndex += stringPart.Length;
                }
            }

            return _noStringSearchResult;
        }

        private bool StartPartEndsWithFirstSearchStringPart(StringPart stringPart, StringPart searchStringPart)
        {
            return stringPart.EndsWith(searchStringPart);
        }

        /// <summary>
        /// One run of text; the base comparisons ignore case under the current culture, and the
        /// nested kinds override Match and StartsWith for digits and spaces.
        /// </summary>
        private class StringPart
        {
            public int Length {  get { return Text.Length; } }
            internal string Text { get; }

            protected StringPart(string text)
            {
                Text = text;
            }

            public bool EndsWith(StringPart part)
            {
                return Text.EndsWith(part.Text, StringComparison.CurrentCultureIgnoreCase);
            }

            public int IndexOf(StringPart stringPart)
            {
                return Text.IndexOf(stringPart.Text, StringComparison.CurrentCultureIgnoreCase);
            }

            public virtual bool Match(StringPart part)
            {
                return Text.Equals(part.Text, StringComparison.CurrentCultureIgnoreCase);
            }

            public virtual bool StartsWith(StringPart part)
            {
                return Text.StartsWith(part.Text, StringComparison.CurrentCultureIgnoreCase);
            }

            /// <summary>
            /// A run of only spaces becomes a SpacePart, a run of only digits a NumberPart, and
            /// anything else a plain StringPart.
            /// </summary>
            internal static StringPart Create(string text)
            {
                if (text.All(c => c == ' '))
                    return new SpacePart(text);
                else if (text.All(char.IsDigit))
                    return new NumberPart(text);
                else
                    return new StringPart(text);
            }

            /// <summary>
            /// Digit runs compare by value after leading zeros are stripped, but the text run must
            /// have at least as many leading zeros as the phrase run, and a non-digit run never
            /// matches.
            /// </summary>
            private class NumberPart : StringPart
            {
                protected internal NumberPart(string text) : base(text)
                {
                }

                public override bool Match(StringPart part)
                {
                    if (!(part is NumberPart)) return false;

                    string trimmedText = Text.TrimStart('0');
                    int skippedZeroes = Text.Length - trimmedText.Length;

                    string parTrimmedText = part.Text.TrimStart('0');
                    int parSkippedZeroes = part.Text.Length - parTrimmedText.Length;

                    // Example: text 007 matches 7 or 07 (2 zeros against 0 or 1, and both trim to
                    // 7), while text 7 does not match 007.
                    return skippedZeroes >= parSkippedZeroes && trimmedText == parTrimmedText;
                }

                public override bool StartsWith(StringPart part)
                {
                    if (!(part is NumberPart)) return false;

                    string trimmedText = Text.TrimStart('0');
                    int skippedZeroes = Text.Length - trimmedText.Length;

                    string parTrimmedText = part.Text.TrimStart('0');
                    int parSkippedZeroes = part.Text.Length - parTrimmedText.Length;

                    return skippedZeroes >= parSkippedZeroes && trimmedText.StartsWith(parTrimmedText);
                }
            }

            /// <summary>
            /// A space run matches another space run of equal or smaller length, so one space in
            /// the phrase covers several spaces in the text.
            /// </summary>
            private class SpacePart : StringPart
            {
                protected internal SpacePart(string text) : base(text)
                {
                }

                public override bool Match(StringPart part)
                {
                    if (!(part is SpacePart)) return false;

                    return Text.Length >= part.Text.Length;
                }
            }
        }
    }
}
