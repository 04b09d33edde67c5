/*
 * Base class for the game tests. Each test instance gets its own save folder in the temp
 * directory. Start builds a new Game on that folder, and Restart quits and starts again on the
 * same folder, so the state comes back from disk. Run, Shown and Text read the game through
 * commands and labels. Rows queries the SQLite save file directly. Dispose resets the static
 * Engine and billing state and deletes the folder, so tests do not share leftovers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

public abstract class GameTest : IDisposable
{
    /// <summary>
    /// "N" formats the GUID as 32 hex digits with no hyphens, so every test instance has a separate
    /// folder name.
    /// </summary>
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "dragons-test-" + Guid.NewGuid().ToString("N"));
    protected Game Game;

    protected Game Start()
    {
        Game = new Game(SaveFolder);
        Game.Start();
        return Game;
    }

    protected Game Restart()
    {
        Game.Quit();
        return Start();
    }

    protected string Run(params string[] commands)
    {
        string output = "";
        // Commands run in the given order, and the output of each one is appended.
        foreach (string command in commands)
            output += Game.Command(command);
        return output;
    }

    protected static bool Shown(string path)
    {
        // A path that Game.Find rejects with ArgumentException counts as not shown, the same as a
        // null result.
        try { return Game.Find(path) != null; } catch (ArgumentException) { return false; }
    }

    protected string Text(string path)
    {
        return Game.Label(path).text;
    }

    protected List<object[]> Rows(string sql)
    {
        List<object[]> rows = new List<object[]>();
        // Pooling=False makes disposing the connection release the file, so Dispose can delete the
        // folder. Statements that return no rows, such as updates, give back an empty list.
        using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(SaveFolder, "Player") + ";Pooling=False"))
        {
            connection.Open();
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            using (SqliteDataReader reader = command.ExecuteReader())
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
        }
        return rows;
    }

    public void Dispose()
    {
        Engine.Reset();
        Store.Billing.Reset();
        if (Directory.Exists(SaveFolder))
            Directory.Delete(SaveFolder, true);
    }
}
