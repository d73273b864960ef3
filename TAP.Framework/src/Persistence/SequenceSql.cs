namespace TAP.Persistence
{
    /// <summary>
    /// The sequence table that stands in for database sequences: one row per sequence name.
    /// </summary>
    internal static class SequenceSql
    {
        public const string Advance = "UPDATE SEQUENCES SET CURRENTVALUE = CURRENTVALUE + 1 WHERE SEQUENCENAME = :name";

        public const string Current = "SELECT CURRENTVALUE FROM SEQUENCES WHERE SEQUENCENAME = :name";
    }
}
