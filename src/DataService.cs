/*
 * Stores ledger entries and per-type item names in one SQLite file under the local application
 * data folder. Every public method first runs InitializeDatabase, so the folder and both tables
 * exist before any query, whichever method runs first. Each call opens its own connection and
 * disposes it before returning, so no connection or state is kept between calls. Entries are
 * written with their dates as "yyyy-MM-dd" text, and LoadEntries parses that text back into dates.
 * Items are stored as unique names per type and are read back in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Microsoft.Data.Sqlite;

namespace VelviVex
{
    public static class DataService
    {
        private static readonly string DataFolder =
            Path.Combine(
                Environment.GetFolderPath(
                    Environment.SpecialFolder.LocalApplicationData),
                "VelviVex");

        private static readonly string DatabaseFile =
            Path.Combine(DataFolder, "VelviVex.db");

        /// <summary>
        /// With pooling off, disposing a connection closes the database file, so nothing keeps it
        /// open between calls.
        /// </summary>
        private static string ConnectionString
        {
            get
            {
                return $"Data Source={DatabaseFile};Pooling=False";
            }
        }

        /// <summary>
        /// This is safe to run before every operation: CreateDirectory does nothing if the folder
        /// already exists, and IF NOT EXISTS leaves existing tables and their rows as they are.
        /// </summary>
        private static void InitializeDatabase()
        {
            Directory.CreateDirectory(DataFolder);

            using (SqliteConnection connection =
                   new SqliteConnection(ConnectionString))
            {
                connection.Open();

                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = @"
                CREATE TABLE IF NOT EXISTS BookEntries
                (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    Date TEXT NOT NULL,
                    Type TEXT NOT NULL,
                    Item TEXT NOT NULL,
                    Amount REAL NOT NULL,
                    Note TEXT
                );
            ";

                    command.ExecuteNonQuery();

                    // UNIQUE(Type, Name) lets the same name appear under different types but only
                    // once within a type, and AddItem relies on this.
                    command.CommandText = @"
    CREATE TABLE IF NOT EXISTS Items
    (
        Id INTEGER PRIMARY KEY AUTOINCREMENT,
        Type TEXT NOT NULL,
        Name TEXT NOT NULL,
        UNIQUE(Type, Name)
    );
";

                    command.ExecuteNonQuery();
                }
            }
        }

        public static void AddEntry(BookEntry entry)
        {
            InitializeDatabase();

            using (SqliteConnection connection =
                   new SqliteConnection(ConnectionString))
            {
                connection.Open();

                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = @"
                INSERT INTO BookEntries
                (Date, Type, Item, Amount, Note)
                VALUES
                ($date, $type, $item, $amount, $note);
            ";

                    // Only the date part is stored, so any time of day is dropped; the fixed-width
                    // text also sorts in date order, which ORDER BY Date in LoadEntries relies on.
                    command.Parameters.AddWithValue(
                        "$date",
                        entry.Date.ToString("yyyy-MM-dd"));

                    command.Parameters.AddWithValue(
                        "$type",
                        entry.Type);

                    command.Parameters.AddWithValue(
                        "$item",
                        entry.Item);

                    command.Parameters.AddWithValue(
                        "$amount",
                        entry.Amount);

                    command.Parameters.AddWithValue(
                        "$note",
                        entry.Note);

                    // The entry's Id is not set here; the database assigns it on insert.
                    command.ExecuteNonQuery();
                }
            }
        }

        public static List<BookEntry> LoadEntries()
        {
            InitializeDatabase();

            List<BookEntry> entries =
                new List<BookEntry>();

            using (SqliteConnection connection =
                   new SqliteConnection(ConnectionString))
            {
                connection.Open();

                using (SqliteCommand command =
                       connection.CreateCommand())
                {
                    // Rows come back in date order, and the order among rows with the same date is
                    // not specified.
                    command.CommandText = @"
    SELECT Id, Date, Type, Item, Amount, Note
    FROM BookEntries
    ORDER BY Date;
";

                    using (SqliteDataReader reader =
                           command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            BookEntry entry =
                                new BookEntry
                                {
                                    Id = reader.GetInt64(0),
                                    Date = DateTime.Parse(reader.GetString(1)),
Type = reader.GetString(2),
Item = reader.GetString(3),
Amount = reader.GetDecimal(4),
Note = reader.IsDBNull(5)
    ? ""
    : reader.GetString(5)
                                };

                            entries.Add(entry);
                        }
                    }
                }
            }

            return entries;
        }
        public static void DeleteEntry(long id)
        {
            InitializeDatabase();

            using (SqliteConnection connection =
                   new SqliteConnection(ConnectionString))
            {
                connection.Open();

                using (SqliteCommand command = connection.CreateCommand())
                {
                    // An id that matches no row deletes nothing and raises no error.
                    command.CommandText = "DELETE FROM BookEntries WHERE Id = $id;";

                    command.Parameters.AddWithValue("$id", id);

                    command.ExecuteNonQuery();
                }
            }
        }

        public static void UpdateEntry(BookEntry entry)
        {
            InitializeDatabase();

            using (SqliteConnection connection =
                   new SqliteConnection(ConnectionString))
            {
                connection.Open();

                using (SqliteCommand command = connection.CreateCommand())
                {
                    // Every column except Id is overwritten from the entry, so the caller must
                    // pass a fully filled entry; an Id that matches no row changes nothing.
                    command.CommandText = @"UPDATE BookEntries
          SET Date = $date,
              Type = $type,
              Item = $item,
              Amount = $amount,
              Note = $note
          WHERE Id = $id;";

                    command.Parameters.AddWithValue(
                        "$date",
                        entry.Date.ToString("yyyy-MM-dd"));

                    command.Parameters.AddWithValue(
                        "$type",
                        entry.Type);

                    command.Parameters.AddWithValue(
                        "$item",
                        entry.Item);

                    command.Parameters.AddWithValue(
                        "$amount",
                        entry.Amount);

                    command.Parameters.AddWithValue(
                        "$note",
                        entry.Note);

                    command.Parameters.AddWithValue(
                        "$id",
                        entry.Id);

                    command.ExecuteNonQuery();
                }
            }
        }
        public static List<string> LoadItems(
    string type)
{
    InitializeDatabase();

    List<string> items =
        new List<string>();

    using (SqliteConnection connection =
           new SqliteConnection(ConnectionString))
    {
        connection.Open();

        using (SqliteCommand command =
               connection.CreateCommand())
        {
            // Ordering by Id returns names in the order they were first added, because
            // AUTOINCREMENT keeps assigning larger ids.
            command.CommandText = @"
        SELECT Name
        FROM Items
        WHERE Type = $type
        ORDER BY Id;
    ";

            command.Parameters.AddWithValue(
                "$type",
                type);

            using (SqliteDataReader reader =
                   command.ExecuteReader())
            {
                while (reader.Read())
                {
                    items.Add(
                        reader.GetString(0));
                }
            }
        }
    }

    return items;
}
public static void AddItem(
    string type,
    string name)
{
    InitializeDatabase();

    using (SqliteConnection connection =
           new SqliteConnection(ConnectionString))
    {
        connection.Open();

        using (SqliteCommand command =
               connection.CreateCommand())
        {
            // OR IGNORE together with the unique constraint makes adding an existing type and name
            // pair a silent no-op, so calling this twice stores one row.
            command.CommandText = @"
        INSERT OR IGNORE INTO Items
        (Type, Name)
        VALUES
        ($type, $name);
    ";

            command.Parameters.AddWithValue(
                "$type",
                type);

            command.Parameters.AddWithValue(
                "$name",
                name);

            command.ExecuteNonQuery();
        }
    }
}
public static void DeleteItem(
    string type,
    string name)
{
    InitializeDatabase();

    using (SqliteConnection connection =
           new SqliteConnection(ConnectionString))
    {
        connection.Open();

        using (SqliteCommand command =
               connection.CreateCommand())
        {
            // Only the item list row is removed; ledger entries already using that item name are
            // left unchanged.
            command.CommandText = @"
        DELETE FROM Items
        WHERE Type = $type
          AND Name = $name;
    ";

            command.Parameters.AddWithValue(
                "$type",
                type);

            command.Parameters.AddWithValue(
                "$name",
                name);

            command.ExecuteNonQuery();
        }
    }
}
    }
}
