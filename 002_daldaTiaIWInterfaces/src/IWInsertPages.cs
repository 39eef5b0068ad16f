/*
 * Declares page-insertion settings: a file name, an int location, flags for first, last or nth
 * page, a page number and a page count.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWInsertPages
    {
        #region Properties

        string FileName { get; set; }
        int Location { get; set; }
        bool FirstPage { get; set; }
        bool LastPage { get; set; }
        bool PageNth { get; set; }
        int PageNo { get; set; }
        int Pages { get; set; }

        #endregion Properties
    }
}
