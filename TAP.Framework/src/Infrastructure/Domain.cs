namespace TAP.Infrastructure.Domain
{
    /// <summary>
    /// Marks a persistent entity.
    /// </summary>
    public interface IEntity
    {
    }

    /// <summary>
    /// A persistent entity with a key of type T.
    /// </summary>
    public interface IEntity<T> : IEntity
    {
        T Id { get; set; }
    }
}
