/*
 * Checks that a card written to a newly created Firebird file can be read back, both at once and
 * after the file has been closed and opened again.
 */
using System.Collections;
using System.Collections.Generic;
using EvreMex.Database;
using EvreMex.Plugin;
using Xunit;

namespace EvreMex.Tests
{
    public class DatabaseTests
    {
        static FirebirdTable CreateCards(Firebird db, string name)
        {
            FirebirdTable table = new FirebirdTable(db, name);
            // The columns are defined in order: TITLE, a default-constructed definition, then
            // PRICE.
            table.Create(new[] {
                new SQLTypeDefine() { name = "TITLE", deftype = "VARCHAR(100)" },
                new SQLTypeDefine(),
                new SQLTypeDefine() { name = "PRICE", deftype = "INTEGER" } }, true);
            return table;
        }

        [Fact]
        public void CardIsWrittenToANewDatabaseFileAndReadBack()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("cards.vv");
                FirebirdTable table = CreateCards(db, "books");
                // The table was created as "books" but is found under the upper-case name; it is
                // also reopened as "BOOKS".
                Assert.True(db.ExistTable("BOOKS"));

                bool inserted = table.Merge(1, new List<DictionaryEntry> { new DictionaryEntry("TITLE", "吾輩は猫である"), new DictionaryEntry("PRICE", 500) });
                // Merge gives true here because card 1 did not exist before.
                Assert.True(inserted);
                Hashtable card = table.GetSingleFieldData(1);
                Assert.Equal("吾輩は猫である", card["TITLE"]);
                Assert.Equal(500, card["PRICE"]);
                Assert.Equal(1, table.Count);
                // The first connection is disposed before the same file is opened again.
                db.Dispose();

                // ファイルを開き直しても残っている
                Firebird again = files.Open("cards.vv");
                Assert.Equal("吾輩は猫である", new FirebirdTable(again, "BOOKS").GetSingleFieldData(1)["TITLE"]);
                again.Dispose();
            }
        }
    }
}
