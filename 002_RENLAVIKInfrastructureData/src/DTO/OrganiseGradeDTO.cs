using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using Newtonsoft.Json;

namespace RENLAVIK.InfrastructureData.DTO{
	/// <summary>
	/// 组织机构层级数据传输类。
	/// </summary>
	public class OrganiseGradeDTO {		
        /// <summary>
        /// 组织机构层级选项的显示文本。
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 组织机构的层级。
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 组织机构层级选项的层级。
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 组织机构层级选项的显示排序号。
        /// </summary>
        public int OrderNo { get; set; }
    }
}
