// Stand-in for the Unity SQLite plugin's SQLiteQuery class (a prepared statement), over Microsoft.Data.Sqlite.
// '?' placeholders are positional: Bind(value) fills the next one, BindAt(value, index) fills the given one
// (1-based, as StatisticsManager uses it). Step() runs the statement on its first call and then moves to the
// next row; Reset() rewinds it so that it can be bound and stepped again; Release() frees it.
using System;
using System.Text;
using Microsoft.Data.Sqlite;

public class SQLiteQuery
{
	readonly string sql;
	SqliteCommand command;
	SqliteDataReader reader;
	bool hasRow;
	int nextBind = 1;

	public SQLiteQuery(SQLiteDB db, string query)
	{
		sql = query;
		if (db == null || db.connection == null) throw new InvalidOperationException("SQLiteQuery: database is not open");
		command = db.connection.CreateCommand();
		int count;
		command.CommandText = NumberPlaceholders(query, out count);
		for (int i = 1; i <= count; i++) command.Parameters.AddWithValue("@p" + i, DBNull.Value);
	}

	// Turns each '?' outside quotes into @p1, @p2, ...
	static string NumberPlaceholders(string query, out int count)
	{
		var sb = new StringBuilder();
		count = 0;
		char quote = '\0';
		foreach (char c in query)
		{
			if (quote != '\0') { if (c == quote) quote = '\0'; sb.Append(c); }
			else if (c == '\'' || c == '"') { quote = c; sb.Append(c); }
			else if (c == '?') { count++; sb.Append("@p").Append(count); }
			else sb.Append(c);
		}
		return sb.ToString();
	}

	void Set(int index, object value)
	{
		CloseReader();
		string name = "@p" + index;
		if (!command.Parameters.Contains(name)) throw new ArgumentOutOfRangeException("index", "no parameter " + index + " in: " + sql);
		command.Parameters[name].Value = value ?? (object)DBNull.Value;
	}

	public void Bind(string value) { Set(nextBind++, value); }
	public void Bind(double value) { Set(nextBind++, value); }
	public void Bind(int value) { Set(nextBind++, value); }
	public void Bind(byte[] value) { Set(nextBind++, value); }

	public void BindAt(string value, int index) { Set(index, value); }
	public void BindAt(double value, int index) { Set(index, value); }
	public void BindAt(int value, int index) { Set(index, value); }

	public bool Step()
	{
		if (command == null) throw new InvalidOperationException("SQLiteQuery released: " + sql);
		if (reader == null) reader = command.ExecuteReader();
		hasRow = reader.Read();
		return hasRow;
	}

	public void Reset()
	{
		CloseReader();
		nextBind = 1;
	}

	public void Release()
	{
		CloseReader();
		if (command != null) { command.Dispose(); command = null; }
	}

	void CloseReader()
	{
		if (reader != null) { reader.Dispose(); reader = null; }
		hasRow = false;
	}

	// Column of the current row; no row or NULL gives null / 0, as the plugin's column reads do.
	object Column(string col)
	{
		if (!hasRow) return null;
		int i = reader.GetOrdinal(col);
		return reader.IsDBNull(i) ? null : reader.GetValue(i);
	}

	public string GetString(string col) { object v = Column(col); return v == null ? null : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture); }
	public int GetInteger(string col) { object v = Column(col); return v == null ? 0 : Convert.ToInt32(v, System.Globalization.CultureInfo.InvariantCulture); }
	public double GetDouble(string col) { object v = Column(col); return v == null ? 0.0 : Convert.ToDouble(v, System.Globalization.CultureInfo.InvariantCulture); }

	public override string ToString() { return sql; }
}
