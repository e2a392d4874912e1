/*
 * Drives the internal StringSearch and SearchTags types through reflection, using small nested
 * classes as the searchable texts and their container. New builds an instance by type name from
 * the assembly that defines ISearchableText. Call reads a property or invokes a method by name and
 * rethrows the inner exception, so the assertions see the real exception type. One test checks
 * where a searched string matches in a text. The other steps through the tags of the texts that
 * have results, follows the container's selection, and checks event forwarding and disposal.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Oblerio.DRAVABEX.Interfaces.DeviceDriver.Frame.TextSearch;
using Xunit;

namespace Telecontrol.Tests.SharedControls
{
    /// <summary>
    /// StringSearch and SearchTags are internal. 004 carries WPF's ThemeInfo attribute, and Mono
    /// aborts when it reads that assembly's friends, so they are reached by reflection.
    /// </summary>
    public class TextSearchTests
    {
        /// <summary>
        /// NonPublic is needed so that lookups reach internal constructors and members.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// One object serves as both the text and its result, because SearchResult returns the
        /// object itself, so Length is the result size that the tag search sees.
        /// </summary>
        private class Text : ISearchableText, ISearchableTextResult
        {
            public object Tag { get; set; }
            public int Length { get; set; }
            public ISearchableTextResult SearchResult { get { return this; } }
            public event Action<ISearchableText> OnTextChanged;
            public void Change() { OnTextChanged?.Invoke(this); }
        }

        private class Container : ITextSearchableContainer
        {
            public IEnumerable<ISearchableText> SearchableTextControlViewModels { get; set; }
            public object SelectedItem { get; set; }
        }

        private class Recorder
        {
            public EventArgs Args;
            public void Record(object sender, EventArgs e) { Args = e; }
        }

        private static object New(string typeName, params object[] args)
        {
            Type type = typeof(ISearchableText).Assembly.GetType("Oblerio.DRAVABEX.Shared.Controls.Services.TextSearchService." + typeName);
            return Activator.CreateInstance(type, Any, null, args, null);
        }

        private static object Call(object target, string name, params object[] args)
        {
            try
            {
                // The first member with that name is taken, so for an overloaded method the result
                // depends on which overload comes first.
                MemberInfo member = target.GetType().GetMember(name, Any)[0];
                return member is PropertyInfo property ? property.GetValue(target) : ((MethodInfo)member).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Unwrapping keeps the exception type that Assert.Throws checks, but rethrowing
                // this way replaces the stack trace.
                throw e.InnerException;
            }
        }

        private static int[] Search(string searched, string text)
        {
            object result = Call(New("StringSearch", searched), "Search", text);
            // The result is [start, length] of the match, or null when the search has no result.
            return (bool)Call(result, "HasResult") ? new[] { (int)Call(result, "StartIndex"), (int)Call(result, "Length") } : null;
        }

        [Fact]
        public void StringSearchMatchesRunByRunWithItsDigitRule()
        {
            // The match starts at index 3 and ends after the '4', so a searched number can match
            // the start of the longer number 42.
            Assert.Equal(new[] { 3, 4 }, Search("lo 4", "hello 42"));
            // A text number may carry more leading zeros than the searched one, never fewer.
            Assert.Equal(new[] { 1, 8 }, Search("ab 7", "xab   007"));
            Assert.Null(Search("ab 007", "ab 7"));
            // An empty search string gives no result.
            Assert.Null(Search("", "ab"));
        }

        [Fact]
        public void SearchTagsStepsThroughTagsWithResultsWithoutWrapping()
        {
            var third = new Text { Tag = "C", Length = 1 };
            var container = new Container { SearchableTextControlViewModels = new[] { new Text { Tag = "A", Length = 2 }, new Text { Tag = "B" }, new Text { Tag = "A" }, third } };
            object tags = New("SearchTags", container);

            // Only texts with a non-zero Length count: A (2) and C (1). B and the second A have
            // length 0.
            Assert.Equal(new object[] { "A", "C" }, (IEnumerable<object>)Call(tags, "SearchResult"));
            Assert.Equal("A", Call(tags, "SelectFirstResult"));
            Assert.Equal("C", Call(tags, "SelectNextResult"));
            Assert.False((bool)Call(tags, "HasNextResult"));
            // At the last result, SelectNextResult stays on C instead of wrapping back to A.
            Assert.Equal("C", Call(tags, "SelectNextResult"));

            // The container's own selection wins over the stored one.
            container.SelectedItem = "B";
            // Starting from B, the previous tag that has a result is A.
            Assert.Equal("A", Call(tags, "SelectPreviousResult"));

            var recorder = new Recorder();
            EventInfo textChanged = tags.GetType().GetEvent("SearchableTextChanged");
            // The handler type of the event is only known at run time, so the delegate is built
            // from Recorder.Record to match it.
            textChanged.AddEventHandler(tags, Delegate.CreateDelegate(textChanged.EventHandlerType, recorder, typeof(Recorder).GetMethod("Record")));
            third.Change();
            // The forwarded arguments carry the text that changed.
            Assert.Same(third, Call(recorder.Args, "SearchableText"));

            Call(tags, "Dispose");
            // After Dispose the members throw InvalidOperationException, which Call unwraps from
            // the reflection exception.
            Assert.Throws<InvalidOperationException>(() => Call(tags, "HasResult"));
            // A disposed tag set no longer listens to its texts.
            recorder.Args = null;
            third.Change();
            Assert.Null(recorder.Args);
        }
    }
}
