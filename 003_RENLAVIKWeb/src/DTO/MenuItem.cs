/*
 * Carries one menu entry's id, link, owner, name, target, right string, order, tree level, path,
 * image and visibility for serialization; OwnerId is nullable, and Visiable is kept as text.
 */
using System.Runtime.Serialization;

namespace RENLAVIK.Web.DTO
{
    [DataContract(IsReference = true)]
    public class MenuItem
    {
        [DataMember]
        public long MenuId { get; set; }

        /// <summary>
        /// 菜单地址
        /// </summary>
        [DataMember]
        public string MenuHref { get; set; }

        [DataMember]
        public long? OwnerId { get; set; }

        [DataMember]
        public string MenuName { get; set; }

        [DataMember]
        public string Target { get; set; }

        /// <summary>
        /// 菜单权限
        /// </summary>
        [DataMember]
        public string Right { get; set; }

        /// <summary>
        /// 菜单排序
        /// </summary>
        [DataMember]
        public int OrderBy { get; set; }

        [DataMember]
        public string Path { get; set; }

        /// <summary>
        /// 菜单树级别
        /// </summary>
        [DataMember]
        public int Level { get; set; }

        /// <summary>
        /// 菜单图片地址
        /// </summary>
        [DataMember]
        public string ImgUrl { get; set; }

        /// <summary>
        /// The spelling is part of the contract: DataMember takes the property name, so renaming
        /// this property changes the serialized name.
        /// </summary>
        [DataMember]
        public string Visiable { get; set; }
    }
}
