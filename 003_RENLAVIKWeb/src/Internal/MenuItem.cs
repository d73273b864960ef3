/*
 * Server-side data contract for one menu entry, as returned by the SSO menu cache service, with a
 * conversion to the application's DTO menu item. IsReference makes the data contract serializer
 * keep object identity, writing a repeated instance once and referring to it by id.
 */
namespace RENLAVIK.Web.Internal
{
    using System;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// 菜单项（服务端契约）
    /// </summary>
    [DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/TAP.Interface.DTO.Security", IsReference=true)]
    public class MenuItem
    {
        [DataMemberAttribute()]
        public long MenuId { get; set; }
        
        [DataMemberAttribute()]
        public string MenuHref { get; set; }
        
        /// <summary>
        /// Nullable; ToMenuDTO copies the value as it is, null included.
        /// </summary>
        [DataMemberAttribute()]
        public Nullable<long> OwnerId { get; set; }
        
        [DataMemberAttribute()]
        public string MenuName { get; set; }
        
        [DataMemberAttribute()]
        public string Target { get; set; }
        
        [DataMemberAttribute()]
        public string Right { get; set; }
        
        [DataMemberAttribute()]
        public int OrderBy { get; set; }
        
        [DataMemberAttribute()]
        public string Path { get; set; }
        
        [DataMemberAttribute()]
        public int Level { get; set; }
        
        [DataMemberAttribute()]
        public string ImgUrl { get; set; }
        
        [DataMemberAttribute()]
        public string Visiable { get; set; }

        /// <summary>
        /// Copies all eleven data members one to one into a new DTO item, with no conversion or
        /// defaulting; a new DTO is built on each call, so later changes to it don't reach this
        /// item.
        /// </summary>
        public DTO.MenuItem ToMenuDTO()
        {
            var item = new DTO.MenuItem();
            item.MenuId = MenuId;
            item.ImgUrl = ImgUrl;
            item.Level = Level;
            item.MenuHref = MenuHref;
            item.MenuName = MenuName;
            item.OrderBy = OrderBy;
            item.OwnerId = OwnerId;
            item.Path = Path;
            item.Right = Right;
            item.Target = Target;
            item.Visiable = Visiable;

            return item;
        }
    }
}
