/*
 * Builds the JSON body sent when a document profile is saved or updated, builds query strings for
 * request URLs, and sends PUT requests that carry an authentication token cookie.
 * CreateJsonFromDocObject passes each document attribute through the SetStringProp,
 * SetDateTimeProp and SetBoolProp helpers. It then adds trustee lists, audit data and checkout
 * data, depending on the save disposition and the lock option. The AddQueryStringItem helpers
 * share a caller-owned string and a first-item flag passed by ref: the first item written starts
 * the string with a question mark, and later items append with an ampersand. ExecuteHttpPutRequest
 * sends the token that GetTokenFromCookie stores, and on a 401 it clears that token, calls Relogin
 * and retries on a cloned request.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace DaldaTia.Server.Rest.Service
{
  public partial class iClientV2 : IiClientV2
  {
    #region "Internal members"


    /// <summary>
    /// Returns one compact JSON object. A doc_profile object holds the document attributes, and the
    /// trustees, reserved number, audit, warnings flag and checkout fields follow at the top level.
    /// An attribute is written only when the document returns a non-null value for it, so absent
    /// fields are left out rather than sent as null. A null document returns an empty string before
    /// any logging or writer setup.
    /// </summary>
    private string CreateJsonFromDocObject(IWDocument docprofile,
                                          IWEnumSaveDisposition saveDisposition,
                                          IWEnumFileLockOption lockOption,
                                          bool allowBlankField,
                                          string auditComments,
                                          string filePath = null)
    {
      if (docprofile == null) return string.Empty;

      Log.TraceEnter();

      DateTime dtStart = DateTime.Now;

      // Set only when the default security reads private in any letter case and the document has a
      // FileAsPrivate additional property. It later decides whether empty trustee arrays are
      // written for a document that has no ACL entries.
      bool isPrivateFile = false;

      // The writer feeds a StringWriter, so the finished text can be read back from sr once the
      // outer object is closed. Formatting.None keeps the whole body on one line.
      StringWriter sr = new StringWriter(new StringBuilder());
      JsonWriter writer = new JsonTextWriter(sr);
      writer.Formatting = Newtonsoft.Json.Formatting.None;

      writer.WriteStartObject();
      writer.WritePropertyName("doc_profile");
      writer.WriteStartObject();

      // A size taken from disk is added only when a path is given and the file exists at that
      // moment; otherwise it is left out with no error.
      if (filePath != null && File.Exists(filePath))
      {
        // 2012-06-16, file size.
        var fileInfo = new FileInfo(filePath);
        writer.WritePropertyName("size");
        writer.WriteValue(fileInfo.Length);
      }

      // 1, 2
      SetStringProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_AUTHOR, "author", docprofile);
      SetStringProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_SCLASS, "class", docprofile);
      // Comment is written even when blank, so an emptied comment reaches the body as an empty
      // string instead of being omitted.
      SetStringProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_COMMENT, "comment", docprofile, true); // allow blank field
      SetDateTimeProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_CREATED, "create_date", docprofile);

      // custom string (without currency and formula)
      int sequence = 1;
      // sequence numbers the JSON labels, not the enum values. The 20 string fields become custom1
      // to custom20, the 4 date fields custom21 to custom24, the 4 booleans custom25 to custom28
      // and the 2 formula fields custom29 and custom30. The loops need each enum range to be
      // contiguous. custom31 is written separately and uses the caller's allowBlankField flag.
      for (int i = (int)WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_CUSTOM1; i <=  (int)WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_CUSTOM20; i++)
      {
        SetStringProp(writer, (WSProfileAttributeID)i, String.Format("custom{0}", sequence++), docprofile);
      }
      // custom datetime
      for (int i = (int)WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_CUSTOM21; i <= (int)WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_CUSTOM24; i++)
      {
        SetDateTimeProp(writer, (WSProfileAttributeID)i, String.Format("custom{0}", sequence++), docprofile);
      }
      // custom boolean
      for (int i = (int)WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_CUSTOM25; i <= (int)WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_CUSTOM28; i++)
      {
        SetBoolProp(writer, (WSProfileAttributeID)i, String.Format("custom{0}", sequence++), docprofile);
      }
      // custom formula
      for (int i = (int)WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_CUSTOM29; i <= (int)WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_CUSTOM30; i++)
      {
        SetStringProp(writer, (WSProfileAttributeID)i, String.Format("custom{0}", sequence++), docprofile);
      }
      // custom currency
      SetStringProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_CUSTOM31, String.Format("custom{0}", 31), docprofile, allowBlankField);

      // 19, 20
      SetStringProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_DATABASE, "database", docprofile);
      SetStringProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_DEFSECURITY, "default_security", docprofile);

      var defaultSecurity = docprofile.DefaultSecurity;
      // The check reads DefaultSecurity from the document object itself, not from the attribute
      // value written just above. ToLower makes Private or PRIVATE match as well.
      if (!string.IsNullOrEmpty(defaultSecurity) && defaultSecurity.ToLower() == "private" && docprofile.AdditionalProperties.ItemByName("FileAsPrivate") != null)
      {
        isPrivateFile = true;
      }

      SetStringProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_NAME, "name", docprofile);

      // When the save creates a new version or a new document, the number, edit date and profile
      // edit date are left out of the body. Any other disposition sends them.
      if (saveDisposition != IWEnumSaveDisposition.IWEnumSD_SAVE_NEW_VERSION && saveDisposition != IWEnumSaveDisposition.IWEnumSD_SAVEAS_NEW_DOCUMENT)
      {
        // for document version, WS API 5.4 will not update document number.
        // set anyway here, always available for following changes.
        SetStringProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_DOCNUM, "document_number", docprofile);
        // for document version, WS API 5.4 cannot update version with edited, revised date.
        SetDateTimeProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_EDITED, "edit_date", docprofile);
        SetDateTimeProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_REVISE_PROFILE, "edit_profile_date", docprofile); // no revised with edited, it will all change.
      }

      // Extension is sent even when blank, so an empty extension is written as an empty string.
      SetStringProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_EXTENSION, "extension", docprofile, true); // allow blank field

      // 5.4 file created date/time
      SetDateTimeProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_FILE_CREATED_DATE, "file_create_date", docprofile);
      SetDateTimeProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_FILE_REVISED_DATE, "file_edit_date", docprofile);


      // schema 3.0.67.17  2015-07-17  fast encrypt
      if (docprofile.HasAttachment)
      {
        // has_attachment is only ever written as true; a document without an attachment simply has
        // no such property.
        writer.WritePropertyName("has_attachment");
        writer.WriteValue(true);
      }

      if (!string.IsNullOrEmpty(docprofile.content_type))
      {
        writer.WritePropertyName("content_type");
        writer.WriteValue(docprofile.content_type);
      }


      // Same disposition test as above plus a non-empty ID, so the document's own id, and its
      // indexable and iwl values, are sent only when an existing document is updated.
      if (saveDisposition != IWEnumSaveDisposition.IWEnumSD_SAVE_NEW_VERSION && saveDisposition != IWEnumSaveDisposition.IWEnumSD_SAVEAS_NEW_DOCUMENT && !string.IsNullOrEmpty(docprofile.ID))
      {
        writer.WritePropertyName(JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID);
        writer.WriteValue(docprofile.ID);

        if (docprofile.Indexable)
        {
          writer.WritePropertyName("indexable");
          writer.WriteValue(true);
        }

        if (!string.IsNullOrEmpty(docprofile.IWL))
        {
          writer.WritePropertyName("iwl");
          writer.WriteValue(docprofile.IWL);
        }
      }


      // This changes the caller's document: an empty Operator is filled with UserID, which is the
      // login user's id, or an empty string when no user is logged in.
      if (string.IsNullOrEmpty(docprofile.Operator)) docprofile.Operator = UserID;

      SetStringProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_OP, "operator", docprofile);
      SetStringProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_SIZE, "size", docprofile, true);
      SetStringProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_SUBCLASS, "sub_class", docprofile);
      // The subclass value is written twice, under sub_class and under subclass, with the same
      // content.
      SetStringProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_SUBCLASS, "subclass", docprofile); // follow web service API standard
      SetStringProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_TYPE, "type", docprofile);

      // 2012-07-03, fix profile update, revision number.
      if (saveDisposition != IWEnumSaveDisposition.IWEnumSD_SAVE_NEW_VERSION && saveDisposition != IWEnumSaveDisposition.IWEnumSD_SAVEAS_NEW_DOCUMENT)
      {
        // Version follows the same rule as document_number: it is sent only when the save neither
        // creates a new version nor saves as a new document.
        SetStringProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_VERSION, "version", docprofile);
      }

      SetStringProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_MSG_ID, "msg_id", docprofile);
      SetDateTimeProp(writer, WSProfileAttributeID.WS_FIELD_ID_ATTRIBUTE_SENT_DATE, "sent_date", docprofile);

      // Closes doc_profile; every property written after this sits at the top level of the request
      // object.
      writer.WriteEndObject();

      // Entries are split by type. Only a type equal to user, ignoring case, goes to
      // user_trustees. Every other type, including a null or empty one, goes to group_trustees.
      if (docprofile.documentSecurity != null && docprofile.documentSecurity.Count > 0)
      {
        WACLs users = new WACLs();
        WACLs groups = new WACLs();   // include system prototype user and user group
        foreach (WACL acl in docprofile.documentSecurity)
        {
          if (String.Compare(acl.type, "user", true) == 0)
          {
            users.Add(acl);
          }
          else
          {
            groups.Add(acl);
          }
        }


        // users
        if (users.Count > 0)
        {
          // Each trustee becomes an object holding its id and access level. An empty list is left
          // out entirely, so a document with only group entries gets no user_trustees property.
          writer.WritePropertyName("user_trustees");
          writer.WriteStartArray();
          foreach (WACL acl in users)
          {
            writer.WriteStartObject();
            writer.WritePropertyName(JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID);
            writer.WriteValue(acl.id);
            writer.WritePropertyName("access");
            writer.WriteValue(acl.access_level);
            writer.WriteEndObject();
          }
          writer.WriteEndArray();
          users.Clear();
        }

        // groups includes system prototype user and user group
        if (groups.Count > 0)
        {
          writer.WritePropertyName("group_trustees");
          writer.WriteStartArray();
          foreach (WACL acl in groups)
          {
            writer.WriteStartObject();
            writer.WritePropertyName(JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID);
            writer.WriteValue(acl.id);
            writer.WritePropertyName("access");
            writer.WriteValue(acl.access_level);
            writer.WriteEndObject();
          }
          writer.WriteEndArray();
          groups.Clear();
        }
      }
      else if (isPrivateFile)
      {
        // A private-file document with no ACL entries gets both trustee arrays sent empty instead
        // of omitted.
        AddEmptyACLs(writer);
      }

      // The reserved document number and the audit block apply only when the save creates a new
      // version or a new document.
      if (saveDisposition == IWEnumSaveDisposition.IWEnumSD_SAVE_NEW_VERSION || saveDisposition == IWEnumSaveDisposition.IWEnumSD_SAVEAS_NEW_DOCUMENT)
      {
        // 2012-05-16, reserved doc number and audit, 4.2.737.2
        if (!string.IsNullOrEmpty(docprofile.VirtualID))
        {
          if (saveDisposition == IWEnumSaveDisposition.IWEnumSD_SAVEAS_NEW_DOCUMENT)
          {
            // Regex.Match returns the first run of digits that follows an exclamation mark: a
            // VirtualID of a!123!45 yields 123. Groups.Count - 1 selects the single capture group.
            // A digit run too long for a long makes ChangeType throw OverflowException.
            Match m = Regex.Match(docprofile.VirtualID, @"!([0-9]+)");// last number
            if (m.Success)
            {
              writer.WritePropertyName("reserved_doc_num");
              writer.WriteValue((long)Convert.ChangeType(m.Groups[m.Groups.Count - 1].Value, typeof(long)));
            }
          }
        }

        // Audit is written only when AdditionalProperties holds an item named by the
        // related-documents id label. The activity code tells save-as-new apart from a new
        // version.
        if (docprofile.AdditionalProperties != null && docprofile.AdditionalProperties.ItemByName(JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID) != null)
        {
          writer.WritePropertyName("audit");
          writer.WriteStartObject();
          writer.WritePropertyName("activity_code");

          if (saveDisposition == IWEnumSaveDisposition.IWEnumSD_SAVEAS_NEW_DOCUMENT)
            writer.WriteValue(IWDocumentHistoryType.IWDHT_CheckInAsNew);
          else
            writer.WriteValue(IWDocumentHistoryType.IWDHT_CheckInAsNewVersion);

          writer.WritePropertyName("application");
          // Application is the current process name in upper case, and location is this machine's
          // name; both come from the running client, not from the document.
          writer.WriteValue(Process.GetCurrentProcess().ProcessName.ToUpper());
          writer.WritePropertyName("location");
          writer.WriteValue(Environment.MachineName);

          if (!string.IsNullOrEmpty(auditComments))
          {
            writer.WritePropertyName(JSON_FIELD_LABEL_RELATED_DOCUMENTS_COMMENTS);
            writer.WriteValue(auditComments);
          }
          writer.WriteEndObject();
        }
      }


      // after 5.4, has ignore required and disabled fields in workspace setting, allow script update profile and save document with the warnings.
      writer.WritePropertyName("warnings_for_required_and_disabled_fields");
      // Always sent, for every disposition and lock option.
      writer.WriteValue(true);

      // Versioning with "keep locked", "SaveDocumentWithOptions" does not support "keep checked out"
      // 2012-08-06 sometimes, version app fail because cannot create checkout table for the version but it can't tell which app check out the document, we only allow work version for the save as document, because we need to double check checkout document option for version profile.
      if (lockOption == IWEnumFileLockOption.IWEnumFLO_CHK_OUT_THIS && !string.IsNullOrEmpty(docprofile.checkout_path))
      {
        // The checkout fields are written only when the lock option is IWEnumFLO_CHK_OUT_THIS and
        // checkout_path is non-empty; in every other case none of them appear.
        writer.WritePropertyName("keep_locked");
        writer.WriteValue(true);

        writer.WritePropertyName("path");
        // actually checkout path is only available for save as document
        if (!string.IsNullOrEmpty(docprofile.checkout_path))
        {
          if (FileUtil.IsTempFile(docprofile.checkout_path))
          {
            // A temp path keeps its name but swaps .tmp for the document extension, so
            // C:\work\a.tmp with DocExtension docx becomes C:\work\a.docx. Replace changes every
            // occurrence of .tmp in the path, not only the last one.
            var checkoutPath = docprofile.checkout_path.Replace(".tmp", "." + docprofile.DocExtension);
            writer.WriteValue(checkoutPath);
          }
          else
          {
            writer.WriteValue(docprofile.checkout_path); // no suggestion to return .tmp extension.
          }
        }
        else
        {
          if (FileUtil.IsTempFile(docprofile.FilePath))
          {
            var checkoutPath = docprofile.FilePath.Replace(".tmp", "." + docprofile.DocExtension);
            writer.WriteValue(checkoutPath);
          }
          else
          {
            writer.WriteValue(docprofile.FilePath);
          }
        }

        // Location falls back to this machine's name when the document has no checkout location.
        if (!string.IsNullOrEmpty(docprofile.checkout_location))
        {
          writer.WritePropertyName("location");
          writer.WriteValue(docprofile.checkout_location);
        }
        else
        {
          writer.WritePropertyName("location");
          writer.WriteValue(Environment.MachineName);
        }

        // only set DueDate when available.
        // 3.0.67.5, checkout, check-in, check-out again, due date empty => DoctsDueDate : 1899-12-31T00:00:00Z
        // server failed to set checkout due date, so does not bring DocCheckOutDueDate.
        if (docprofile.checkout_due_date != DateTime.MinValue && docprofile.checkout_due_date != DateTime.MaxValue && docprofile.checkout_due_date != SqlDateTime.MinValue && docprofile.checkout_due_date != SqlDateTime.MaxValue && docprofile.checkout_due_date.Year > 1899)
        {
          // The due date is written only when it is a real date. The DateTime and SqlDateTime
          // bounds, and any year up to 1899, are treated as unset.
          writer.WritePropertyName("due_date");
          // 4.1.298 format DATE for UTC2000 or above
          writer.WriteValue(MiscUtility.ToUTCFormat(docprofile.checkout_due_date));
        }

        // checkout_date uses the same unset tests as the due date before it is formatted as UTC.
        if (docprofile.checkout_date != DateTime.MinValue && docprofile.checkout_date != DateTime.MaxValue && docprofile.checkout_date != SqlDateTime.MinValue && docprofile.checkout_date != SqlDateTime.MaxValue && docprofile.checkout_date.Year > 1899)
        {
          writer.WritePropertyName("checkout_date");
          // 4.1.298 format DATE for UTC2000 or above
          writer.WriteValue(MiscUtility.ToUTCFormat(docprofile.checkout_date));
        }

        if (!string.IsNullOrEmpty(docprofile.checkout_comments))
        {
          writer.WritePropertyName(JSON_FIELD_LABEL_RELATED_DOCUMENTS_COMMENTS);
          writer.WriteValue(docprofile.checkout_comments);
        }
      }

      writer.WriteEndObject();
      // Read after the outer object has ended, so the string holds the complete body.
      string strJSON = sr.ToString();
      writer.Close();

      // The elapsed build time is logged in milliseconds.
      Log.TraceExit(string.Format("time : {0} ms.", (DateTime.Now - dtStart).TotalMilliseconds));
      return strJSON;
    }

    /// <summary>
    /// Writes both trustee properties as empty arrays. The writer must be inside an object, at a
    /// point where a property name is expected.
    /// </summary>
    protected void AddEmptyACLs(JsonWriter writer)
    {
      writer.WritePropertyName("user_trustees");
      writer.WriteStartArray();
      writer.WriteEndArray();

      writer.WritePropertyName("group_trustees");
      writer.WriteStartArray();
      writer.WriteEndArray();
    }

    /// <summary>
    /// Writes the value formatted by MiscUtility.ToUTCFormat only when it is non-null and its date
    /// part lies strictly inside the SqlDateTime range. A value that is not a boxed DateTime fails
    /// the cast with InvalidCastException. That exception is logged and the property skipped, so
    /// one bad attribute does not stop the rest of the body.
    /// </summary>
    private void SetDateTimeProp(JsonWriter writer, WSProfileAttributeID profid, string propname, IWDocument wdoc)
    {
      if (wdoc.GetAttributeValueByID(profid) != null)
      {
        try
        {
          // The attribute is looked up a second time here, after the null test above.
          DateTime datetimevalue = (DateTime)wdoc.GetAttributeValueByID(profid); // 2015-11-29 fix conversion failure for NULL datetimeselector custom / system property.
          if (datetimevalue.Date != DateTime.MinValue && datetimevalue.Date != DateTime.MaxValue && datetimevalue.Date != SqlDateTime.MinValue && datetimevalue.Date != SqlDateTime.MaxValue && datetimevalue.Date > SqlDateTime.MinValue && datetimevalue.Date < SqlDateTime.MaxValue)
          {
            writer.WritePropertyName(propname);
            // 4.1.298 format DATE for UTC2000 or above
            writer.WriteValue(MiscUtility.ToUTCFormat(datetimevalue));
          }
        }
        catch (Exception e)
        {
          Log.PublishException(ExceptionType.EXCEPTION_ERROR, e);
        }
      }
    }

    /// <summary>
    /// Overload that leaves out a blank value.
    /// </summary>
    private void SetStringProp(JsonWriter writer, WSProfileAttributeID profid, string propname, IWDocument wdoc)
    {
      SetStringProp(writer, profid, propname, wdoc, false);
    }

    /// <summary>
    /// Writes the ToString text when it is non-empty. An empty text is written as an empty string
    /// only when allowBlankField is true. A null attribute is never written.
    /// </summary>
    private void SetStringProp(JsonWriter writer, WSProfileAttributeID profid, string propname, IWDocument wdoc, bool allowBlankField)
    {
      if (wdoc.GetAttributeValueByID(profid) != null)
      {
        string strValue = wdoc.GetAttributeValueByID(profid).ToString();
        if (!String.IsNullOrEmpty(strValue))
        {
          writer.WritePropertyName(propname);
          writer.WriteValue(strValue);
        }
        else if (allowBlankField) // allow blank field, empty string, such as Author and Comment.
        {
          writer.WritePropertyName(propname);
          writer.WriteValue("");
        }
      }
    }

    /// <summary>
    /// Writes the attribute value as returned, for a non-null value. The bool conversion runs
    /// first, so a value that Convert cannot turn into a bool throws InvalidCastException or
    /// FormatException, and nothing in this method catches it.
    /// </summary>
    private static void SetBoolProp(JsonWriter writer, WSProfileAttributeID profid, string propname, IWDocument wDoc)
    {
      if (wDoc.GetAttributeValueByID(profid) != null)
      {
        var v = wDoc.GetAttributeValueByID(profid);
        if (v != null)
        {
          var b = (bool)Convert.ChangeType(v, typeof(bool));
          writer.WritePropertyName(propname);
          writer.WriteValue(v);
        }
      }
    }

    // QueryString helper functions

    private void AddQueryStringItemBool(ref string strQS, ref bool bFirst, string strName, bool bValue)
    {
      // A bool is always added, as lower-case true or false. When bFirst is true, strQS is
      // replaced rather than appended to. Starting with bFirst true, adding recursive=false then
      // latest=true gives ?recursive=false&latest=true.
      if (!bValue)
      {
        if (bFirst)
        {
          strQS = "?" + strName + "=false";
          bFirst = false;
        }
        else
        {
          strQS = strQS + "&" + strName + "=false";
        }
      }
      else
      {
        if (bFirst)
        {
          strQS = "?" + strName + "=true";
          bFirst = false;
        }
        else
        {
          strQS = strQS + "&" + strName + "=true";
        }
      }
    }


    private void AddQueryStringItemLong(ref string strQS, ref bool bFirst, string strName, long lValue)
    {
      // Only positive values are added. Zero and negatives are skipped and bFirst is left
      // unchanged, so the next item written can still become the first.
      if (lValue > 0)
      {
        if (bFirst)
        {
          strQS = "?" + strName + "=" + lValue.ToString();
          bFirst = false;
        }
        else
        {
          strQS = strQS + "&" + strName + "=" + lValue.ToString();
        }
      }
    }


    private void AddQueryStringItemString(ref string strQS, ref bool bFirst, string strName, string strValue)
    {
      // Null or empty values are skipped. The value goes in as given, with no URL encoding, so
      // spaces or ampersands in it pass through unchanged.
      if (strValue != null && strValue.Length > 0)
      {
        if (bFirst)
        {
          strQS = "?" + strName + "=" + strValue;
          bFirst = false;
        }
        else
        {
          strQS = strQS + "&" + strName + "=" + strValue;
        }
      }
    }

    // e.g. profilefields = "document_number,custom1,custom2,custom3,custom4,custom5,custom6"
    private void AddQueryStringItem(ref string strQS, ref bool bFirst, string strName, object aValue)
    {
      // Only null adds nothing. Any other value, even one that ends up as empty text, still adds
      // name= to the string.
      if (aValue == null) return;

      if (strQS == null) strQS = "";

      string strAllProfileFields = string.Empty;

      List<string> profFields = null;
      // Convert.ChangeType succeeds here only when the value's type is exactly List<string>,
      // because a list does not implement IConvertible. The empty catch turns a failure into null,
      // so the ArrayList form is tried next.
      try { profFields = Convert.ChangeType(aValue, typeof(List<string>)) as List<string>; }
      catch { }

      if (profFields != null && profFields.Count > 0)
      {
        for (int i = 0; i < profFields.Count; i++)
        {
          string strProfileField = profFields[i];

          // A null or empty entry ends the join and drops every later entry: document_number,
          // null, custom1 yields document_number.
          if (string.IsNullOrEmpty(strProfileField))
            break;

          if (!string.IsNullOrEmpty(strAllProfileFields))
            strAllProfileFields += ",";

          strAllProfileFields += strProfileField;
        }
      }
      else
      {
        ArrayList arr = null;
        try { arr = Convert.ChangeType(aValue, typeof(ArrayList)) as ArrayList; }
        catch { }

        // The same join is applied to an ArrayList. An entry that is not a string becomes null
        // through as and ends the join there.
        if (arr != null && arr.Count > 0)
        {
          for (int i = 0; i < arr.Count; i++)
          {
            string strProfileField = arr[i] as string;

            if (string.IsNullOrEmpty(strProfileField))
              break;

            if (!string.IsNullOrEmpty(strAllProfileFields))
              strAllProfileFields += ",";

            strAllProfileFields += strProfileField;
          }
        }
        else
        {
          // Any other value goes through IConvertible. A string passes through and a number
          // becomes its text. A value that cannot convert, such as an empty List<string>, leaves
          // the field empty and adds name=.
          try { strAllProfileFields = Convert.ChangeType(aValue, typeof(string)) as string; }
          catch { }
        }
      }

      if (bFirst)
      {
        strQS = "?" + strName + "=" + strAllProfileFields;
        bFirst = false;
      }
      else
      {
        strQS = strQS + "&" + strName + "=" + strAllProfileFields;
      }
    }

    /// <summary>
    /// LogResponseErrorMsg
    /// </summary>
    /// <param name="e">e</param>
    /// <returns>int</returns>
    private int LogResponseErrorMsg(WebException e)
    {
      // do not invoke Log.TraceEnter here

      if (e == null) return 0;
      // Returns 1 only when the error body was read and logged at Info level with its status code.
      // A missing exception or response, a 401, or any failure while reading returns 0.
      if (e.Response == null) return 0;

      // The cast expects an HttpWebResponse.
      HttpStatusCode statusCode = ((HttpWebResponse)e.Response).StatusCode;
      if (statusCode == HttpStatusCode.Unauthorized)
        return 0;

      try
      {
        Stream receiveStream = e.Response.GetResponseStream();

        if (receiveStream != null)
        {
          // Disposing the reader also closes the response stream.
          using (StreamReader sr = new StreamReader(receiveStream))
          {
            string response = sr.ReadToEnd();   // expected JSON format
            Log.Info(string.Format("({0}) : {1}", statusCode, response));
            return 1;
          }
        }
      }
      catch { }

      return 0;
    }
    #endregion

    #region "Public Properties / Methods"

    public string RestUrl
    {
      get { return m_strBaseUrl; }
      set { m_strBaseUrl = value; }
    }

    public string RestHostUrl
    {
      // Derived from RestUrl through UrlUtil.GetHostUrl on every read; nothing is cached.
      get { return UrlUtil.GetHostUrl(RestUrl); }
    }

    public string ServerUrl { get; set; }

    public string CustomerRestEndPoint
    {
      get { return _customerRestEndPoint; }
      set
      {
        // Adds one trailing slash when it is missing, so abc is stored as abc/ and abc/ is kept as
        // it is. Null and empty values are stored as given.
        if (!String.IsNullOrEmpty(value) && !value.EndsWith("/"))
        {
          _customerRestEndPoint = value + "/";
        }
        else
        {
          _customerRestEndPoint = value;
        }
      }
    }

    public object Token
    {
      get { return m_strToken; }
      set { m_strToken = value; }
    }

    public string ExtensionID
    {
      get { return _extensionID; }
      // Write-once: while a non-empty ID is stored, every later assignment is ignored.
      set { if (string.IsNullOrEmpty(_extensionID)) _extensionID = value; }
    }

    public DateTime TokenExpires
    {
      get { return m_dtTokenExpires; }
      set { m_dtTokenExpires = value; }
    }
    public string UserID
    {
      get
      {
        // Empty when no user is logged in. CreateJsonFromDocObject uses this as the fallback
        // operator.
        IWUser user = LoginUser;
        if (user != null) return user.user_id;
        return string.Empty;
      }
    }

    public string CustomerID
    {
      get { return _customerID; }
      set { _customerID = value; }
    }

    public IWUser LoginUser { get; set; }

    public int LastHttpStatusCode { get { return m_iLastHttpReturnCode; } }

    public string[] Databases
    {
      get
      {
        // Each read copies the stored list into a new string array, so a caller cannot change the
        // stored list through it. ToArray throws InvalidCastException if the list holds anything
        // that is not a string. Null is returned when no list is held.
        if (_aDatabases != null)
        {
          return (string[])_aDatabases.ToArray(typeof(string));
        }
        return null;
      }
    }

    public string[] FarDatabases
    {
      get
      {
        if (_aFarDatabases != null)
        {
          return (string[])_aFarDatabases.ToArray(typeof(string));
        }
        return null;
      }
    }

    public IWEnumLoginType LoginType
    {
      get { return _loginType; }
      set { _loginType = value; }
    }

    public string Domain
    {
      get { return m_strDomain; }
    }

    public int LastErrorCode { get { return m_lastErrorCode; } }

    public string LastError { get { return m_lastError; } }

    public Exception LastException { get { return _lastE; } }

    /// <summary>
    /// Returns false and adds nothing for a request that is not HTTP. Otherwise it sets m_strDomain
    /// on the passed cookie when a domain is known and creates the container only when none exists.
    /// </summary>
    protected bool AddCookie(WebRequest webRequest, Cookie cookie)
    {
      HttpWebRequest httpRequest = webRequest as HttpWebRequest;

      if (httpRequest == null)
        return false;

      if (!string.IsNullOrEmpty(m_strDomain))
        cookie.Domain = m_strDomain;

      if (httpRequest.CookieContainer == null)
        httpRequest.CookieContainer = new CookieContainer();

      httpRequest.CookieContainer.Add(cookie);
      return true;
    }

    public virtual void RefreshToken()
    {
      // Refreshing is a full Relogin.
      Relogin();
    }

    private bool TokenExists()
    {
      // A token counts as present only when it is non-null and its ToString text is non-empty.
      return (m_strToken != null && !string.IsNullOrEmpty(m_strToken.ToString()));
    }

    /// <summary>
    /// TokenExpired
    /// </summary>
    /// <returns>bool</returns>
    public bool TokenExpired()
    {
      // Reports expiry one minute early: with an expiry at 10:00, any check from 9:59 on returns
      // true. No token, or an expiry of DateTime.MinValue, reports not expired.
      bool bResult = false;

      if (TokenExists())
      {
        DateTime currtime = DateTime.Now;
        TimeSpan ts = new TimeSpan(0, 0, 1, 0);  // treat the token as expired 1 min before its expiry time

        if (m_dtTokenExpires != DateTime.MinValue) // always check!! token for "login" does not expire!!
        {
          if (currtime >= m_dtTokenExpires - ts)
          {
            bResult = true;
          }
          else
          {
            bResult = false;
          }
        }
      }
      else
      {
        bResult = false;
      }

      return bResult;
    }

    // 2012-07-08, due to performance, seperate error log out the request parameters
    /// <summary>
    /// ExecuteHttpPutRequest
    /// </summary>
    /// <param name="request">request</param>
    /// <param name="strtext">strtext</param>
    /// <param name="logRequestWhenFailed">logRequestWhenFailed</param>
    /// <returns>JObject</returns>
    protected internal virtual JObject ExecuteHttpPutRequest(WebRequest request, string strtext, bool logRequestWhenFailed = true)
    {
      // Sends strtext as a UTF-8 JSON body and returns the parsed response object. It returns null
      // for an empty body, a missing response stream, or any WebException that is not retried.
      // Only a 401 loops. While s_reloginCount is 5 or less, it is incremented, Relogin runs and a
      // cloned request is sent. Above 5, the counter is set back to 0 and the method gives up.
      Log.TraceEnter();

      DateTime dtStart = DateTime.Now;

      // Error state is cleared once before the first attempt, not again before each retry.
      ClearErrorInfo();

      while (true)
      {
        if (TokenExists())
        {
          // The cookie is added on every pass, so a retry carries the token that Relogin obtained.
          AddCookie(request, new Cookie(REST_X_AUTH_TOKEN, m_strToken.ToString())); // .xxtoken or X - Auth - Token
        }

        string text = "";
        // ContentLength is the byte count of the UTF-8 encoding, not the character count: each é
        // in the text adds one byte more than its single character.
        byte[] parameter = Encoding.UTF8.GetBytes(strtext);

        request.ContentType = CONTENT_TYPE_APPLICATION_JSON;
        request.ContentLength = parameter.Length;
        // OP-ID is set on the request each pass, replacing any value it already carries.
        request.Headers.Set("OP-ID", m_strOpId);

        try
        {
          // Write the parameter content to the request stream
          var stream = request.GetRequestStream();
          stream.Write(parameter, 0, parameter.Length);
          stream.Close();

          // Get response from the server
          HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse();

          // 3.0.50.15, .x-token
          GetTokenFromCookie(webResponse);

          stream = webResponse.GetResponseStream();

          if (stream == null)
          {
            Log.TraceExit("GetResponseStream is null.");
            return null;
          }

          var sr = new StreamReader(stream);
          text = sr.ReadToEnd();
          sr.Close();
          // The status code is recorded only after the body has been read. A null response stream
          // returns before this point, and GetTokenFromCookie has already run by then.
          m_iLastHttpReturnCode = (int)webResponse.StatusCode;
          webResponse.Close();

          // handling empty body
          JObject err = !String.IsNullOrEmpty(text) ? JObject.Parse(text) : null;

          // The parse above accepts only a JSON object. An array or invalid text throws
          // JsonReaderException, which the WebException handler below does not catch.
          Log.Debug(string.Format("time : {0} ms.", (DateTime.Now - dtStart).TotalMilliseconds));
          Log.TraceExit("return : " + JsonConvert.SerializeObject(err, Newtonsoft.Json.Formatting.Indented));

          return err;
        }
        catch (WebException e)
        {
          _lastE = e;

          Log.PublishException(ExceptionType.EXCEPTION_ERROR, e, string.Format("Put request {0}", logRequestWhenFailed ? strtext : ""));
          LogResponseErrorMsg(e);

          // A failure that has no response, such as a timeout, records status 0.
          m_iLastHttpReturnCode = e.Response != null ? (int)((HttpWebResponse)e.Response).StatusCode : 0;
          m_lastError = e.Message;

          if (m_iLastHttpReturnCode == (int)HttpStatusCode.Unauthorized)
          {
            // The request is aborted and the token cleared, and the login type is reset to unknown
            // before Relogin runs.
            request.Abort();
            m_strToken = null; // relogin, avoid 401, new ticket.
            _loginType = IWEnumLoginType.IWEnumLogin_UNKNOWN;

            if (s_reloginCount > 5)
            {
              s_reloginCount = 0;
              break;
            }
            s_reloginCount++;

            Relogin();
            // A retry happens only if Relogin produced a token. The request is cloned because the
            // original has already sent its body and cannot be sent again.
            if (m_strToken != null)
            {
              request = CloneRequest(request);
              continue;
            }
          }

          // Every other WebException, and a failed relogin, ends the loop with a null result.
          break;
        }
      }

      Log.TraceExit(string.Format("no result : url : {0}, time : {1} ms.", strtext, (DateTime.Now - dtStart).TotalMilliseconds));

      return null;
    }

    private static WebRequest CloneRequest(WebRequest request)
    {
      // Copies the method, timeout, credentials, proxy and all unrestricted headers. Restricted
      // headers such as Content-Type and Content-Length are skipped, and ExecuteHttpPutRequest
      // sets both again on each pass. Accept and UserAgent are copied through their properties,
      // and the cookie container object is shared with the original request.
      WebRequest clone = WebRequest.Create(request.RequestUri);
      clone.Method = request.Method;
      clone.Timeout = request.Timeout;
      clone.Credentials = request.Credentials;
      clone.PreAuthenticate = request.PreAuthenticate;
      clone.Proxy = request.Proxy;
      foreach (string name in request.Headers.AllKeys)
      {
        if (!WebHeaderCollection.IsRestricted(name))
          clone.Headers[name] = request.Headers[name];
      }
      HttpWebRequest src = request as HttpWebRequest;
      HttpWebRequest dst = clone as HttpWebRequest;
      if (src != null && dst != null)
      {
        dst.Accept = src.Accept;
        dst.UserAgent = src.UserAgent;
        dst.CookieContainer = src.CookieContainer;
      }
      return clone;
    }

    // iimplauth 1/2
    private void GetTokenFromCookie(WebResponse response)
    {
      // The cast expects an HttpWebResponse. fixCookies fills cookieForTokenSetting, and only a
      // cookie named REST_X_AUTH_TOKEN replaces the stored token and expiry; without it both stay
      // unchanged. A token cookie with no expiry stores DateTime.MinValue, which TokenExpired
      // treats as never expiring.
      HttpWebResponse webResponse = (HttpWebResponse)response;

      Cookie cookieForTokenSetting = new Cookie();
      // refer to cookies.cs in E15, all Restful auth interfaces use this function to collect cookie!!!!
      fixCookies(webResponse, ref cookieForTokenSetting);

      if (cookieForTokenSetting.Name == REST_X_AUTH_TOKEN)
      {
        this.m_strToken = cookieForTokenSetting.Value;
        this.m_dtTokenExpires = cookieForTokenSetting.Expires;
      }
    }
    #endregion
  }
}
