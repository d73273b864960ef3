/*
 * Converts an entity into its view model by creating a blank TOut and calling its CreateInstance
 * with the entity and any extra arguments; a null entity returns null without creating anything.
 */
using TAP.Infrastructure.Domain;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    /// <summary>
    /// 视图模型转换扩展
    /// </summary>
    internal static class ViewModelExtension
    {
        public static TOut ConvertViewModel<TFrom, TOut>(this TFrom entity, params object[] para)
            where TFrom : class, IEntity
            where TOut : class, IViewModel<TFrom, TOut>, new()
        {
            if (entity == null)
            {
                return default(TOut);
            }
            var factory = new TOut();
            return factory.CreateInstance(entity, para);
        }
    }
}
