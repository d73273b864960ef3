/*
 * Base user control that exposes chosen properties by name and applies permission settings as HTML
 * attributes. The indexer finds a property through IndexPropertyList, caches the reflected
 * PropertyInfo in a static map keyed by concrete type and name, and falls back to the Attributes
 * collection. SetPermission dispatches four keys to overridable handlers registered in the
 * constructor. When the request's Action is DESIGN, load-time initialization is skipped and a
 * placeholder input is rendered instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Talmenix.Lib.JsLib;

namespace RENLAVIK.Web.Controls
{
    public abstract class WebControlBase : UserControl, IWebControl, IWebControlPermissions
    {
        protected const string READONLY_KEY = "ReadOnly";
        protected const string READONLY_ATTR = "ContentEditable";
        protected const string REQUIRED_KEY = "Required";
        protected const string VISIBLED_KEY = "Visibled";
        /// <summary>
        /// A prefix for each type, so subclasses sharing the static cache never collide; for
        /// example, "Ns.MyInput::Text".
        /// </summary>
        private readonly string PROPERTY_CACHE_KEY_PREV;
        public abstract IList<string> IndexPropertyList { get; }

        /// <summary>
        /// The permissionMethod initializer runs before this body, so the adds find the dictionary
        /// ready; both read-only keys share one handler.
        /// </summary>
        public WebControlBase()
        {
            PROPERTY_CACHE_KEY_PREV = GetType().FullName + "::";
            permissionMethod.Add(READONLY_KEY, ReadOnly);
            permissionMethod.Add(READONLY_ATTR, ReadOnly);//设置与EasyUI表单保持一致
            permissionMethod.Add(REQUIRED_KEY, Required);
            permissionMethod.Add(VISIBLED_KEY, Visibled);
        }

        /// <summary>
        /// Keys are case-sensitive; the capacity of 5 covers the four handlers added.
        /// </summary>
        private readonly IDictionary<string, Action<string>> permissionMethod = new Dictionary<string, Action<string>>(5);
        /// <summary>
        /// A static dictionary shared by all requests, safe for concurrent first access.
        /// </summary>
        private static IDictionary<string, PropertyInfo> accessPropertyList = new System.Collections.Concurrent.ConcurrentDictionary<string, PropertyInfo>();

        /// <summary>
        /// True as long as the static map is assigned, which its initializer does.
        /// </summary>
        private bool PropertyCacheEnable
        {
            get { return accessPropertyList != null; }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Design mode skips both InitControl and base.OnLoad, so the Load event is not raised.
            if (IsDesignMode) return;
            // InitControl runs here only if nothing has already called it on this instance.
            if (!IsInit) InitControl();
            base.OnLoad(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (IsDesignMode)
            {
                const string format = "<input type='text' id='{0}' IndexPropertyList='{1}' value='{2}'></input>";
                // For example, ID "txtName" with the list {"Text","Value"} writes
                // IndexPropertyList='Text,Value' and value='txtName'.
                writer.Write(string.Format(format, ClientID, string.Join(",", IndexPropertyList.ToArray()), ID));
            }
            else
                base.Render(writer);
        }
        
        private PropertyInfo GetPropertyByName(string propertyName)
        {
            var key = PROPERTY_CACHE_KEY_PREV + propertyName;
            // A cache hit skips the IndexPropertyList check, so a name that has been cached stays
            // valid for that type.
            if (PropertyCacheEnable && accessPropertyList.ContainsKey(key)) return accessPropertyList[key];
            var dataName = IndexPropertyList.FirstOrDefault(p => p == propertyName);
            // Names outside the list return null and are not cached, so the indexer uses
            // Attributes instead.
            if (string.IsNullOrEmpty(dataName)) return null;
            var info = GetType().GetProperty(dataName);
            // A name that is listed but has no public property is an error, raised as an
            // ArgumentNullException.
            if (info == null) throw new ArgumentNullException(string.Format("未找到指定的属性器{0}", dataName));
            if (PropertyCacheEnable) accessPropertyList[key] = info;
            return info;
        }

        public void SetAttribute(string name, string value)
        {
        }


        private bool isInit = false;

        public bool IsInit
        {
            get { return isInit; }
            protected set { isInit = value; }
        }

        /// <summary>
        /// Overrides keep the run-once guard only if they call this method or set IsInit.
        /// </summary>
        public virtual void InitControl()
        {

            isInit = true;
        }

        private bool? designMode = null;
        public virtual bool IsDesignMode
        {
            get
            {
                // A value set through the setter overrides the request check for this instance.
                if (designMode.HasValue) return designMode.Value;
                var actionValue = Request["Action"];
                // ToUpper makes the match case-insensitive, so "design" matches; without a set
                // value, the request is read on every call.
                return !string.IsNullOrEmpty(actionValue) && actionValue.ToUpper() == "DESIGN";
            }
            set { designMode = value; }
        }

        public object this[string propertyName]
        {
            get
            {
                var p = GetPropertyByName(propertyName);
                // Unlisted or write-only properties fall back to the attribute of the same name.
                if (p != null && p.CanRead) return p.GetValue(this, null);
                return Attributes[propertyName];
            }
            set
            {
                // A DBNull from a data source becomes null before it reaches the property.
                if (Convert.IsDBNull(value))
                    value = null;
                var p = GetPropertyByName(propertyName);
                if (p != null && p.CanWrite) p.SetValue(this, value, null);
                // The attribute is written even when the property was set, so both stay in step;
                // null becomes an empty string.
                Attributes[propertyName] = Convert.ToString(value);
            }
        }

        public virtual void SetPermission(string key, string value, string attribute = "")
        {
            // Keys that are not registered are ignored.
            if (permissionMethod.ContainsKey(key)) permissionMethod[key].Invoke(value);
        }

        protected virtual void ReadOnly(string v)
        {
            //新的子元素中，不存在isReadOnly的属性
            Attributes[READONLY_ATTR] = v;
        }

        protected virtual void SetRequiredStyle(WebControl c)
        {
            c.Style["border"] = "2px solid red";
        }

        protected virtual void SetRequiredStyle(HtmlControl c)
        {
            c.Style["border"] = "2px solid red";
        }

        protected virtual void Required(string v)
        {
            // bool.Parse throws on anything but "true" or "false" in any case; "false" leaves an
            // earlier Required attribute in place.
            if (bool.Parse(v))
            {
                Attributes[REQUIRED_KEY] = v;
            }
        }
        protected virtual void Visibled(string v)
        {
            Attributes[VISIBLED_KEY] = v;
        }
    }
}
