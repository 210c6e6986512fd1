using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace System.DataProvider
{
    /// <summary>
    /// Runs a stored procedure on appSettings "DBConnString", binding the values by position,
    /// and returns every result set.
    /// </summary>
    public class IndexBasedDataProvider : IDataProvider
    {
        public DataSet GetDataSet(string procedure, params object[] values)
        {
            DataSet ds = new DataSet();
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["DBConnString"]))
            using (SqlCommand cmd = new SqlCommand(procedure, conn))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                if (values != null)
                {
                    foreach (object value in values)
                        cmd.Parameters.Add(new SqlParameter { Value = value ?? DBNull.Value });
                }
                new SqlDataAdapter(cmd).Fill(ds);
            }
            return ds;
        }
    }
}
