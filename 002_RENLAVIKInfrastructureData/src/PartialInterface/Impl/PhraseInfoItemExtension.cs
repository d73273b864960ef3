/*
 * Converts a PhraseInfo entity into a PhraseInfoDTO for the phrase service's reads, copying
 * content, id, order number and user id, and setting the DTO type to Public when IsPublicPhrase
 * holds and Personal otherwise.
 */
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.PartialInterface.Impl
{
    /// <summary>
    /// 扩展方法
    /// </summary>
    internal static class PhraseInfoItemExtension
    {
        public static PhraseInfoDTO Create(this PhraseInfo info)
        {
            return new PhraseInfoDTO()
                {
                    Content = info.Content,
                    Id=info.Id,
                    OrderNo=info.OrderNo,
                    PhraseInfoType = info.IsPublicPhrase() ? PhraseInfoType.Public : PhraseInfoType.Personal,
                    UserId = info.UserId
                };
        }
    }
}
