namespace Com.daldaTia.iwAddinExtension
{
   /// <summary>
   /// Each category of links is displayed prominently in a separate task pane.
   /// </summary>
   public enum EnumLinksToFilesLinkCategory
   {
      /// <summary>
      /// Unknown is the default (0) value and covers links whose category cannot be found.
      /// </summary>
      Unknown, // e.g. links from a closed linksite
      Work,
      Classic,
      Native
   };
}
