namespace DataAccessEngine
{
    /// <summary>
    /// Permissions that can be granted on a MySQL object
    /// </summary>
    public enum MySqlObjectPermissions
    {
        SELECT,
        INSERT,
        DELETE,
        UPDATE,
        EXECUTE,
        /// <summary>
        /// ALTER is 5 and DROP 7 here; SQL Server numbers them differently.
        /// </summary>
        ALTER,
        INDEX,
        DROP
    }
}
