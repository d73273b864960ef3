/*
 * Defines the messages the message center carries. Each subclass of MsgBase overrides the abstract
 * MsgType getter with a fixed value. A receiver can therefore branch on MsgType and cast to the
 * matching subclass to read its id properties. Subclasses without properties carry nothing but
 * their type.
 */
namespace RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public abstract class MsgBase
    {
        /// <summary>
        /// 获取消息类型
        /// </summary>
        public abstract MsgType MsgType{ get; }
    }

    /// <summary>
    /// 菜单更新消息
    /// </summary>
    public class MenuUpdateMsg : MsgBase
    {
        public override MsgType MsgType { get { return MsgType.MenuUpdate; } }
        /// <summary>
        /// Plain settable property with no validation; it stays null unless the sender sets it.
        /// </summary>
        public string MenuId { get; set; }
    }

    /// <summary>
    /// 机构信息更新消息
    /// </summary>
    public class OgranizationInfoUpdateMsg : MsgBase
    {
        public override MsgType MsgType { get { return MsgType.OgranizationInfoUpdate; } }
        /// <summary>
        /// Each id is a separate optional property that defaults to null, so a receiver cannot
        /// assume any of them is filled.
        /// </summary>
        public string OrganiseId { get; set; }
        public string DepartmentId { get; set; }
        public string UserId { get; set; }
        public string PersonId { get; set; }
        public string LoginId { get; set; }
    }

    /// <summary>
    /// 代码类信息更新消息
    /// </summary>
    public class CodeInfoUpdateMsg : MsgBase
    {
        public override MsgType MsgType { get { return MsgType.CodeInfoUpdate; } }
        public string CodeTypeId { get; set; }
        public string CodeId { get; set; }
        public string CodeTypeName { get; set; }
    }

    /// <summary>
    /// 应用程序配置更新消息
    /// </summary>
    public class ApplicationConfigUpdateMsg : MsgBase
    {
        /// <summary>
        /// No payload: the MsgType value is the whole message.
        /// </summary>
        public override MsgType MsgType { get { return MsgType.ApplicationConfigUpdate; } }
    }

    /// <summary>
    /// 行政区划信息更新消息
    /// </summary>
    public class DistrictInfoUpdateMsg : MsgBase
    {
        public override MsgType MsgType { get { return MsgType.DistrictInfoUpdate; } }
        /// <summary>
        /// Id and Code are set independently, and nothing here checks that they name the same
        /// district.
        /// </summary>
        public string Id { get; set; }
        public string Code { get; set; }
    }

    /// <summary>
    /// 资源权限更新信息
    /// </summary>
    public class ResourcePurviewUpdateMsg : MsgBase
    {
        public override MsgType MsgType { get { return MsgType.ResourcePurviewUpdate; } }
    }

    /// <summary>
    /// 账户信息更新消息
    /// </summary>
    public class AllAccountInfoUpdateMsg : MsgBase
    {
        public override MsgType MsgType { get { return MsgType.AllAccountInfoUpdate; } }
    }
}
