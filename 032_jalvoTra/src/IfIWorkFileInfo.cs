/*
 * Interface over System.IO.FileInfo with metadata, deletion and read-only control. OpenRead
 * returns an IfIWorkFileStream rather than a raw FileStream.
 */
using System.IO;

namespace jalvoTra
{
    public interface IfIWorkFileInfo
    {
        FileInfo Object
        {
            get;
        }


        void Refresh();
        
        bool  Exists { get; }

        long  Length { get; }

        string DirectoryName { get; }

        string FullName { get; }

        IfIWorkFileStream OpenRead();

        bool IsReadOnly { get; set; }

        void Delete();
    }
}
