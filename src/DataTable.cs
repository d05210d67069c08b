/// <summary>
/// Stores column names and int column kinds in arrays of one size set by the constructor, while
/// rows start as an empty jagged array.
/// </summary>
public class DataTable
{
	public DataTable (int size)
	{
		ColumnNames = new string[size];
		Columns = new int[size];
		Rows = new object[][]{ };
	}

	// カラム名
	public string[] ColumnNames {
		get ;
		set ;
	}
	// カラム種別
	public int[] Columns {
		get ;
		set ;
	}
	// 行データ
	public object[][] Rows {
		get ;
		set ;
	}
}
