/*
 * Runs a named procedure with positional values and returns its results as a DataSet.
 */
using System.Data;

namespace System.DataProvider
{
    public interface IDataProvider
    {
        DataSet GetDataSet(string procedure, params object[] values);
    }
}
