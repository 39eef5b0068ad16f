namespace Microsoft.Office.Interop.Word
{
  using System.Runtime.InteropServices;
  using System.Runtime.CompilerServices;
  using System.Reflection;
  using System;
  
  
  /// <summary>
  /// Embedded COM interop type with only the members used, matched to the Word interface by its
  /// GUID.
  /// </summary>
  [ComImport]
  [GuidAttribute("00020920-0000-0000-C000-000000000046")]
  public partial interface MailMerge
  {
      
      /// <summary>
      /// Opens the data source specified by the Name argument and attaches it to the 
      /// mail merge main document. Name can be a Microsoft Word document, a table in 
      /// a Word document, a mail-merge helper data source, an ODBC data source, an ODBC 
      /// query object, a mail merge header source, or an Exchange Contacts file.
      /// </summary>
      [DispIdAttribute(112)]
      [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      void OpenDataSource([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string Name, [InAttribute()] [OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] ref object Format, [InAttribute()] [OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] ref object ConfirmConversions, [InAttribute()] [OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] ref object ReadOnly, [InAttribute()] [OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] ref object LinkToSource, [InAttribute()] [OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] ref object AddToRecentFiles, [InAttribute()] [OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] ref object PasswordDocument, [InAttribute()] [OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] ref object PasswordTemplate, [InAttribute()] [OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] ref object Revert, [InAttribute()] [OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] ref object WritePasswordDocument, [InAttribute()] [OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] ref object WritePasswordTemplate, [InAttribute()] [OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] ref object Connection, [InAttribute()] [OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] ref object SQLStatement, [InAttribute()] [OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] ref object SQLStatement1, [InAttribute()] [OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] ref object OpenExclusive, [InAttribute()] [OptionalAttribute()] [MarshalAsAttribute(UnmanagedType.Struct)] ref object SubType);
  }
  
  /// <summary>
  /// The RecentFiles collection contains the four most recently opened (or saved) documents listed at the bottom of the File menu. There are two ways to work with the RecentFiles collection:
  /// Use Item(index) , where index is the index number of the recent file, to return a single RecentFile .
  /// </summary>
  public partial interface RecentFiles : global::System.Collections.IEnumerable
  {
    
    /// <summary>
    /// Enumerates the recent files through the COM new-enum member (DispId -4).
    /// </summary>
    [DispIdAttribute(-4)]
    [return: MarshalAsAttribute(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
    new global::System.Collections.IEnumerator GetEnumerator();
  }
  
  /// <summary>
  /// The Windows collection consists of all open document windows.There are two ways to work with the Windows collection:
  /// When returning a Windows collection for the whole desktop or for a document, use the Windows property; the following example returns the Window object for the active window.
  /// </summary>
  [ComImport]
  [GuidAttribute("00020961-0000-0000-C000-000000000046")]
  [DefaultMemberAttribute("Item")]
  public partial interface Windows : global::System.Collections.IEnumerable
  {
    
    /// <summary>
    /// Returns the number of items in the specified collection.
    /// </summary>
    [DispIdAttribute(2)]
    int Count
    {
      // Count is read through DispId 2 of the Word Windows collection.
      [DispIdAttribute(2)]
      [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
      get;
    }
  }
}
