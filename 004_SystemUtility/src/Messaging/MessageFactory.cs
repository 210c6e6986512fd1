using System.Configuration;
using System.IO;
using System.Xml;

namespace System.Utility.Messaging
{
    /// <summary>
    /// Reads the user messages from the XML file named by appSettings "MessageFile"
    /// (&lt;Message Code="..."&gt;text&lt;/Message&gt; elements).
    /// </summary>
    public static class MessageFactory
    {
        public static string GetMessageByCode(string code)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["MessageFile"]));
            XmlNode node = doc.SelectSingleNode("//Message[@Code='" + code + "']");
            return node == null ? code : node.InnerText;
        }
    }
}
