using System;
using System.Data;

namespace LorreTec.CommonClassLibrary.DbCommon
{
	public class DBCommon
	{
		public DBCommon ()
		{
		}

		/// <summary>
		/// Datatable中のカラムにDBNullの場合でもnullを挿入するため
		/// カラムが存在するかどうかとDBNullかどうかをチェックする
		/// </summary>
		/// <returns><c>true</c>, if data check was rowed, <c>false</c> otherwise.</returns>
		/// <param name="row">Row.</param>
		/// <param name="columnName">Column name.</param>
		public static bool RowDataCheck(DataRow row, string columnName){
			bool result = false;
			// Missing columns return false instead of throwing from the indexer.
			if (row.Table.Columns.Contains(columnName)) {
				// Comparing with DBNull.Value catches database nulls only; a plain null stored in
				// the column still counts as present.
				if (row[columnName] != DBNull.Value) {
					result = true;
				}
			}
			return result;
		}
	}
}
