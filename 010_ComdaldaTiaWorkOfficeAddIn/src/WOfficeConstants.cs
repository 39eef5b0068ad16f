namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>Context item names the save hands to the save command (the commands read "DestinationObject").</summary>
    internal static class WOfficeConstants
    {
        internal const string FIC_DESTINATION_OBJECT = "DestinationObject";
        internal const string FIC_FILENAME = "FileName";
    }
}
