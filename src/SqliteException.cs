/*
 * Exception type for SQLite errors that carries only a message.
 */
using System;

/**
 * SQLite例外クラス
 */
public class SqliteException : Exception
{
	public SqliteException (string message) : base(message)
	{
	}
}
