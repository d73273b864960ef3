/*
 * Classifies a PhraseInfo by its Type code: 1 is public, 0 is personal, and any other value makes
 * both checks return false.
 */
using RENLAVIK.InfrastructureData.Extension;

namespace RENLAVIK.InfrastructureData.Entity.Extensions
{
    static internal class PhraseInfoEntityExtension
    {
        /// <summary>
        /// 判断是否是公用短语
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool IsPublicPhrase(this PhraseInfo data)
        {
            return data.Type == 1;
        }

        /// <summary>
        /// 判断是否是个人短语
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool IsPersonPhrase(this PhraseInfo data)
        {
            return data.Type == 0;
        }
    }
}
