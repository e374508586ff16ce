namespace DataAccessEngine
{
    /// <summary>
    /// Permissions that can be granted on an Oracle object
    /// </summary>
    public enum OracleObjectPermissions
    {
        /// <summary>
        /// Names and numbers match the other two enums only through EXECUTE 4.
        /// </summary>
        SELECT,
        INSERT,
        DELETE,
        UPDATE,
        EXECUTE
    }
}
