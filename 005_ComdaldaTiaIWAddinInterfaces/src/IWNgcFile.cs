namespace daldaTia.IWInterfaces
{

    /// <summary>
    /// A file open for co-authoring from its cloud copy: the server document it stands for and the
    /// link that opens the cloud copy in the desktop Office app.
    /// </summary>
    public interface IWNgcFile
    {
        IWDocument GetWDocument();

        string GetCoauthorDesktopLink();
    }
}
