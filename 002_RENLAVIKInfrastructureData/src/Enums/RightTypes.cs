namespace RENLAVIK.InfrastructureData.Enums
{
    /// <summary>
    /// Role type ids (the ids of the codes of type "角色类别") that the role lists treat apart.
    /// </summary>
    public enum DefaultRoleType
    {
        Administrator = 1,
        OrganiseAdministrator = 2
    }

    /// <summary>
    /// Values of RESOURCEPURVIEW rows that link users to roles: a USER row whose ResId is ROLE
    /// followed by the role id, with the purview INHERIT.
    /// </summary>
    public static class ResourcePurviewType
    {
        public const string ROLE = "ROLE:";

        public const string USER = Constants.ResourcePurviewHostType.User;

        public const string INHERIT = Constants.UserRoleInheritPurview;
    }
}
