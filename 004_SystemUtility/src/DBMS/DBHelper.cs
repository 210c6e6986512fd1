using System.Data;
using System.DataProvider;
using System.Reflection;
using System.Utility.Extentions;

namespace System.Utility.DBMS
{
    public static class DBHelper
    {
        public static DataSet GetDataTable(string procedure, params object[] values)
        {
            return new IndexBasedDataProvider().GetDataSet(procedure, values);
        }

        public static DataSet GetDataset(string procedure, params object[] values)
        {
            return GetDataTable(procedure, values);
        }

        /// <summary>
        /// Runs a procedure that returns no rows.
        /// </summary>
        public static void Add(string procedure, params object[] values)
        {
            GetDataTable(procedure, values);
        }

        /// <summary>
        /// Sets each included, writable property of target from the row's column of the same name.
        /// </summary>
        public static void PopulateObject(object target, DataRow row)
        {
            foreach (PropertyInfo property in target.GetType().GetProperties())
            {
                if (!property.CanWrite || !property.IsIncluded() || !row.Table.Columns.Contains(property.Name))
                    continue;
                object value = row[property.Name];
                if (value != DBNull.Value)
                    property.SetValue(target, Convert.ChangeType(value, property.PropertyType), null);
            }
        }
    }
}
