// Stand-in for the maker's JallaRel.MySql data provider: the data set the MySQL connection
// support hands out for query results (a plain DataSet).
using System.Data;

namespace JallaRel.MySql
{
	public partial class MySqlDataSet : DataSet
	{
		public MySqlDataSet()
		{
		}
	}
}
