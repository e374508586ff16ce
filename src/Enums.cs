namespace DataAccessEngine
{
    /// <summary>
    /// Lista de Bases de Datos compatibles con el motor DataAccessEngine
    /// </summary>
    public enum DatabaseType
    {
        Sql,
        MySql,
        Oracle,
        SQLite,
        OleDb,
        Odbc
    }

    /// <summary>
    /// Members take implicit values from zero in declaration order, so inserting or reordering
    /// renumbers later members.
    /// </summary>
    public enum ObjectPermissions
    {
        SELECT,
        INSERT,
        DELETE,
        UPDATE,
        EXECUTE,
        DROP,
        ALTER,
        INDEX,
        REPLACE,
        DRI,
    }
}
