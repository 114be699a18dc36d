// Stand-in for the Unity SQLite plug-in's SQLiteDB and SQLiteQuery (the plug-in is not on these machines),
// handed on to Microsoft.Data.Sqlite. OpenStream gets the bytes of a database file (read through WWW): they are
// written to a temporary file that is opened read-only and deleted on Close.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;

public class SQLiteDB
{
    internal SqliteConnection connection;
    string file;

    public void OpenStream(string name, MemoryStream stream)
    {
        Close();
        file = Path.Combine(Path.GetTempPath(), "sqlite-" + name + "-" + Guid.NewGuid().ToString("N") + ".db");
        File.WriteAllBytes(file, stream.ToArray());
        connection = new SqliteConnection("Data Source=" + file + ";Mode=ReadOnly;Pooling=False");
        connection.Open();
    }

    public void Close()
    {
        if (connection != null) { connection.Dispose(); connection = null; }
        if (file != null) { File.Delete(file); file = null; }
    }
}

public class SQLiteQuery
{
    readonly SqliteCommand command;
    readonly List<object> values = new List<object>();
    SqliteDataReader reader;

    public SQLiteQuery(SQLiteDB db, string sql)
    {
        command = db.connection.CreateCommand();
        command.CommandText = sql;
    }

    // Binds the next '?' of the statement, in order.
    public void Bind(int value) { values.Add(value); }

    public bool Step()
    {
        if (reader == null)
        {
            // Each '?' is numbered in order (?1, ?2, ...) so the values bind by position.
            string sql = command.CommandText;
            var numbered = new System.Text.StringBuilder();
            int n = 0;
            foreach (char c in sql)
            {
                numbered.Append(c);
                if (c == '?') numbered.Append(++n);
            }
            command.CommandText = numbered.ToString();
            for (int i = 0; i < values.Count; i++) command.Parameters.AddWithValue("?" + (i + 1), values[i]);
            reader = command.ExecuteReader();
        }
        return reader.Read();
    }

    object Value(string column)
    {
        object v = reader[column];
        return v is DBNull ? null : v;
    }

    public string GetString(string column) { object v = Value(column); return v == null ? null : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture); }
    public int GetInteger(string column) { object v = Value(column); return v == null ? 0 : Convert.ToInt32(v, System.Globalization.CultureInfo.InvariantCulture); }
    public double GetDouble(string column) { object v = Value(column); return v == null ? 0 : Convert.ToDouble(v, System.Globalization.CultureInfo.InvariantCulture); }

    public void Release()
    {
        if (reader != null) reader.Dispose();
        command.Dispose();
    }
}
