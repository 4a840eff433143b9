/*
 * Exercises DataService against one shared temporary ledger: adding and reading back entries, date
 * order, editing and deleting by Id, per-type item settings, and restoring a backup by copying the
 * database file. Each test prefixes its notes or item names with its own mark. The helpers Add and
 * Mine then filter LoadEntries down to those rows, so other tests' rows never change counts or
 * order. Add reads the new row back after AddEntry to learn the Id the ledger gave it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace VelviVex.Tests
{
    /// <summary>
    /// All tests share the one temporary ledger, so each marks its own rows with a unique note or
    /// item name and looks only at those.
    /// </summary>
    public class DataServiceTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own mark.
        /// </summary>
        private readonly string mark = Guid.NewGuid().ToString("N");

        private BookEntry Add(DateTime date, string note)
        {
            DataService.AddEntry(new BookEntry
            {
                Date = date,
                Type = "支出",
                Item = "食費",
                Amount = 1000,
                Note = mark + note
            });

            // Single throws if the note is missing or appears twice, so every note passed within
            // one test must be distinct.
            return DataService.LoadEntries().Single(x => x.Note == mark + note);
        }

        private List<BookEntry> Mine()
        {
            // The list keeps LoadEntries' order, which the index-based asserts below depend on.
            return DataService.LoadEntries().Where(x => x.Note.StartsWith(mark)).ToList();
        }

        /// <summary>
        /// Packing the five fields into a tuple lets one Assert.Equal compare them all and show
        /// every field on failure.
        /// </summary>
        private static (DateTime, string, string, decimal, string) Fields(BookEntry entry)
        {
            return (entry.Date, entry.Type, entry.Item, entry.Amount, entry.Note);
        }

        [Fact]
        public void NewEntry_IsReadBackWithItsDateTypeItemAmountAndNote()
        {
            DataService.AddEntry(new BookEntry
            {
                Date = new DateTime(2026, 3, 14, 18, 45, 30),
                Type = "収入",
                Item = "売上",
                Amount = 12345.67m,
                Note = mark + "三月分"
            });

            BookEntry entry = Assert.Single(Mine());

            // The expected date has no time, so the 18:45:30 given must come back as midnight of
            // the same day.
            Assert.Equal(
                (new DateTime(2026, 3, 14), "収入", "売上", 12345.67m, mark + "三月分"),
                Fields(entry));
        }

        [Fact]
        public void History_ComesBackInDateOrderWhateverTheOrderOfAdding()
        {
            Add(new DateTime(2026, 11, 2), "c");
            Add(new DateTime(2025, 12, 31), "a");
            Add(new DateTime(2026, 2, 9), "b");

            // Added as c, a, b, but dated 2026-11-02, 2025-12-31 and 2026-02-09, so date order
            // reads back a, b, c.
            Assert.Equal(
                new[] { "a", "b", "c" },
                Mine().Select(x => x.Note.Substring(mark.Length)));
        }

        [Fact]
        public void Edit_ChangesOnlyTheRowWithThatId_AndAnUnknownIdChangesNothing()
        {
            BookEntry edited = Add(new DateTime(2026, 5, 1), "edited");
            Add(new DateTime(2026, 5, 2), "kept");

            DataService.UpdateEntry(new BookEntry
            {
                Id = edited.Id,
                Date = new DateTime(2026, 6, 30),
                Type = "収入",
                Item = "返金",
                Amount = 2500,
                Note = mark + "edited again"
            });

            // No row has Id long.MaxValue, so this update must neither throw nor add a row; the
            // count of 2 checks the latter.
            DataService.UpdateEntry(new BookEntry
            {
                Id = long.MaxValue,
                Date = new DateTime(2026, 7, 1),
                Type = "支出",
                Item = "雑費",
                Amount = 1,
                Note = mark + "unknown"
            });

            List<BookEntry> entries = Mine();

            Assert.Equal(2, entries.Count);

            // The kept row (May 2) now sorts before the edited row (June 30), so it sits at index
            // 0.
            Assert.Equal(
                (new DateTime(2026, 5, 2), "支出", "食費", 1000m, mark + "kept"),
                Fields(entries[0]));

            Assert.Equal(edited.Id, entries[1].Id);
            Assert.Equal(
                (new DateTime(2026, 6, 30), "収入", "返金", 2500m, mark + "edited again"),
                Fields(entries[1]));
        }

        [Fact]
        public void Delete_RemovesOnlyThatRow_AndAnUnknownIdRaisesNothing()
        {
            BookEntry deleted = Add(new DateTime(2026, 8, 1), "deleted");
            Add(new DateTime(2026, 8, 1), "kept");

            DataService.DeleteEntry(deleted.Id);
            // An Id that matches no row must be ignored without an exception.
            DataService.DeleteEntry(long.MaxValue);

            // Both rows share a date, so the check relies on the note alone to tell which one
            // survived.
            Assert.Equal(mark + "kept", Assert.Single(Mine()).Note);
        }

        [Fact]
        public void ItemSettings_KeepOrderAndOneOfEachNamePerType_AndDeleteFromThatTypeOnly()
        {
            string first = mark + "交通費";
            string second = mark + "通信費";

            DataService.AddItem("支出", first);
            DataService.AddItem("支出", second);
            // A second add of the same name under 支出 must not create a duplicate, while the same
            // name under 収入 is a separate item.
            DataService.AddItem("支出", first);
            DataService.AddItem("収入", first);

            Assert.Equal(
                new[] { first, second },
                DataService.LoadItems("支出").Where(x => x.StartsWith(mark)));
            Assert.Contains(first, DataService.LoadItems("収入"));

            DataService.AddEntry(new BookEntry
            {
                Date = new DateTime(2026, 4, 1),
                Type = "支出",
                Item = first,
                Amount = 320,
                Note = mark
            });

            // Removing the item from settings must leave the existing entry that uses it
            // untouched, as the final assert checks.
            DataService.DeleteItem("支出", first);

            Assert.Equal(
                new[] { second },
                DataService.LoadItems("支出").Where(x => x.StartsWith(mark)));
            Assert.Contains(first, DataService.LoadItems("収入"));
            Assert.Equal(first, Assert.Single(Mine()).Item);
        }

        [Fact]
        public void Restore_CopyingABackupOverTheLedgerBringsBackItsEntries_AndNoCallLeavesTheFileOpen()
        {
            string folder =
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            // The path BackupWindow.GetDatabasePath builds.
            string ledger = Path.Combine(folder, "VelviVex", "VelviVex.db");
            string backup = Path.Combine(folder, mark + ".db");

            Add(new DateTime(2026, 9, 1), "backed up");
            File.Copy(ledger, backup);
            Add(new DateTime(2026, 9, 2), "after backup");

            // On Linux each link in /proc/self/fd points to a file this process holds open, so no
            // link may target the ledger after the Adds. Other systems skip this check.
            if (OperatingSystem.IsLinux())
            {
                Assert.DoesNotContain(
                    Directory.GetFiles("/proc/self/fd"),
                    x => new FileInfo(x).LinkTarget == ledger);
            }

            // Overwriting the ledger with the copy taken between the two Adds must leave only the
            // first row among this test's entries.
            File.Copy(backup, ledger, true);

            Assert.Equal(mark + "backed up", Assert.Single(Mine()).Note);
        }
    }
}
