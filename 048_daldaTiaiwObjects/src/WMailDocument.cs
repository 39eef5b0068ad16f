/*
 * Builds a mail attachment copy of a document and stamps it with sender metadata. The constructor
 * copies the source document, turns a configurable caption format into a file name, and computes a
 * path for it under a fresh GUID folder in the temp directory. PrepareMailFile then writes a
 * WMailFileProperties record into the file at MailFilePath, after dropping earlier records that
 * IsEmailDomainMatched pairs with the sender's email. PDFs carry the record in an Acrobat info
 * key, Word, Excel and PowerPoint packages in a custom XML part, and Visio packages in a tag list
 * part with its own relationship. ReadMailFileWProperties and RemoveMailFileWProperties locate
 * records with the same per-format lookup, and UpdateFooter and AutoFooter keep a Word custom
 * property and its footer field in step.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Acrobat;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.VariantTypes;
using DocumentFormat.OpenXml.Wordprocessing;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using ExceptionType = daldaTia.Utilities.ExceptionType;

namespace daldaTia.iwObjects
{
  /// <summary>
  /// Exposed to COM with a fixed Guid and ProgId; ClassInterfaceType.None means COM clients reach
  /// it only through the interfaces it implements.
  /// </summary>
  [ComVisible(true)]
  [Guid("AB4C7335-EC6D-4784-B676-CD9FCDE78EB6")]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("daldaTia.iwObjects.WMailDocument")]
  public class WMailDocument : WDocument
  {
    /// <summary>
    /// Main part URIs that identify the package type. Every method tests them in the order Word,
    /// Excel, PowerPoint, Visio, and acts on the first part that exists.
    /// </summary>
    private const string CUSTOMXMLPART_URI_WORD = "/word/document.xml";
    private const string CUSTOMXMLPART_URI_EXCEL = "/xl/workbook.xml";
    private const string CUSTOMXMLPART_URI_POWERPOINT = "/ppt/presentation.xml";
    private const string CUSTOMXMLPART_URI_VISIO = "/visio/document.xml";
    /// <summary>
    /// Visio packages have no CustomXmlParts collection, so the record list is stored in a plain
    /// part at this URI and linked from the package by the relationship id below.
    /// </summary>
    private const string CUSTOMXMLPART_URI_VISIO_CUSTOMXML = "/customXML/daldatia.xml";
    private const string VISIO_IMANCUSID = "iManVId1";
    /// <summary>
    /// Numeric placeholders here are profile attribute IDs that GetFormattedString resolves. It is
    /// used only when the caller's format is blank, and the common/iwAttachmentFileNameFormat
    /// option still overrides it.
    /// </summary>
    private const string DEFAULT_ATTACHMENT_FILE_FORMAT = "{3}({1}.{2}).{82}";

    /// <summary>
    /// Full path of the attachment copy. The constructor sets it to a unique temp path, and
    /// PrepareMailFile may repoint it at a copy when the file is locked.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public virtual string MailFilePath { get; set; }

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public WMailDocument()
    {
    }

    /// <summary>
    /// Clone runs first because the next two steps read DocExtension on this instance. The
    /// formatted name, without its extension, is then placed in a new GUID folder.
    /// </summary>
    public WMailDocument( IWDocument doc )
    {
      Clone( doc );
      var filenameNoExt = GetFormattedFileNameNoExt( doc );
      MailFilePath = GetUniqueMailFilePath( filenameNoExt, DocExtension );
    }

    public static WMailDocument GetInstance( IWDocument doc )
    {
      return new WMailDocument( doc );
    }

    /// <summary>
    /// Returns an empty string for a null document or an empty result. The extension is stripped
    /// only when the text after the last dot equals DocExtension, ignoring case. For example,
    /// "Report.docx" with DocExtension "docx" gives "Report", while "v1.2" keeps its dot.
    /// </summary>
    private string GetFormattedFileNameNoExt( IWDocument Doc )
    {
      if ( null == Doc ) return String.Empty;
      Log.TraceEnter();
      string captionFmt = string.Empty;
      var captionFmtType = IWEnumCaptionFormatType.attachmentFileName;
      // The first call yields the option value or the default format. The second call passes that
      // text back as the default, and the option lookup applies again.
      var tmpFormat = GetFormatByType( captionFmtType, captionFmt );
      var resultCaption = GetFormattedString( Doc, GetFormatByType( captionFmtType, tmpFormat ),
                                              captionFmtType );
      if ( !string.IsNullOrEmpty( resultCaption ) )
      {
        var dotpos = resultCaption.LastIndexOf( "." );
        if ( dotpos < 0 )
        {
          Log.TraceExit();
          return resultCaption;
        }
        if ( String.Compare( resultCaption.Substring( dotpos + 1 ),
                             DocExtension, true ) == 0 )
        {
          Log.TraceExit();
          return resultCaption.Substring( 0, dotpos );
        }
        Log.TraceExit();
        return resultCaption;
      }
      Log.TraceExit();
      return String.Empty;
    }

    /// <summary>
    /// Replaces each profile attribute token in formular with the document's value. Text without
    /// "{" is returned unchanged at once, and tokens no attribute matches are left in place.
    /// </summary>
    private string GetFormattedString( IWDocument wDoc, string formular,
                                       IWEnumCaptionFormatType formatType )
    {
      Log.TraceEnter();
      string strFormular = formular;
      if ( null != wDoc && !string.IsNullOrEmpty( strFormular ) )
      {
        const string DaldaTiaPre = "im";
        if ( !strFormular.Contains( "{" ) )
        {
          return strFormular;
        }
        string strDatabase = wDoc.Database;
        long docNum = wDoc.DocNum;
        long verNum = wDoc.VersionNumber;
        // For a virtual document, the database, document number and version come from VirtualID
        // rather than from the profile. For example, "LIB!1234.5" gives database "LIB", docNum
        // 1234 and verNum 5.
        if ( wDoc.IsVirtual && !string.IsNullOrEmpty( wDoc.VirtualID ) )
        {
          // A "!" at index 0 is not accepted as a separator, so the profile values stay in use.
          int pos = wDoc.VirtualID.IndexOf( "!" );
          if ( pos > 0 )
          {
            strDatabase = wDoc.VirtualID.Substring( 0, pos );
            // The dot is searched from the "!" onward, so only a dot after the database part
            // splits the number from the version.
            var verposition = wDoc.VirtualID.IndexOf( '.', pos );
            if ( verposition > 0 )
            {
              verNum = ( long )Convert.ChangeType( wDoc.VirtualID.Substring( verposition + 1 ), typeof( long ) );
              docNum = ( long )Convert.ChangeType( wDoc.VirtualID.Substring( pos + 1, verposition - pos - 1 ), typeof( long ) );
            }
          }
        }
        // Walks the enum from prof_dbname up to integer value 123. The loop ends early once no "{"
        // remains.
        for ( WSProfileAttributeID atriID = WSProfileAttributeID.prof_dbname;
              ( int )atriID <= 123; atriID++ )
        {
          // A token may be written in three forms, tried in this order: the integer value, as in
          // "{5}", the enum name, or the enum name with every "im" removed. Only the first form
          // found for an attribute is replaced on that pass.
          string atrIDValueStr = string.Format( "{0}", ( int )
            Convert.ChangeType( atriID, typeof( int ) ) );
          atrIDValueStr = "{" + atrIDValueStr + "}";
          if ( !strFormular.Contains( atrIDValueStr ) )
          {
            atrIDValueStr = "{" + string.Format( "{0}", atriID.ToString() ) + "}";
            if ( !strFormular.Contains( atrIDValueStr ) )
            {
              atrIDValueStr = "{" + string.Format( "{0}", atriID.ToString().Replace( DaldaTiaPre, "" ) ) + "}";
              if ( !strFormular.Contains( atrIDValueStr ) )
                continue;
            }
          }
          var strExpectedValue = wDoc.GetAttributeValueByID( atriID );
          // Database, number and version use the values possibly overridden from VirtualID above.
          // Size is shown as formatted text rather than the raw byte count.
          if ( atriID == WSProfileAttributeID.prof_dbname )
          {
            strExpectedValue = strDatabase;
          }
          else
            if ( atriID == WSProfileAttributeID.prof_docnum )
            {
              strExpectedValue = docNum;
            }
            else
              if ( atriID == WSProfileAttributeID.prof_versnum )
              {
                strExpectedValue = verNum;
              }
            else
              if ( atriID == WSProfileAttributeID.prof_size )
              {
                strExpectedValue = FileUtil.GetFormattedFileSize( wDoc.Size );
              }

          if ( null != strExpectedValue )
          {
            if ( atriID == WSProfileAttributeID.prof_docextension &&
                 !string.IsNullOrEmpty( strExpectedValue.ToString() ) )
            {
              // Leading dots are trimmed, so ".docx" is inserted as "docx" and a format like
              // "{name}.{ext}" does not produce a double dot.
              strExpectedValue = strExpectedValue.ToString().TrimStart( new[] { '.' } );
            }
            if ( atriID == WSProfileAttributeID.prof_docname ||
                 atriID == WSProfileAttributeID.prof_docSubject )
            {
              // Only list and body captions are shortened; file name captions keep the full name.
              // Newlines become a literal backslash-n, and names longer than 64 characters are cut
              // to 61 plus "...", giving exactly 64.
              switch ( formatType )
              {
                case IWEnumCaptionFormatType.attachmentMailBody:
                case IWEnumCaptionFormatType.allAttachedFilesList:
                case IWEnumCaptionFormatType.emailEmbededAttachmentsList:
                  var docName = strExpectedValue.ToString();
                  if ( !string.IsNullOrEmpty( docName ) )
                  {
                    strExpectedValue = docName = docName.Replace( "\n", "\\n" );
                    if ( docName.Length > 64 )
                    {
                      strExpectedValue = docName.Substring( 0, 64 - 3 ) + "...";
                    }
                  }
                  break;

              }
            }
            strFormular = strFormular.Replace( atrIDValueStr, strExpectedValue.ToString() );
          }
          else
            if ( strFormular.Contains( atrIDValueStr + " | " ) )
            {
              strFormular = strFormular.Replace( atrIDValueStr + " | ", "" );
            }
            else
            {
              strFormular = strFormular.Replace( atrIDValueStr, "" );
            }
          if ( !strFormular.Contains( "{" ) )
          {
            break;
          }
        }
      }

      Log.TraceExit();
      return strFormular;
    }

    /// <summary>
    /// Only attachmentFileName captions consult the options and the built-in default; other types
    /// keep defaultFormat. In every case, symbolic {imProfile...} tokens are turned into numeric
    /// ones.
    /// </summary>
    private string GetFormatByType( IWEnumCaptionFormatType enumFormatType, string defaultFormat )
    {
      Log.TraceEnter();
      var format = defaultFormat;
      if ( enumFormatType == IWEnumCaptionFormatType.attachmentFileName )
      {
        if ( string.IsNullOrWhiteSpace( defaultFormat ) )
          format = DEFAULT_ATTACHMENT_FILE_FORMAT;
        format = GetOptionValue( WServerMgr.Instance.Options, "common", "iwAttachmentFileNameFormat", format );
      }
      format = ReplaceProfileAttributeEnum( format );
      Log.TraceExit( string.Format( "return : {0}", format ) );
      return format;
    }

    /// <summary>
    /// Falls back to defaultValue when the options, the named option, its key collection or the key
    /// is missing. A non-string value is converted with ToString.
    /// </summary>
    private string GetOptionValue( IWOptions wOptions, string optionName,
                                   string optionKey, string defaultValue )
    {
      Log.TraceEnter();
      string optValue = defaultValue;
      if ( null != wOptions && !string.IsNullOrEmpty( optionName )
           && !string.IsNullOrEmpty( optionKey ) )
      {
        IWOption opt = wOptions.ItemByName( optionName );
        if ( null != opt )
        {
          IWOptionKeys keys = opt.OptionNameValueCollection;
          if ( null != keys && keys.Count > 0 )
          {
            IWContextItem keyValueItem = null;
            keyValueItem = keys.ItemByName( optionKey );
            if ( null != keyValueItem )
            {
              optValue = keyValueItem.Object as string;
              if ( null == optValue )
                optValue = keyValueItem.Object.ToString();
            }
          }
        }
      }
      Log.TraceExit( string.Format( "return : {0}, source : optionName : {1} and optionKey : {2}",
                                    optValue, optionName, optionKey ) );
      return optValue;
    }

    /// <summary>
    /// Rewrites {imProfileXxx} tokens, matched case-insensitively, into {n}, where n is the enum's
    /// integer value. A name that does not convert is left as written.
    /// </summary>
    private string ReplaceProfileAttributeEnum( string fileFormat )
    {
      if ( string.IsNullOrEmpty( fileFormat ) )
        return fileFormat;

      return System.Text.RegularExpressions.Regex.Replace( fileFormat, @"({)(imProfile\w+)(})",
                                                           m =>
                                                           {
                                                             try
                                                             {
                                                               var id = MiscUtility.ToEnum<WSProfileAttributeID>( m.Groups[2].Value );
                                                               return "{" + Convert.ChangeType( id, typeof( int ) ).ToString() + "}";
                                                             }
                                                             catch
                                                             {
                                                             }
                                                             return m.Value;
                                                           },
                                                           System.Text.RegularExpressions.RegexOptions.IgnoreCase );
    }

    /// <summary>
    /// Each invalid file name character is replaced by "_", so "a:b" becomes "a_b". The leading dot
    /// is trimmed from ext. A new GUID subfolder under the temp Cache folder keeps each call's
    /// files apart.
    /// </summary>
    protected static string GetUniqueMailFilePath( string fileNameWithoutExtension, string ext )
    {
      var invalidChars = Path.GetInvalidFileNameChars();

      fileNameWithoutExtension = string.Join( "_", fileNameWithoutExtension.Split( invalidChars ) );
      ext = ext.TrimStart( new[] { '.' } );

      string folder = Path.Combine( Path.GetTempPath(), @"daldaTia\Work\", "Cache", Guid.NewGuid().ToString() );
      var filepath = Path.Combine( folder, fileNameWithoutExtension + "." + ext );
      // After shrinking, the path is always 255 characters. With a 270-character path the name
      // loses 270 − 260 + 5 = 15 characters, giving 255.
      if ( filepath.Length >= 255 )
      {
        // shrink the file name to 5 below the path limit
        fileNameWithoutExtension = fileNameWithoutExtension.Substring( 0, fileNameWithoutExtension.Length - ( filepath.Length - 260 ) - 5 );
        filepath = Path.Combine( folder, fileNameWithoutExtension + "." + ext );
      }
      int count = 0;
      // When the name is taken, "(1)", "(2)" and so on are appended before the extension until no
      // file exists at that path.
      while ( File.Exists( filepath ) )
      {
        filepath = Path.Combine( folder,
                                 string.Format( "{0}({1}).{2}", fileNameWithoutExtension, ++count, ext ) );
      }
      return filepath;
    }

    /// <summary>
    /// Copies the base document state and then the attachment path, so the clone points at the same
    /// file.
    /// </summary>
    public void Clone( WMailDocument mailDoc )
    {
      base.Clone( mailDoc );

      MailFilePath = mailDoc.MailFilePath;
    }

    /// <summary>
    /// Uses the attachment file name as the subject, including any "(n)" suffix added for
    /// uniqueness.
    /// </summary>
    public string GetSubject()
    {
      return Path.GetFileNameWithoutExtension( MailFilePath );
    }

    /// <summary>
    /// Every failure is caught and logged, so callers get no exception. A file that is not a zip
    /// package raises FileFormatException, which is logged only as info, and the file stays
    /// unchanged.
    /// </summary>
    public virtual void PrepareMailFile( IWUser sender )
    {
      try
      {
        var fi = new FileInfo( MailFilePath );
        if ( string.Compare( fi.Extension, ".pdf", true ) == 0 )
        {
          // If Acrobat cannot be created through COM, the PDF is left unstamped and the method
          // returns after logging.
          AcroPDDoc doc = null;
          try
          {
            doc = new AcroPDDocClass();
          }
          catch ( Exception ex )
          {
            Log.PublishException( ExceptionType.Error, ex, "PrepareMailFile:Acrobat.AcroPDDocClass()" );
            return;
          }

          PrepareMailPDDoc( sender, MailFilePath, doc );
          ComUtil.ComRelease( doc );
        }
        else
        {
          string file = MailFilePath;
          // With write access requested, a locked file is copied to a new temp path and
          // MailFilePath is moved to the copy. The read-only flag is cleared, so the package can
          // be opened ReadWrite.
          GetNotUsedFilePath( ref file, true );
          MailFilePath = file;
          CustomXmlPart part = null;
          using ( var package = Package.Open( MailFilePath, FileMode.Open, FileAccess.ReadWrite ) )
          {
            // The record identifies this document and the sender. LastModified is filled in per
            // format below.
            var props = new WMailFileProperties
            {
              DocumentId = ID,
              SenderId = sender.id,
              SenderEmail = sender.email,
              Database = Database
            };

            ArrayList partsToDelete;
            // Word branch. The Excel and PowerPoint branches below follow the same steps on
            // WorkbookPart and PresentationPart.
            if ( package.PartExists( new Uri( CUSTOMXMLPART_URI_WORD, UriKind.Relative ) ) )
            {
              using ( WordprocessingDocument doc = WordprocessingDocument.Open( package ) )
              {
                try
                {
                  props.LastModified = doc.PackageProperties.Modified.Value;
                  // Matching parts are collected first and deleted afterwards, so the
                  // CustomXmlParts collection is not changed while it is enumerated.
                  partsToDelete = new ArrayList();
                  foreach ( var customxmlpart in doc.MainDocumentPart.CustomXmlParts )
                  {
                    var p = ReadWMailProperties( customxmlpart );
                    if ( null != p && p.IsEmailDomainMatched( sender.email ) )
                    {
                      partsToDelete.Add( customxmlpart );
                    }
                  }
                  foreach ( var del in partsToDelete )
                  {
                    doc.MainDocumentPart.DeletePart( del as OpenXmlPart );
                  }
                }
                catch
                {
                }

                // A new part is always added and receives the record.
                part = doc.MainDocumentPart.AddCustomXmlPart( CustomXmlPartType.CustomXml, "daldatia.xml" );
                WriteWMailProperties( part, props );
              }
            }
            else
              if ( package.PartExists( new Uri( CUSTOMXMLPART_URI_EXCEL, UriKind.Relative ) ) )
              {
                using ( SpreadsheetDocument doc = SpreadsheetDocument.Open( package ) )
                {
                  try
                  {
                    props.LastModified = doc.PackageProperties.Modified.Value;
                    partsToDelete = new ArrayList();
                    foreach ( var customxmlpart in doc.WorkbookPart.CustomXmlParts )
                    {
                      var p = ReadWMailProperties( customxmlpart );
                      if ( null != p && p.IsEmailDomainMatched( sender.email ) )
                      {
                        partsToDelete.Add( customxmlpart );
                      }
                    }
                    foreach ( var del in partsToDelete )
                    {
                      doc.WorkbookPart.DeletePart( del as OpenXmlPart );
                    }
                  }
                  catch
                  {
                  }

                  part = doc.WorkbookPart.AddCustomXmlPart( CustomXmlPartType.CustomXml, "daldatia.xml" );
                  WriteWMailProperties( part, props );
                }
              }
              else
                if ( package.PartExists( new Uri( CUSTOMXMLPART_URI_POWERPOINT, UriKind.Relative ) ) )
                {
                  using ( PresentationDocument doc = PresentationDocument.Open( package ) )
                  {
                    try
                    {
                      props.LastModified = doc.PackageProperties.Modified.Value;
                      partsToDelete = new ArrayList();
                      foreach ( var customxmlpart in doc.PresentationPart.CustomXmlParts )
                      {
                        var p = ReadWMailProperties( customxmlpart );
                        if ( null != p && p.IsEmailDomainMatched( sender.email ) )
                        {
                          partsToDelete.Add( customxmlpart );
                        }
                      }
                      foreach ( var del in partsToDelete )
                      {
                        doc.PresentationPart.DeletePart( del as OpenXmlPart );
                      }
                    }
                    catch
                    {
                    }

                    part = doc.PresentationPart.AddCustomXmlPart( CustomXmlPartType.CustomXml, "daldatia.xml" );
                    WriteWMailProperties( part, props );
                  }
                }
                else
                  if ( package.PartExists( new Uri( CUSTOMXMLPART_URI_VISIO, UriKind.Relative ) ) )
                  {
                    // Visio branch. The whole tag list is rewritten: existing tags are read,
                    // entries matching this record are removed, and the old part and relationship
                    // are deleted before being recreated.
                    var relativeUri = PackUriHelper.CreatePartUri( new Uri( CUSTOMXMLPART_URI_VISIO_CUSTOMXML, UriKind.Relative ) );

                    SmartPDFDocTags tags = null;

                    try
                    {
                      // Visio uses the file's last write time in UTC instead of the package's
                      // Modified property.
                      props.LastModified = fi.LastWriteTimeUtc;

                      tags = ReadWMailTags( package.GetPart( relativeUri ) );
                      tags.RemoveAllMatches( props );

                      package.DeletePart( relativeUri );
                      package.DeleteRelationship( VISIO_IMANCUSID );
                    }
                    catch
                    {
                      // If the part is missing or unreadable, the list starts empty, so the file
                      // ends up holding only this record.
                      tags = SmartPDFDocTags.Create( "" );
                    }
                    tags.Add( props );

                    // The part is recreated with the same URI and relationship id that
                    // ReadMailFileWProperties and RemoveMailFileWProperties look up.
                    WriteiManProperties( package.CreatePart( relativeUri, "application/xml" ), tags );

                    package.CreateRelationship( relativeUri, TargetMode.Internal,
                                                "http://schemas.microsoft.com/office/2009/07/relationships/custom-properties", VISIO_IMANCUSID );
                  }
          }
        }
      }
      catch ( FileFormatException )
      {
        Log.Info( "file format is not supported, ignored" );
      }
      catch ( Exception ex )
      {
        Log.PublishException( ExceptionType.Error, ex,
                              "WMailDocument::PrepareMailFile" );
      }
    }

    /// <summary>
    /// Rewrites the daldaTiaFooter custom property of a Word package and the footer fields that
    /// show it. Returns false when the package is not Word, has no custom properties, lacks that
    /// property, or fails. Returns true when the value is already current or has been written.
    /// </summary>
    public static bool UpdateFooter( string path, string sFooter )
    {
      try
      {
        using ( var package = Package.Open( path, FileMode.Open, FileAccess.ReadWrite ) )
        {
          if ( !package.PartExists( new Uri( CUSTOMXMLPART_URI_WORD, UriKind.Relative ) ) )
            return false;

          using ( WordprocessingDocument doc = WordprocessingDocument.Open( package ) )
          {
            var customProps = doc.CustomFilePropertiesPart;
            if ( null == customProps )
              return false;

            var props = customProps.Properties;
            if ( null == props )
              return false;

            // Each custom properties child is cast to CustomDocumentProperty and matched by name.
            // The first match wins.
            var footerProp = props.Where( p => ( ( CustomDocumentProperty )p )
                                               .Name.Value == "daldaTiaFooter" ).FirstOrDefault(); ;
            if ( null == footerProp )
              return false;
            if ( footerProp.InnerText == sFooter )
              return true;
            // The property is removed and appended fresh, rather than edited in place, so its
            // value element is replaced as a whole.
            footerProp.Remove();

            var docProperty = new CustomDocumentProperty { VTLPWSTR = new VTLPWSTR( sFooter ) };
            docProperty.FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";
            docProperty.Name = "daldaTiaFooter";
            props.AppendChild( docProperty );
            // Property IDs are renumbered from 2 in document order after the remove and append.
            // With three properties, they get 2, 3 and 4.
            int pid = 2;
            foreach ( CustomDocumentProperty prop in props )
              prop.PropertyId = pid++;
            props.Save();

            // In each footer part, only the first field whose instruction names daldaTiaFooter
            // gets its cached text replaced. A part is saved only when it changed. Returns true
            // even when no footer has such a field.
            foreach ( var fp in doc.MainDocumentPart.FooterParts )
            {
              var f = fp.Footer;
              bool updated = false;
              // ToList takes a snapshot before children are removed, so changing the tree does not
              // disturb the enumeration.
              foreach ( var df in f.Descendants<SimpleField>().ToList() )
              {
                if ( df.Instruction.HasValue && df.Instruction.Value.Contains( "daldaTiaFooter" ) )
                {
                  df.RemoveAllChildren();
                  var newRun = new Run( new Text( sFooter ) );
                  df.Append( newRun );
                  updated = true;
                  break;
                }
              }

              if ( updated )
              {
                f.Save();
              }
            }
          }
          return true;
        }
      }
      catch ( FileFormatException )
      {
        Log.Info( "file format is not supported, ignored" );
      }
      catch ( Exception ex )
      {
        Log.PublishException( ExceptionType.Error, ex,
                              "WMailDocument::UpdateFooter" );
      }
      return false;
    }

    /// <summary>
    /// Like UpdateFooter, but creates the custom properties part and property when missing. If no
    /// existing footer field was updated, it also installs footer content.
    /// </summary>
    public static bool AutoFooter( string path, string sFooter )
    {
      try
      {
        using ( var package = Package.Open( path, FileMode.Open, FileAccess.ReadWrite ) )
        {
          if ( !package.PartExists( new Uri( CUSTOMXMLPART_URI_WORD, UriKind.Relative ) ) )
            return false;

          using ( WordprocessingDocument doc = WordprocessingDocument.Open( package ) )
          {
            var customProps = doc.CustomFilePropertiesPart;
            if ( null == customProps )
            {
              customProps = doc.AddCustomFilePropertiesPart();
              if ( null == customProps )
                return false;
            }

            var props = customProps.Properties;
            if ( null == props )
            {
              customProps.Properties = new DocumentFormat.OpenXml.CustomProperties.Properties();
              props = customProps.Properties;
              if ( null == props )
                return false;
            }

            var footerProp = props.Where( p => ( ( CustomDocumentProperty )p )
                                               .Name.Value == "daldaTiaFooter" ).FirstOrDefault(); ;
            // When the property already holds sFooter, the method returns true and leaves the
            // footers untouched.
            if ( null != footerProp )
            {
              if ( footerProp.InnerText == sFooter )
                return true;
              footerProp.Remove();
            }
            var docProperty = new CustomDocumentProperty { VTLPWSTR = new VTLPWSTR( sFooter ) };
            docProperty.FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";
            docProperty.Name = "daldaTiaFooter";
            props.AppendChild( docProperty );
            int pid = 2;
            foreach ( CustomDocumentProperty prop in props )
              prop.PropertyId = pid++;
            props.Save();

            bool foundFooterField = false;
            foreach ( var fp in doc.MainDocumentPart.FooterParts )
            {
              var f = fp.Footer;
              bool updated = false;
              foreach ( var df in f.Descendants<SimpleField>().ToList() )
              {
                if ( df.Instruction.HasValue && df.Instruction.Value.Contains( "daldaTiaFooter" ) )
                {
                  df.RemoveAllChildren();
                  var newRun = new Run( new Text( sFooter ) );
                  df.Append( newRun );
                  updated = true;
                  break;
                }
              }

              if ( updated )
              {
                foundFooterField = true;
                f.Save();
              }
            }
            // Without a matching field anywhere, every existing footer part is overwritten with a
            // single field paragraph, and its previous content is lost. A document without footers
            // gets one new footer part.
            if ( !foundFooterField )
            {
              if ( doc.MainDocumentPart.FooterParts.Any() )
              {
                foreach ( var fp in doc.MainDocumentPart.FooterParts )
                  GenerateFooterPartContent( fp, sFooter );
              }
              else
              {
                // if footer is not present, add
                var fp = doc.MainDocumentPart.AddNewPart<FooterPart>();
                GenerateFooterPartContent( fp, sFooter );
                var firstFooterPartId = doc.MainDocumentPart.GetIdOfPart( fp );
                // Loop through all the sections in the document
                foreach ( SectionProperties sectionProperties in doc.MainDocumentPart.Document.Body.Elements<SectionProperties>() )
                {
                  // Remove all footer references.
                  sectionProperties.RemoveAllChildren<FooterReference>();
                  // Create the new footer reference.
                  FooterReference newfooterReference = new FooterReference();
                  newfooterReference.Id = firstFooterPartId;
                  sectionProperties.PrependChild( newfooterReference );
                }
              }
              // Saved in this branch because section footer references may have changed.
              doc.MainDocumentPart.Document.Save();
            }
          }
          return true;
        }
      }
      catch ( FileFormatException )
      {
        Log.Info( "file format is not supported, ignored" );
      }
      catch ( Exception ex )
      {
        Log.PublishException( ExceptionType.Error, ex,
                              "WMailDocument::UpdateFooter" );
      }
      return false;
    }

    /// <summary>
    /// Replaces the part's whole footer with one paragraph in the "Footer" style that holds a
    /// DOCPROPERTY field for daldaTiaFooter. The namespace declarations let the listed prefixes
    /// resolve, and w14 and wp14 are marked ignorable for markup compatibility.
    /// </summary>
    protected static void GenerateFooterPartContent( FooterPart part, string sFooter )
    {
      Footer footer1 = new Footer() { MCAttributes = new MarkupCompatibilityAttributes() { Ignorable = "w14 wp14" } };
      footer1.AddNamespaceDeclaration( "wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas" );
      footer1.AddNamespaceDeclaration( "mc", "http://schemas.openxmlformats.org/markup-compatibility/2006" );
      footer1.AddNamespaceDeclaration( "o", "urn:schemas-microsoft-com:office:office" );
      footer1.AddNamespaceDeclaration( "r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships" );
      footer1.AddNamespaceDeclaration( "m", "http://schemas.openxmlformats.org/officeDocument/2006/math" );
      footer1.AddNamespaceDeclaration( "v", "urn:schemas-microsoft-com:vml" );
      footer1.AddNamespaceDeclaration( "wp14", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing" );
      footer1.AddNamespaceDeclaration( "wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing" );
      footer1.AddNamespaceDeclaration( "w10", "urn:schemas-microsoft-com:office:word" );
      footer1.AddNamespaceDeclaration( "w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main" );
      footer1.AddNamespaceDeclaration( "w14", "http://schemas.microsoft.com/office/word/2010/wordml" );
      footer1.AddNamespaceDeclaration( "wpg", "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup" );
      footer1.AddNamespaceDeclaration( "wpi", "http://schemas.microsoft.com/office/word/2010/wordprocessingInk" );
      footer1.AddNamespaceDeclaration( "wne", "http://schemas.microsoft.com/office/word/2006/wordml" );
      footer1.AddNamespaceDeclaration( "wps", "http://schemas.microsoft.com/office/word/2010/wordprocessingShape" );

      Paragraph paragraph1 = new Paragraph() { RsidParagraphAddition = "00164C17", RsidRunAdditionDefault = "00164C17" };

      ParagraphProperties paragraphProperties1 = new ParagraphProperties();
      ParagraphStyleId paragraphStyleId1 = new ParagraphStyleId() { Val = "Footer" };

      paragraphProperties1.Append( paragraphStyleId1 );

      // The field shows the "daldaTiaFooter" custom property, and its run carries the value as
      // cached text. UpdateFooter and AutoFooter find footers later by this instruction name.
      SimpleField simpleField1 = new SimpleField() { Instruction = "DOCPROPERTY " + "daldaTiaFooter" + " \\* MERGEFORMAT" };
      Run run1 = new Run( new Text( sFooter ) );

      simpleField1.Append( run1 );

      paragraph1.Append( paragraphProperties1 );
      paragraph1.Append( simpleField1 );
      footer1.Append( paragraph1 );

      // Assigning Footer replaces any previous root element of the part.
      part.Footer = footer1;
    }

    /// <summary>
    /// FileMode.Create truncates the part, so the part holds only the record written here. Parsing
    /// ToXml first ensures that only well-formed XML is saved, and malformed output throws instead.
    /// </summary>
    protected void WriteWMailProperties( CustomXmlPart part, WMailFileProperties props )
    {
      if ( null == part )
        throw new ArgumentNullException();

      using ( Stream stream = part.GetStream( FileMode.Create ) )
      {
        XDocument.Parse( props.ToXml() ).Save( stream );
        stream.Flush();
      }
    }

    /// <summary>
    /// Nothing is written when tags is null or empty, so a freshly created part would stay empty.
    /// Both callers first ensure at least one tag exists.
    /// </summary>
    private static void WriteiManProperties( PackagePart part, SmartPDFDocTags tags )
    {
      if ( null == part )
        throw new ArgumentNullException();

      if ( null != tags && tags.Tags.Count() > 0 )
      {
        using ( Stream stream = part.GetStream( FileMode.Create ) )
        {
          XDocument.Parse( tags.ToString() ).Save( stream );
          stream.Flush();
        }
      }
    }

    /// <summary>
    /// Returns the first record that IsEmailDomainMatched pairs with matchingEmail. It returns null
    /// when the file is missing, the email is blank, no record matches, or reading fails. The
    /// package is opened read-only, and the file is never modified.
    /// </summary>
    public static IWMailFileProperties ReadMailFileWProperties( string fileName, string matchingEmail, bool copyBeforeRead = true )
    {
      if ( FileUtil.FileExists( fileName ) != FileUtil.FileExistResult.fileExisted )
        return null;

      if ( string.IsNullOrWhiteSpace( matchingEmail ) )
        return null;

      IWMailFileProperties props = null;
      try
      {
        string fileToDelete = string.Empty;
        // A locked file is copied aside and read from the copy, which is deleted after the package
        // is closed. If the file is not in use, fileToDelete stays empty.
        if ( copyBeforeRead )
        {
          fileToDelete = GetNotUsedFilePath( ref fileName, false );
        }

        using ( var package = Package.Open( fileName, FileMode.Open, FileAccess.Read ) )
        {
          if ( package.PartExists( new Uri( CUSTOMXMLPART_URI_WORD, UriKind.Relative ) ) )
          {
            using ( WordprocessingDocument doc = WordprocessingDocument.Open( package ) )
            {
              foreach ( var part in doc.MainDocumentPart.CustomXmlParts )
              {
                var p = ReadWMailProperties( part );
                if ( null != p && p.IsEmailDomainMatched( matchingEmail ) )
                {
                  props = p;
                  break;
                }
              }
            }
          }
          else
            if ( package.PartExists( new Uri( CUSTOMXMLPART_URI_EXCEL, UriKind.Relative ) ) )
            {
              using ( SpreadsheetDocument doc = SpreadsheetDocument.Open( package ) )
              {
                foreach ( var part in doc.WorkbookPart.CustomXmlParts )
                {
                  var p = ReadWMailProperties( part );
                  if ( null != p && p.IsEmailDomainMatched( matchingEmail ) )
                  {
                    props = p;
                    break;
                  }
                }
              }
            }
            else
              if ( package.PartExists( new Uri( CUSTOMXMLPART_URI_POWERPOINT, UriKind.Relative ) ) )
              {
                using ( PresentationDocument doc = PresentationDocument.Open( package ) )
                {
                  foreach ( var part in doc.PresentationPart.CustomXmlParts )
                  {
                    var p = ReadWMailProperties( part );
                    if ( null != p && p.IsEmailDomainMatched( matchingEmail ) )
                    {
                      props = p;
                      break;
                    }
                  }
                }
              }
              else
                if ( package.PartExists( new Uri( CUSTOMXMLPART_URI_VISIO, UriKind.Relative ) ) )
                {
                  var relativeUri = PackUriHelper.CreatePartUri( new Uri( CUSTOMXMLPART_URI_VISIO_CUSTOMXML, UriKind.Relative ) );
                  // A missing Visio tag part makes GetPart throw; that is swallowed and the result
                  // stays null.
                  try
                  {
                    foreach ( var p in ReadWMailTags( package.GetPart( relativeUri ) ).Tags )
                    {
                      if ( null != p && p.IsEmailDomainMatched( matchingEmail ) )
                      {
                        props = p;
                        break;
                      }
                    }
                  }
                  catch
                  {
                  }
                }
        }

        if ( !string.IsNullOrEmpty( fileToDelete ) )
        {
          File.Delete( fileToDelete );
        }
      }
      catch ( FileFormatException )
      {
        Log.Info( "file format is not supported, ignored" );
      }
      catch ( Exception ex )
      {
        Log.PublishException( ExceptionType.Error, ex,
                              "WMailDocument::ReadMailFileWProperties" );
      }
      return props;
    }

    /// <summary>
    /// Reads the whole part as text and parses it with WMailFileProperties.FromXml. Callers treat a
    /// null result as "no record".
    /// </summary>
    protected static IWMailFileProperties ReadWMailProperties( CustomXmlPart part )
    {
      if ( null == part )
        return null;

      IWMailFileProperties props = null;
      using ( StreamReader stream = new StreamReader( part.GetStream( FileMode.Open, FileAccess.Read ) ) )
      {
        props = WMailFileProperties.FromXml( stream.ReadToEnd() );
      }
      return props;
    }

    /// <summary>
    /// Same as ReadWMailProperties but for the Visio tag list. Returns null only for a null part.
    /// </summary>
    protected static SmartPDFDocTags ReadWMailTags( PackagePart part )
    {
      if ( null == part )
        return null;

      SmartPDFDocTags tags = null;
      using ( StreamReader stream = new StreamReader( part.GetStream( FileMode.Open, FileAccess.Read ) ) )
      {
        tags = SmartPDFDocTags.Create( stream.ReadToEnd() );
      }
      return tags;
    }

    /// <summary>
    /// Deletes every record that IsEmailDomainMatched pairs with userEmail. For Word, Excel and
    /// PowerPoint, it returns the last matching record it found, or null. Errors inside a branch
    /// are logged as warnings, and the package is still closed with whatever deletions succeeded.
    /// </summary>
    public static IWMailFileProperties RemoveMailFileWProperties( string fileName, string userEmail )
    {
      Log.TraceEnter();

      if ( FileUtil.FileExists( fileName ) != FileUtil.FileExistResult.fileExisted )
      {
        Log.Error( "file <" + fileName + "> does not exist" );
        Log.TraceExit();
        return null;
      }

      IWMailFileProperties props = null;
      try
      {
        using ( var package = Package.Open( fileName, FileMode.Open, FileAccess.ReadWrite ) )
        {
          if ( package.PartExists( new Uri( CUSTOMXMLPART_URI_WORD, UriKind.Relative ) ) )
          {
            using ( WordprocessingDocument doc = WordprocessingDocument.Open( package ) )
            {
              try
              {
                ArrayList partsToDelete = new ArrayList();
                foreach ( var part in doc.MainDocumentPart.CustomXmlParts )
                {
                  var p = ReadWMailProperties( part );
                  if ( null != p && p.IsEmailDomainMatched( userEmail ) )
                  {
                    // Later matches overwrite earlier ones, so only the last record found is
                    // returned.
                    props = p;
                    partsToDelete.Add( part );
                  }
                }
                foreach ( var del in partsToDelete )
                {
                  doc.MainDocumentPart.DeletePart( del as OpenXmlPart );
                }
              }
              catch ( Exception ex )
              {
                Log.PublishException( ExceptionType.Warning, ex, "WMailDocument::RemoveMailFileWProperties" );
              }
            }
          }
          else
            if ( package.PartExists( new Uri( CUSTOMXMLPART_URI_EXCEL, UriKind.Relative ) ) )
            {
              using ( SpreadsheetDocument doc = SpreadsheetDocument.Open( package ) )
              {
                try
                {
                  ArrayList partsToDelete = new ArrayList();
                  foreach ( var part in doc.WorkbookPart.CustomXmlParts )
                  {
                    var p = ReadWMailProperties( part );
                    if ( null != p && p.IsEmailDomainMatched( userEmail ) )
                    {
                      props = p;
                      partsToDelete.Add( part );
                    }
                  }
                  foreach ( var del in partsToDelete )
                  {
                    doc.WorkbookPart.DeletePart( del as OpenXmlPart );
                  }
                }
                catch ( Exception ex )
                {
                  Log.PublishException( ExceptionType.Warning, ex, "WMailDocument::RemoveMailFileWProperties" );
                }
              }
            }
            else
              if ( package.PartExists( new Uri( CUSTOMXMLPART_URI_POWERPOINT, UriKind.Relative ) ) )
              {
                using ( PresentationDocument doc = PresentationDocument.Open( package ) )
                {
                  try
                  {
                    ArrayList partsToDelete = new ArrayList();
                    foreach ( var part in doc.PresentationPart.CustomXmlParts )
                    {
                      var p = ReadWMailProperties( part );
                      if ( null != p && p.IsEmailDomainMatched( userEmail ) )
                      {
                        props = p;
                        partsToDelete.Add( part );
                      }
                    }
                    foreach ( var del in partsToDelete )
                    {
                      doc.PresentationPart.DeletePart( del as OpenXmlPart );
                    }
                  }
                  catch ( Exception ex )
                  {
                    Log.PublishException( ExceptionType.Warning, ex, "WMailDocument::RemoveMailFileWProperties" );
                  }
                }
              }
              else
                if ( package.PartExists( new Uri( CUSTOMXMLPART_URI_VISIO, UriKind.Relative ) ) )
                {
                  // The Visio branch edits the tag list but never assigns props, so callers get
                  // null for Visio files even when tags were removed.
                  try
                  {
                    var relativeUri = PackUriHelper.CreatePartUri( new Uri( CUSTOMXMLPART_URI_VISIO_CUSTOMXML, UriKind.Relative ) );
                    PackagePart part = null;
                    try
                    {
                      part = package.GetPart( relativeUri );
                    }
                    catch
                    {
                    }
                    if ( null != part )
                    {
                      bool modified = false;
                      var tags = ReadWMailTags( part );
                      if ( null != tags )
                      {
                        foreach ( var p in tags.Tags )
                        {
                          if ( null != p && p.IsEmailDomainMatched( userEmail ) )
                          {
                            tags.RemoveAllMatches( p );
                            modified = true;
                          }
                        }
                      }

                      // The part is rebuilt only when something was removed. If no tags remain,
                      // the relationship is dropped as well, leaving no dangling reference to the
                      // deleted part.
                      if ( modified )
                      {
                        package.DeletePart( relativeUri );
                        if ( null != tags && tags.Tags.Count() > 0 )
                        {
                          part = package.CreatePart( relativeUri, "application/xml" );
                          WriteiManProperties( part, tags );
                        }
                        else
                        {
                          package.DeleteRelationship( VISIO_IMANCUSID );
                        }
                      }
                    }
                  }
                  catch ( Exception ex )
                  {
                    Log.PublishException( ExceptionType.Warning, ex, "WMailDocument::RemoveMailFileWProperties" );
                  }
                }
        }
      }
      catch ( FileFormatException )
      {
        Log.Info( "file format is not supported, ignored" );
      }
      catch ( Exception ex )
      {
        Log.PublishException( ExceptionType.Error, ex,
                              "WMailDocument::RemoveMailFileWProperties" );
      }

      Log.TraceExit( ( null == props ) ? "null" : props.ToString() );

      return props;
    }

    /// <summary>
    /// Returns true without doing anything when no Acrobat document is given. It returns false when
    /// Open fails or anything throws, and true once the file was opened, even if stamping was
    /// skipped.
    /// </summary>
    protected bool PrepareMailPDDoc( IWUser sender, string filename, AcroPDDoc acroPDDoc = null )
    {
      bool retVal = false;
      if ( null == acroPDDoc )
        return true;
      try
      {
        var props = new WMailFileProperties
        {
          DocumentId = ID,
          SenderId = sender.id,
          SenderEmail = sender.email,
          Database = Database
        };
        if (acroPDDoc.Open( filename ) )
        {
          object jsObj = acroPDDoc.GetJSObject();
          // The JavaScript object's dynamicXFAForm property is read through late-bound reflection.
          // Dynamic XFA forms are left unchanged and only logged.
          bool isNotXFAForm = !( bool )jsObj.GetType().InvokeMember
              ( "dynamicXFAForm", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty,
                null, jsObj, null );
          if ( isNotXFAForm )
          {
            // The record list lives as text under the IMAN_SMARTDOC info key. Old entries matching
            // this record are removed before the new one, stamped with the current UTC time, is
            // added.
            var tags = SmartPDFDocTags.Create(acroPDDoc.GetInfo( "IMAN_SMARTDOC" ) );
            tags.RemoveAllMatches( props );
            props.LastModified = DateTime.UtcNow;
            tags.Add( props );
            acroPDDoc.SetInfo( "IMAN_SMARTDOC", tags.ToString() );
            // Saves in place over the same file name that was opened.
            acroPDDoc.Save(0, filename );
          }
          else
          {
            Log.Info( filename + " cannot be made as a smart document!" );
          }
          acroPDDoc.Close();
          retVal = true;
        }
      }
      catch ( Exception ex )
      {
        Log.PublishException( ExceptionType.Error, ex,
                              "WMailDocument::PrepareMailPDDoc" );
        retVal = false;
      }
      return retVal;
    }

    /// <summary>
    /// When fileName is in use, it copies the file to a unique temp path and points fileName at the
    /// copy, but only if the copy now exists. It returns the copy path for the caller to delete, or
    /// an empty string when no copy was attempted.
    /// </summary>
    private static string GetNotUsedFilePath( ref string fileName, bool writeAccess )
    {
      string fileToDelete = string.Empty;

      if ( FileUtil.IsInUse( fileName ) )
      {
        fileToDelete = GetUniqueMailFilePath( Path.GetFileNameWithoutExtension( fileName ), Path.GetExtension( fileName ) );
        FileUtil.FileCopy( fileName, fileToDelete, true );
        if ( FileUtil.FileExistResult.fileExisted == FileUtil.FileExists( fileToDelete ) )
        {
          fileName = fileToDelete;
        }
      }
      // Setting FileAttributes.Normal clears every attribute, not only read-only, so the file can
      // be opened for writing.
      if ( writeAccess && FileUtil.IsReadOnly( fileName ) )
      {
        File.SetAttributes( fileName, FileAttributes.Normal );
      }
      return fileToDelete;
    }
  }
}
