namespace RENLAVIK.InfrastructureData.Domain.Exception
{
	/// <summary> 数据库中没有找到对应实体 </summary>
	public class EntityNotFoundException<T>:System.Exception where T:class
	{
		/// <summary> 构造 </summary>
		/// <param name="id"> 实体id </param>
		/// <param name="message"> 异常信息 </param>
		public EntityNotFoundException(string id, string message=null)
            :base(message??$"没有找到对应id的{typeof(T).Name}")
		{
			
		}
	}
}
