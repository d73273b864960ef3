/*
 * Describes one application taking part in single sign-on. XmlAttribute makes XmlSerializer write
 * each property as an attribute of the item's element, which is the form the config-file provider
 * reads.
 */
using System.Xml.Serialization;

namespace RENLAVIK.Web.SSO
{
    /// <summary>
    /// app信息
    /// </summary>
    public sealed class AppInfo
    {
        /// <summary>
        /// system_code(get)
        /// </summary>
        [XmlAttribute]
        public string AppId
        {
            get;
            set;
        }

        /// <summary>
        /// 目录地址(get)
        /// </summary>
        [XmlAttribute]
        public string RootUrl
        {
            get;
            set;
        }

        /// <summary>
        /// When this is null or empty, RedirectHandler falls back to its default login page under
        /// RootUrl.
        /// </summary>
        [XmlAttribute]
        public string LoginUrl
        {
            get;
            set;
        }

        [XmlAttribute]
        public string LogoutUrl
        {
            get;
            set;
        }

        [XmlAttribute]
        public string AppCode
        {
            get;
            set;
        }
    }
}
