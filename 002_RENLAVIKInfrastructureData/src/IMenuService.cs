using RENLAVIK.InfrastructureData.DTO;
using System.Collections.Generic;

namespace RENLAVIK.InfrastructureData
{
    /// <summary>
    /// 菜单接口
    /// </summary>
    public interface IMenuService
    {
        /// <summary>
        /// 获取菜单
        /// </summary>
        /// <param name="menuid"></param>
        /// <returns></returns>
        MenuDTO GetMenu(string menuid);

        /// <summary>
        /// 获取子菜单
        /// </summary>
        /// <param name="menuid"></param>
        /// <returns></returns>
        IList<MenuDTO> GetChildrenMenus(string menuid);

        /// <summary>
        /// 获取所有菜单
        /// </summary>
        /// <returns></returns>
        IList<MenuDTO> GetAllMenus();

        /// <summary>
        /// 获取单点登陆菜单
        /// </summary>
        /// <returns></returns>
        IList<SSOMenuDTO> GetSSOMenus();
    }
}
