/*
 * Declares management of application configuration records: reading one or all, adding and
 * modifying from name/value data, changing status, deleting, resetting and ordering.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using RENLAVIK.InfrastructureData.Enums;
using TAP.Utility.Plus4MEF;
namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    public interface IManageApplicationConfigService : ISoltetroComponent
    {
        ApplicationConfigViewModel GetApplicationConfig(string id);

        IList<ApplicationConfigViewModel> GetAllApplicationConfigs();

        void AddApplicationConfig(NameValueCollection data);

        void ModifyApplicationConfig(NameValueCollection data);

        /// <summary>
        /// Status is a ModelStateEnum: Del -1, Disable 0, Enable 1 or Unknow -2.
        /// </summary>
        void ChangeApplicationConfigStatus(string id, ModelStateEnum status);
        /// <summary>
        /// 删除应用系统配置信息（逻辑删除)
        /// </summary>
        /// <param name="id"></param>
        void DeleteApplicationConfig(string id);

        void ResetApplicationConfig(string id);

        /// <summary>
        /// The sequence of the ids in the array is the only ordering passed.
        /// </summary>
        void OrderApplicationConfig(string[] ids);
    }
}
