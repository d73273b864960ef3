namespace RENLAVIK.InfrastructureData.Domain.Exception
{
	/// <summary> 试图创建已经存在的实体对象。 </summary>
	/// <typeparam name="T">对象类型</typeparam>
	public class EntityExistsException<T>: System.Exception where T:class
	{
		/// <summary> 构造器</summary> 
		/// <param name="id"> 实体id </param>
		/// <param name="message"> 异常信息 </param>
		public EntityExistsException(string id, string message = null)
			:base(message??$"对应id的{typeof(T).Name}已存在")
		{
		}
	}
}
