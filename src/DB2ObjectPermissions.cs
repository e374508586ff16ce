/*
 * Names ten object permissions, valued zero to nine in order.
 */
namespace DataAccessEngine
{
    public enum DB2ObjectPermissions : int
    {
        /// <summary>
        /// Zero, so an uninitialized value of this type reads as CONTROL.
        /// </summary>
        CONTROL,
        SELECT,
        INSERT,
        DELETE,
        UPDATE,
        EXECUTE,
        ALTER,
        INDEX,
        DROP,
        REFERENCES
    }
}
