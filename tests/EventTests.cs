/*
 * Checks that handlers added to SPortAx events reach the port's sinks, that one added twice fires
 * twice, and that each removal drops just one copy. Removing a handler that is not attached must
 * change nothing. After Dispose, no handler is reached. Send sorts the recorded calls so the order
 * in which sinks are called does not matter, and it purges the line so each count starts from
 * zero.
 */
namespace SPortLib.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Stubs;
    using Xunit;

    public class EventTests
    {
        private readonly List<string> m_calls = new List<string>();

        /// <summary>
        /// Writes the text, empties the line and gives the handler calls it raised, sorted.
        /// </summary>
        private string Send(SPortAx port, string text)
        {
            m_calls.Clear();
            port.WriteStr(text);
            port.PurgeQueue();
            return string.Join(",", m_calls.OrderBy(call => call, StringComparer.Ordinal));
        }

        [Fact]
        public void HandlersAreReachedRemovedOneSinkAtATimeAndReleased()
        {
            SPortAx port = new SPortAxStandIn();
            _ISPortAxEvents_OnRxCharEventHandler first = count => m_calls.Add("first " + count);
            _ISPortAxEvents_OnRxCharEventHandler second = count => m_calls.Add("second " + count);
            _ISPortAxEvents_OnRxCharEventHandler neverAdded = count => m_calls.Add("never " + count);
            _ISPortAxEvents_OnTxEmptyEventHandler empty = () => m_calls.Add("empty");
            // Removing before anything was added must neither throw nor hook anything.
            port.OnRxChar -= neverAdded;
            port.OnRxChar += first;
            port.OnRxChar += second;
            port.OnTxEmpty += empty;
            Assert.True(port.Open("COM1"));
            // "abc" is three bytes, so OnRxChar sees 3.
            Assert.Equal("empty,first 3,second 3", Send(port, "abc"));

            port.OnRxChar += first;
            // first is now attached twice, so it is called twice.
            Assert.Equal("empty,first 2,first 2,second 2", Send(port, "ab"));
            port.OnRxChar -= first;
            Assert.Equal("empty,first 1,second 1", Send(port, "a"));
            // first is already gone and neverAdded was never attached, so both removals must leave
            // "second" alone.
            port.OnRxChar -= first;
            port.OnRxChar -= neverAdded;
            Assert.Equal("empty,second 1", Send(port, "a"));

            port.OnRxChar -= second;
            port.OnTxEmpty -= empty;
            // A second removal of the same handler has no effect.
            port.OnRxChar -= second;
            Assert.Equal("", Send(port, "a"));
            port.OnRxChar += first;
            Assert.Equal("first 1", Send(port, "a"));

            ((IDisposable)port).Dispose();
            // first is still attached, yet disposing releases the event provider, so this write
            // reaches no handler.
            Assert.Equal("", Send(port, "a"));
        }
    }
}
