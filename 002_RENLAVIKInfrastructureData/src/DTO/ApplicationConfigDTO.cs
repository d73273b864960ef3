/*
 * Carries one application's configuration record between layers as a flat set of properties with
 * no logic of its own. Every property is a DataMember, so the DataContractSerializer writes all of
 * them. IsReference = true makes it write a repeated instance once and refer back to it, rather
 * than copying it again. Nothing here checks or converts values, so any rules on codes, levels or
 * URLs belong to the code that fills or reads the object.
 */
using RENLAVIK.InfrastructureData.Enums;
using System.Runtime.Serialization;

namespace RENLAVIK.InfrastructureData.DTO {
    /// <summary>
    /// 应用配置数据传输对象
    /// </summary>
    [DataContract(IsReference = true)]
    public class ApplicationConfigDTO {
        /// <summary>
        /// 获取或设置应用代码
        /// </summary>
        [DataMember]
        public string AppCode {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置应用分类(系统、业务类、服务类等)
        /// </summary>
        [DataMember]
        public string AppKind {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置应用层级
        /// </summary>
        [DataMember]
        public int AppLevel {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置应用名称
        /// </summary>
        [DataMember]
        public string AppName {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置属性信息(JSON格式)
        /// </summary>
        [DataMember]
        public string Attributes {
            // Kept as raw text: nothing in this class parses or validates the JSON, so readers
            // must cope with malformed or empty content themselves.
            get;
            set;
        }
        /// <summary>
        /// 获取或设置关联架构代码
        /// </summary>
        [DataMember]
        public string BaseCode {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置业务分类
        /// </summary>
        [DataMember]
        public string BusinessKind {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置编号(自增)
        /// </summary>
        [DataMember]
        public int Id {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置数据库名称
        /// </summary>
        [DataMember]
        public string DbName {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置集成方式
        /// </summary>
        [DataMember]
        public string IntegrateMode {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置排序号
        /// </summary>
        [DataMember]
        public int? OrderNo {
            // Nullable, unlike AppLevel and Id, so a record may carry no order number at all, and
            // sorting code has to decide where null goes.
            get;
            set;
        }
        /// <summary>
        /// 获取或设置所属组织
        /// </summary>
        [DataMember]
        public string OrgId {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置备注
        /// </summary>
        [DataMember]
        public string Remark {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置应用是否启用
        /// </summary>
        [DataMember]
        public bool Enabled {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置应用的Web网址
        /// </summary>
        [DataMember]
        public string WebRoot {
            get;
            set;
        }
        /// <summary>
        /// The only member without a summary; it is still a DataMember and is serialized with the
        /// rest.
        /// </summary>
        [DataMember]
        public ApplicationConfigState State { get; set; }
    }
}
