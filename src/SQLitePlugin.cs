using UnityEngine;
using System.Diagnostics;
using UnityEngine.UI;
using Momo.View;


// test
public class SQLitePlugin : MonoBehaviour
{
	private const string DB_FILE_NAME = "default-sql.sqlite";

	public InputField uiInput;
	public Text uiOutput;
	public ScrollViewVertical scrollViewVertical;
	public Text uiElapsed;

	private Stopwatch _sw = new Stopwatch();

	void OnEnable()
	{
		SqliteDatabase database = new SqliteDatabase( DB_FILE_NAME );

		string query = "SELECT name FROM sqlite_master WHERE type='table'";

		DataTable dt = null;

		try
		{
			dt = database.ExecuteQuery( query );
			scrollViewVertical.UpdateView( dt );
		}
		catch( SqliteException e )
		{
			uiOutput.text = e.ToString();
		}

		query = "PRAGMA synchronous=1;PRAGMA journal_mode=WAL;PRAGMA foreign_keys=ON;";

		// PRAGMA synchronous = [ 0 | OFF | 1 | NORMAL | FULL | 2 ]

		// PRAGMA journal_mode
		// MEMORYは高速だが、アプリがクラッシュするとDB壊れる可能性あり。(複数処理でも同じ。)
		// wal は WAL file (Write-Ahead Logging) 、複数処理対応。

		// 書き込みバッファを多くとれば速くなると考えられます。
		// 一時データをメモリではなくディスク上に配置すると遅くなります。
		// synchronous を OFF や NORMAL にすると若干速くなります。
		// なるべくキャッシュを使用し、メモリスワップしないようにすると高速化します。

		try
		{
			dt = database.ExecuteQuery( query );
		}
		catch( SqliteException e )
		{
			UnityEngine.Debug.Log( e.ToString() );
		}
	}

	public void Execute( string query = null )
	{
		_sw.Reset();
		_sw.Start();

		SqliteDatabase database = new SqliteDatabase( DB_FILE_NAME );

		if( string.IsNullOrEmpty( query ) )
		{
			query = uiInput.text;
		}

		DataTable dt = null;

		UnityEngine.Debug.Log( "query: " + query );

		if( query.ToLower().StartsWith( "select" ) )
		{
			try
			{
				dt = database.ExecuteQuery( query );
				scrollViewVertical.UpdateView( dt );
			}
			catch( SqliteException e )
			{
				uiOutput.text = e.ToString();
			}
		}
		else
		{
			try
			{
				database.ExecuteNonQuery( query );
			}
			catch( SqliteException e )
			{
				uiOutput.text = e.ToString();
			}
		}

		// The elapsed time is read before Stop, so it includes opening the database and updating
		// the view.
		uiElapsed.text = string.Format( "elapsed: {0:F0} ms.", _sw.ElapsedMilliseconds );

		_sw.Stop();
	}

	public void TestExecute()
	{
		string query = "INSERT INTO User(name,nickname) VALUES";

		// The loop adds 100 rows, each followed by a comma, and the line after it adds a 101st row
		// without one. Each random suffix runs from 0 to 9998, because the integer Range excludes
		// its maximum.
		for( int i=0; i<100; i++ )
		{
			query += string.Format( "('{0}','{1}'),", "user" + Random.Range( 0, 9999 ), "nickname" + Random.Range( 0, 9999 ) );
		}

		query += string.Format( "('{0}','{1}')", "user" + Random.Range( 0, 9999 ), "nickname" + Random.Range( 0, 9999 ) );

		Execute( query );
	}
}
