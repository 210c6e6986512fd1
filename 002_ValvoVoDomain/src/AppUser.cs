/*
 * Loads or creates application users through named database commands, handling passwords only in
 * the form returned by PasswordProtector.Encrypt. Both static methods encrypt the password, pass
 * it with the other values as positional arguments, fill a new AppUser from the first row of the
 * first returned table and then set Type to Admin.
 */
using System;
using System.Data;
using System.Utility;
using System.Utility.Data;
using System.Utility.DBMS;
using System.Utility.Extensions.Attributes;
using System.DataProvider;

namespace ValvoVo.Domain
{
    public class AppUser
    {
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
        public string EmailId { get; set; }
        public string Description { get; set; }
        [Include(false)]
        public AppUserType Type { get; set; }

        public static AppUser GetUser(string userName, string password)
        {
            AppUser user = null;
            IDataProvider dataProvider = new IndexBasedDataProvider();
            try
            {
                Logger.LogMessage("before encrcrypt password");
                // The lookup matches on the encrypted value, the same form AddUser passes when
                // creating a user.
                password = PasswordProtector.Encrypt(password);

                DataSet usersDs = dataProvider.GetDataSet("ValidateAndLoadUserInfo", userName, password);
                Logger.LogMessage("after fetching data info");
                DataTable usersDt = usersDs.Tables[0];
                user = new AppUser();
                // If no row matched, Rows[0] throws and the catch below turns that into a null
                // result.
                DBHelper.PopulateObject(user, usersDt.Rows[0]);
                user.Type = AppUserType.Admin;
            }
            catch (Exception ex)
            {
                Logger.LogMessage(ex.Message);
                user = null;
            }
            return user;
        }

        public static AppUser AddUser(string userName, string firstName, string lastName, string emailid, string password)
        {
            AppUser user = null;
            password = PasswordProtector.Encrypt(password);
            // Unlike GetUser, nothing is caught here, so any exception, including an empty result
            // table, reaches the caller.
            DataSet dsUser = DBHelper.GetDataset("AddUser", userName, firstName, lastName, emailid, password);
            DataTable dtUser = dsUser.Tables[0];
            user = new AppUser();

            DBHelper.PopulateObject(user, dtUser.Rows[0]);
            user.Type = AppUserType.Admin;        

            return user;
        }
    }
}
