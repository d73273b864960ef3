using System.Diagnostics;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.DTO
{
	/// <summary> 树节点关系 DTO</summary>
	[DebuggerDisplay("{A} and {B}`s Relationship is {Relation}.Level is : {Level}")]
	public class TreeNodeRelationDTO<T>
	{
		/// <summary> 关系主节点</summary>
		public T A { get; set; }

		/// <summary> 关系从节点</summary>
		public T B { get; set; }

		/// <summary> 关系性质 </summary>
		public TreeNodeRelationEnum Relation { get; set; }
        
		/// <summary>  两者距离 </summary>
		public int Level { get; set; }

		/// <summary> format </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Unlike DebuggerDisplay, this text ends with a colon and depends on A and B having
			// their own ToString.
			return $"{A} is {B}`s Relationship is {Relation}.level is {Level}:";
		}
	}
}
