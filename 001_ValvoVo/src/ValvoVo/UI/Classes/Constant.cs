/*
 * Holds the login page address as a constant shared across pages.
 */
using System.Utility;
using System.Web;
using ValvoVo.Domain;

namespace ValvoVo.UI.Classes
{
    //static variable accessed by site
    public class Constant
    {
        public const string LoginUrl = "loginpage.aspx";
    }  
}
