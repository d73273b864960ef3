using RENLAVIK.InfrastructureData.Entity;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    /// <summary>
    /// 代码类型视图模型
    /// </summary>
    public class CodeTypeViewModel : IViewModel<CodeType, CodeTypeViewModel>
    {
        /// <summary>
        /// Id is excluded from the generic copy and converted to a string separately.
        /// </summary>
        CodeTypeViewModel IViewModel<CodeType, CodeTypeViewModel>.CreateInstance(CodeType data, params object[] para)
        {
            var viewModel = data.Copy<CodeType, CodeTypeViewModel>("Id");
            viewModel.Id = data.Id.ToString();
            return viewModel;
        }
        /// <summary>
        /// 编号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 类型名
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int OrderNo { get; set; }

        /// <summary>
        /// 种类
        /// </summary>
        public string Kind { get; set; }

        /// <summary>
        /// 标志
        /// </summary>
        public string Flag { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 应用代码
        /// </summary>
        public string AppCode { get; set; }
    }

    /// <summary>
    /// View model for a single code entry within a code type.
    /// </summary>
    public class CodeInfoViewModel : IViewModel<CodeInfo, CodeInfoViewModel>
    {
        /// <summary>
        /// The same pattern as the code type: copy all but Id, then set Id as text.
        /// </summary>
        CodeInfoViewModel IViewModel<CodeInfo, CodeInfoViewModel>.CreateInstance(CodeInfo data, params object[] para)
        {
            var viewModel = data.Copy<CodeInfo, CodeInfoViewModel>("Id");
            viewModel.Id = data.Id.ToString();
            return viewModel;
        }
        /// <summary>
        /// 编号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 所属字典名
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// 值名
        /// </summary>
        public string CodeName { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public string CodeValue { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int CodeOrder { get; set; }

        /// <summary>
        /// 上级值
        /// </summary>
        public string SuperCode { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        public string Grade { get; set; }

        /// <summary>
        /// 标记
        /// </summary>
        public string Flag { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
