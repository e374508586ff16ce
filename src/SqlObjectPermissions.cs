namespace DataAccessEngine
{
    /// <summary>
    /// Permissions that can be granted on a SQL Server object
    /// </summary>
    public enum SqlObjectPermissions
    {
        /// <summary>
        /// Values are implicit from SELECT 0; reordering members changes their numbers.
        /// </summary>
        SELECT,
        INSERT,
        DELETE,
        UPDATE,
        EXECUTE,
        DROP,
        ALTER,
        DRI
    }
}
