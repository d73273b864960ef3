/*
 * Reads and maintains application configuration records (ApplicationConfig): lookup by id, an
 * ordered list, add, modify, delete, state change, reset through a stored procedure, and
 * reordering. Each method opens its own database context, does its work and saves once before the
 * context is disposed. Every method that changes data then sends an ApplicationConfigUpdateMsg
 * through the shared message center. AppCode is kept unique: add and modify both check it against
 * the stored records before saving.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using TAP.Assertion;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Entity;
using TAP.Utility;
using TAP.Utility.Plus4MEF;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using TAP.Infrastructure.Dependency;
using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;
using System.Dynamic;
using TAP.Persistence;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl
{
    class NativeApplicationConfigService : IManageApplicationConfigService, ISoltetroComponent
    {
        /// <summary>
        /// The message center is resolved from the dependency container once, when the instance is
        /// created. All six mutating methods send their update message through this one field.
        /// </summary>
        private readonly IMsgCenter _msgCenter = DependencyContainerFactory.Resolve<IMsgCenter>();

        #region 查询应用程序配置
        /// <summary>
        /// 根据id获得应用程序配置
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        ApplicationConfigViewModel IManageApplicationConfigService.GetApplicationConfig(string id)
        {
            // The string id is turned into the int key with To<int> before any query runs.
            var idd = id.To<int>();
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                // The view model is built inside the using block, so the entity is converted while
                // the context is still open.
                return ctx.Get<ApplicationConfig>(x => x.Id == idd).ConvertViewModel<ApplicationConfig, ApplicationConfigViewModel>();
            }

        }

        /// <summary>
        /// 获得应用程序配置列表
        /// </summary>
        /// <returns></returns>
        IList<ApplicationConfigViewModel> IManageApplicationConfigService.GetAllApplicationConfigs()
        {
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                // The first ToList loads the rows sorted by OrderNo. The final ToList forces the
                // lazy Select to run before the context is disposed; returning the bare Select
                // would defer conversion until after disposal.
                return ctx.List<ApplicationConfig>().OrderBy(x => x.OrderNo).ToList()
                    .Select(x => x.ConvertViewModel<ApplicationConfig, ApplicationConfigViewModel>()).ToList();
            }
        }

        #endregion

        #region 管理子系统

        /// <summary>
        /// 添加应用程序配置
        /// </summary>
        /// <param name="data"></param>
        void IManageApplicationConfigService.AddApplicationConfig(NameValueCollection data)
        {
            // The posted Id is dropped so it plays no part in the conversion or the fill below.
            // The record's id is assigned from the sequence instead.
            data.Remove("Id");
            var config = data.Convert<ApplicationConfig>();
            // AppName, AppCode and DbName are required. The single-string ArgumentNullException
            // constructor treats its text as the parameter name, not as the message.
            if (String.IsNullOrEmpty(config.AppName))
            {
                throw new ArgumentNullException("config.AppName is null");
            }
            if (String.IsNullOrEmpty(config.AppCode))
            {
                throw new ArgumentNullException("config.AppCode is null");
            }
            if (String.IsNullOrEmpty(config.DbName))
            {
                throw new ArgumentNullException("config.DbName is null");
            }
            // These defaults are set after FillValue, so they override any posted OrderNo, state
            // or AppLevel. A new config always starts at order 0, Enable state and level 1.
            config.FillValue(data);
            config.OrderNo = 0;
            config.StateStr = ModelStateEnum.Enable.ToFormatString("A");
            config.AppLevel = 1;
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                // The sequence value is drawn before the duplicate check. It is consumed even when
                // that check rejects the AppCode.
                config.Id = Int32.Parse(ctx.GetSeqNextVal("S_APPLICATIONCONFIG"));
                // The assertion requires that no stored record already uses this AppCode; the code
                // is formatted into the message.
                ctx.List<ApplicationConfig>().FirstOrDefault(t => t.AppCode == config.AppCode).ShouldBe(x => x==null, "子系统代码{0}已存在", config.AppCode);
                ctx.List<ApplicationConfig>().Add(config);
                ctx.SaveChanges();
                // The update message goes out only after SaveChanges has returned.
                _msgCenter.SendMsg(this, new ApplicationConfigUpdateMsg());
            }
        }
        /// <summary>
        /// 修改应用程序配置
        /// </summary>
        /// <param name="data"></param>
        void IManageApplicationConfigService.ModifyApplicationConfig(NameValueCollection data)
        {
            // The record to change is found by the Id field in the posted data.
            var idd = data["Id"].To<int>();
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                var appcfg = ctx.Get<ApplicationConfig>(x => x.Id == idd);
                if (appcfg == null)
                {
                    throw new ArgumentNullException("没有找到对应Id的appconfig");
                }

                // Only the posted fields are applied to the loaded record; a missing id raises
                // ArgumentNullException, not EntityNotFoundException. The code stays unique, as on add.
                appcfg.FillValue(data);
                // Excluding the record's own id lets a config keep its unchanged code. For
                // example, resaving id 5 with code "X" does not match itself.
                ctx.List<ApplicationConfig>().FirstOrDefault(t => t.AppCode == appcfg.AppCode && t.Id != idd).ShouldBe(x => x == null, "子系统代码{0}已存在", appcfg.AppCode);
                ctx.SaveChanges();
                _msgCenter.SendMsg(this, new ApplicationConfigUpdateMsg());
            }
        }
        /// <summary>
        /// 删除一个配置
        /// </summary>
        /// <param name="id"></param>
        void IManageApplicationConfigService.DeleteApplicationConfig(string id)
        {
            var idd = id.To<int>();
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                var re = ctx.Get<ApplicationConfig>(x => x.Id == idd);
                if (re == null)
                {
                    throw new EntityNotFoundException<ApplicationConfig>(id);
                }
                // Data source rows that share the config's AppCode are removed along with it. The
                // single SaveChanges below commits both removals together.
                var appdatas = ctx.List<AppResourceDataSource>(x => x.AppCode == re.AppCode);
                foreach (var appdata in appdatas)
                {
                    ctx.List<AppResourceDataSource>().Remove(appdata);
                }

                ctx.List<ApplicationConfig>().Remove(re);
                ctx.SaveChanges();
                _msgCenter.SendMsg(this, new ApplicationConfigUpdateMsg());
            }
        }

        /// <summary>
        /// 改变某个应用程序的状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        void IManageApplicationConfigService.ChangeApplicationConfigStatus(string id, ModelStateEnum status)
        {
            var idd = id.To<int>();
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                var re = ctx.Get<ApplicationConfig>(x => x.Id == idd);
                if (re == null)
                {
                    throw new EntityNotFoundException<ApplicationConfig>(id);
                }

                // The state is stored as a string formatted with "A", the same format Add uses for
                // the Enable default.
                re.StateStr = status.ToFormatString("A");
                ctx.SaveChanges();
                _msgCenter.SendMsg(this, new ApplicationConfigUpdateMsg());
            }
        }

        /// <summary>
        /// 重置子系统配置
        /// </summary>
        /// <param name="id"></param>
        void IManageApplicationConfigService.ResetApplicationConfig(string id)
        {
            var idd = id.To<int>();
            // The AppCode is copied out so the entity context can close before the stored
            // procedure runs on a separate helper.
            String appcode;
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                var re = ctx.Get<ApplicationConfig>(x => x.Id == idd);
                if (re == null)
                {
                    throw new EntityNotFoundException<ApplicationConfig>(id, "不存在对应id的子系统配置");
                }

                appcode = re.AppCode;
            }

            using (var db = DbFactory.Instance.GetDbHelp(""))
            {
                // The procedure receives only the AppCode, as sAppCode; the update message follows
                // it.
                db.ExecuteNonQuery("InitalChildSysTemParms", cmd => new[] { cmd.CreateParameter("sAppCode", appcode) }, System.Data.CommandType.StoredProcedure);
                _msgCenter.SendMsg(this, new ApplicationConfigUpdateMsg());
            }
        }
        #endregion

        #region 重新排序

        /// <summary>
        /// 重新排序
        /// </summary>
        /// <param name="ids"></param>
        void IManageApplicationConfigService.OrderApplicationConfig(string[] ids)
        {
            // Reordering by the posted id sequence is handed to StaticSaveItemOrder. The message
            // is sent afterwards.
            StaticSaveItemOrder.OrderItem<ApplicationConfig, int>(ids, 1);
            _msgCenter.SendMsg(this, new ApplicationConfigUpdateMsg());
        }

        #endregion
    }
}
