/*
 * Checks the Expand collection helpers on their own. TrackableList must raise ListChanging just
 * before ListChanged for each add, delete and edit of an item it holds, and must stop passing on
 * an item's edits once that item leaves the list. The IList Swap extension must exchange two
 * items, and must leave the list untouched when an index is bad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Expand.Collections;
using Expand.ComponentModel;
using SpellCaster3.Core;
using Xunit;

namespace SpellCaster3.Tests
{
    public class ExpandTests
    {
        [Fact]
        public void TrackableListRaisesEachChangeBeforeAndAfterAndStopsForwardingOnRemove()
        {
            var list = new TrackableList<ButtonMacro>();
            var events = new List<string>();
            // Each handler logs the change type and index as text, so one Assert.Equal checks both
            // the order of the events and how they pair up.
            list.ListChanging += (sender, e) => events.Add("changing " + e.ListChangedType + " " + e.NewIndex);
            list.ListChanged += (sender, e) => events.Add("changed " + e.ListChangedType + " " + e.NewIndex);
            var first = new ButtonMacro();
            var second = new ButtonMacro();

            list.Add(first);
            list.Add(second);
            second.Name = "Cura";

            Assert.Equal(new[] {
                "changing ItemAdded 0", "changed ItemAdded 0",
                "changing ItemAdded 1", "changed ItemAdded 1",
                "changing ItemChanged 1", "changed ItemChanged 1" }, events);

            events.Clear();
            Assert.True(list.Remove(first));
            // First is no longer in the list, so this edit must add nothing after the deletion
            // events.
            first.Name = "Fulmine";
            Assert.Equal(new[] { "changing ItemDeleted 0", "changed ItemDeleted 0" }, events);
            Assert.False(list.Remove(first));

            // A permission flag keeps the items; RemoveAt and Clear stop the forwarding too.
            list.Add(first);
            list.AllowEdit = true;
            Assert.Equal(new[] { second, first }, list);
            list.RemoveAt(0);
            list.Clear();
            events.Clear();
            first.Name = "Cura";
            second.Name = "Fulmine";
            Assert.Empty(events);
        }

        [Fact]
        public void SwapWithABadIndexThrowsAndLeavesTheListAsItWas()
        {
            IList list = new ArrayList { 1, 2, 3 };

            list.Swap(0, 2);
            Assert.Throws<ArgumentOutOfRangeException>(() => list.Swap(1, 3));

            Assert.Equal(new ArrayList { 3, 2, 1 }, list);
        }
    }
}
