/*
 * Gives each test its own temporary folder, resolves file names inside it and opens Firebird
 * databases there. On dispose it clears pooled connections and then deletes the folder.
 */
using System;
using System.IO;
using EvreMex.Database;

// 組み込み Firebird と WinForms を使うテストは1つずつ実行します
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace EvreMex.Tests
{
    /// <summary>
    /// テストごとの一時フォルダと .vv ファイル
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        public readonly string Folder;

        public TestDatabase()
        {
            // A GUID in "N" format gives each test a separate folder name.
            Folder = Path.Combine(Path.GetTempPath(), "evremex-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
        }

        public string PathOf(string name)
        {
            return Path.Combine(Folder, name);
        }

        public Firebird Open(string name)
        {
            return new Firebird(PathOf(name));
        }

        public void Dispose()
        {
            // Pooled connections can keep the database file open, so they are cleared before the
            // delete.
            FirebirdSql.Data.FirebirdClient.FbConnection.ClearAllPools();
            // A failed delete is ignored so it does not fail the test, and the folder may remain.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
