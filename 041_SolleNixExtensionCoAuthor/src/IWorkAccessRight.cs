/*
 * Ordered access levels from 0 to 3. ReadOnly and Denied are aliases for Read and DenyAll.
 */
namespace SolleNix.Extension.CoAuthor
{
    public enum IWorkAccessRight
    {
        DenyAll = 0,
        Read = 1,
        ReadWrite = 2,
        FullControl = 3,
        ReadOnly = Read,
        Denied = DenyAll
    } ;
}
