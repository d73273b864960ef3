using System.Collections.Generic;

namespace RENLAVIK.Web.Controls
{
    /// <summary>
    /// Contract for web controls with name-indexed properties, a design-mode flag, and explicit
    /// initialization tracked by IsInit.
    /// </summary>
    public interface IWebControl
    {
        object this[string propertyName] { set; get; }
        IList<string> IndexPropertyList { get; }
        /// <summary>
        /// 标准是否为设计阶段
        /// </summary>
        bool IsDesignMode { get; set; }
        bool IsInit { get; }
        void InitControl();
    }
}
