// Stand-in for the Unity SQLite plugin's SQLiteDB class (a database file handle), over Microsoft.Data.Sqlite.
using Microsoft.Data.Sqlite;

public class SQLiteDB
{
	internal SqliteConnection connection;

	public void Open(string path)
	{
		Close();
		var builder = new SqliteConnectionStringBuilder { DataSource = path, Pooling = false };
		connection = new SqliteConnection(builder.ToString());
		connection.Open();
	}

	public void Close()
	{
		if (connection != null)
		{
			connection.Dispose();
			connection = null;
		}
	}
}
