// Stands in for the SQLite plug-in's database (src holds its DataTable and SqliteException), handing on to Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// A database file under Application.temporaryCachePath, opened for each statement. SQLite's
/// errors come out as SqliteException.
/// </summary>
public class SqliteDatabase
{
	readonly string path;

	public SqliteDatabase (string dbName)
	{
		path = Path.Combine (Application.temporaryCachePath, dbName);
	}

	/// <summary>
	/// The rows that the query gives, NULL as null. Columns holds each column's SQLite type as
	/// the first row has it: 1 integer, 2 float, 3 text, 4 blob, 5 null.
	/// </summary>
	public DataTable ExecuteQuery (string query)
	{
		return Run (query, command => {
			using (SqliteDataReader reader = command.ExecuteReader ()) {
				var table = new DataTable (reader.FieldCount);
				for (int i = 0; i < reader.FieldCount; i++) table.ColumnNames [i] = reader.GetName (i);
				var rows = new List<object[]> ();
				while (reader.Read ()) {
					var row = new object [reader.FieldCount];
					for (int i = 0; i < row.Length; i++) {
						row [i] = reader.IsDBNull (i) ? null : reader.GetValue (i);
						if (rows.Count == 0) table.Columns [i] = TypeCode (row [i]);
					}
					rows.Add (row);
				}
				table.Rows = rows.ToArray ();
				return table;
			}
		});
	}

	public void ExecuteNonQuery (string query)
	{
		Run (query, command => command.ExecuteNonQuery ());
	}

	static int TypeCode (object value)
	{
		if (value is long) return 1;
		if (value is double) return 2;
		if (value is string) return 3;
		if (value is byte[]) return 4;
		return 5;
	}

	T Run<T> (string query, Func<SqliteCommand, T> run)
	{
		try {
			using (var connection = new SqliteConnection ("Data Source=" + path)) {
				connection.Open ();
				using (SqliteCommand command = connection.CreateCommand ()) {
					command.CommandText = query;
					return run (command);
				}
			}
		} catch (Microsoft.Data.Sqlite.SqliteException e) {
			throw new SqliteException (e.Message);
		}
	}
}
