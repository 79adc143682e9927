/*
 * Checks table rules that need no form: the card limit, number skipping, the combo cache and
 * cascading node removal. Titles builds NOTES with TITLE as its title attribute and a card at each
 * given id. Each database test closes its connection before the TestDatabase is disposed.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using EvreMex.Database;
using EvreMex.Plugin;
using EvreMex.Tool;
using Xunit;

namespace EvreMex.Tests
{
    public class LibraryRuleTests
    {
        static FirebirdTable Titles(Firebird db, params int[] ids)
        {
            FirebirdTable table = new FirebirdTable(db, "NOTES");
            table.Create(new[] { new SQLTypeDefine() { name = "TITLE", deftype = "VARCHAR(50)" } }, true);
            table.StoreFormDefine(new byte[0], "", new Dictionary<DBAttrType, string> { { DBAttrType.Title, "TITLE" } });
            foreach (int id in ids) table.Merge(id, new List<DictionaryEntry> { new DictionaryEntry("TITLE", "note" + id) });
            return table;
        }

        [Fact]
        public void TrialVersionKeepsThirtyCardsOfATable()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("trial.vv");
                Titles(db, Enumerable.Range(1, 32).ToArray());
                FirebirdTable reopened = new FirebirdTable(db, "NOTES");
                // Thirty-two cards were merged, yet a fresh FirebirdTable on the same connection
                // is expected to see 30 cards, with 30 as the highest number.
                Assert.Equal(30, reopened.Count);
                Assert.Equal(30, reopened.MaxNumber);
                db.Dispose();
            }
        }

        [Fact]
        public void SkippingStopsAtTheNextCardOrTheEnds()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("skip.vv");
                FirebirdTable table = Titles(db, 1, 2, 5, 9);
                // The offset is added to the number, and if no card has that number the result
                // moves to the next card in that direction or stops at an end. So 1+2=3 lands on
                // 5, 5+10=15 on 9, 5-3=2 on 2, 5-10=-5 on 1, and 0 stays at 5.
                Assert.Equal(5, table.GetSkippedNumber(1, 2));
                Assert.Equal(9, table.GetSkippedNumber(5, 10));
                Assert.Equal(2, table.GetSkippedNumber(5, -3));
                Assert.Equal(1, table.GetSkippedNumber(5, -10));
                Assert.Equal(5, table.GetSkippedNumber(5, 0));
                db.Dispose();
            }
        }

        [Fact]
        public void ComboCacheFollowsChangesAndDeletions()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("combo.vv");
                FirebirdTable table = Titles(db, 3, 1);
                table.CreateComboBoxCache();
                // The cards were merged as 3 and then 1, but they are expected in id order.
                Assert.Equal(new[] { "note1", "note3" }, table.ComboBoxCache.Select(d => d.title));

                table.Merge(2, new List<DictionaryEntry> { new DictionaryEntry("TITLE", "added") });
                table.Delete(3);
                // Card 2 gets no explicit cache update, so the expected list depends on the merge
                // itself reaching the cache.
                table.UpdateComboBoxCache(UpdateType.Delete, 3);
                table.UpdateComboBoxCache(UpdateType.Delete, 3);    // もう無い ID は何もしない
                // The order note1 then added follows ids, not titles.
                Assert.Equal(new[] { "note1", "added" }, table.ComboBoxCache.Select(d => d.title));
                db.Dispose();
            }
        }

        [Fact]
        public void RemovingATreeNodeAsksItsChildrenFirst()
        {
            TreeNodeEx parent = new TreeNodeEx(), keep = new TreeNodeEx(), child = new TreeNodeEx();
            System.Windows.Forms.TreeView tree = new System.Windows.Forms.TreeView();
            tree.Nodes.Add(parent);
            parent.Nodes.Add(child);
            bool cancel = true;
            // The handler reads cancel each time it runs, so changing the variable changes the
            // answer for the second removal.
            child.OnRemoveNode += (s, e) => e.Cancel = cancel;
            parent.RemoveNodeWithChild();
            // A child that cancels keeps its parent in the tree as well, so the removal is all or
            // nothing.
            Assert.Single(tree.Nodes);

            cancel = false;
            parent.RemoveNodeWithChild();
            Assert.Empty(tree.Nodes);
        }
    }
}
