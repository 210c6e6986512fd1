// Stand-in for AjaxControlToolkit (not served by the package registry here): the ScriptManager
// that pages using the toolkit's extenders declare.
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ToolkitScriptManager : ScriptManager
    {
    }
}
