using System.Collections.Generic;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData
{
    /// <summary>
    /// 常用语服务接口
    /// </summary>
    public interface IPhraseInfoService
    {
        /// <summary>
        /// 检索个人常用语信息
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="phraseInfoType"></param>
        /// <returns></returns>
        IList<PhraseInfoDTO> GetUserPhraseInfo(string userid, PhraseInfoType phraseInfoType = PhraseInfoType.Personal);

        /// <summary>
        /// 排序常用语信息
        /// </summary>
        /// <param name="phraseInfoids">常用语ID集合</param>
        /// <param name="orders">排序值集合</param>
        void ReOrder(IList<string> phraseInfoids, IList<int> orders);

        /// <summary>
        /// 下移
        /// </summary>
        /// <param name="phraseInfoId"></param>
        void MoveDown(string phraseInfoId);

        /// <summary>
        /// 上移
        /// </summary>
        /// <param name="phraseInfoId"></param>
        void MoveUp(string phraseInfoId);

        /// <summary>
        /// 申请提交新常用语
        /// </summary>
        /// <param name="content"></param>
        void AddPublicPhraseInfo(string content);

        /// <summary>
        /// 新增一条个⼈人常⽤用语
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="content"></param>
        void AddUserPhraseInfo(string userid, string content);

        /// <summary>
        /// 编辑一条常⽤用语
        /// </summary>
        /// <param name="phraseInfoId"></param>
        /// <param name="content"></param>
        void UpdatePhraseInfo(string phraseInfoId, string content);

        /// <summary>
        /// 删除一条常⽤用语
        /// </summary>
        /// <param name="phraseInfoId"></param>
        void DeletePhraseInfo(string phraseInfoId);
    }
}
