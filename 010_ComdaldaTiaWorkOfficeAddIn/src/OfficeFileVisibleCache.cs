using System;
using System.Collections;
using daldaTia.IWInterfaces;
using daldaTia.Work.Integration.Objects;
using daldaTia.Utilities;

namespace Com.daldaTia.WorkOfficeAddIn
{
  /// <summary>
  /// Tracks open documents by lower-cased full name in two lists, one for documents opened hidden
  /// and one for visible ones.
  /// </summary>
  public class OfficeFileVisibleCache
  {
    #region Private attributes

    // Visibility attribute makes difference between invisible/hidden files.
    private readonly ArrayList _aOpenedHiddenDocument;
    /// <summary>
    /// Entries are strings, not document objects, so lookups compare paths case-insensitively
    /// through ToLowerInvariant.
    /// </summary>
    private readonly ArrayList _aOpenedVisibleDocument;

    #endregion

    #region Constructor

    public OfficeFileVisibleCache()
    {
      _aOpenedHiddenDocument = new ArrayList();
      _aOpenedVisibleDocument = new ArrayList();
    }

    #endregion

    #region Public methods

    /// <summary>
    /// This function deals with the newly opened file, or a newly added new file.
    /// Creates the officedoc as needed and return it
    /// </summary>
    /// <param name="oDoc"></param>
    /// <param name="oApp"></param>
    public IWOfficeDocument OnFileNewOrOpen(object oDoc, object oApp)
    {
      if (oDoc == null)
        throw new ArgumentNullException("oDoc");

      if (oApp == null)
        throw new ArgumentNullException("oApp");

      // Create the doc and add to active opened doc
      IWOfficeDocument officeDocument = WOfficeDocumentFactory.CreateOfficeDocument(oDoc, oApp);
      // Builds a new wrapper on each call; cache membership depends only on FullName, not on
      // wrapper identity.
      OnFileNewOrOpen(officeDocument);
      return officeDocument;
    }

    /// <summary>
    /// This function deals with the newly opened file, or a newly added new file.    
    /// </summary>
    /// <param name="officeDocument"></param>
    public void OnFileNewOrOpen(IWOfficeDocument officeDocument)
    {
      // Remove from cache to resume, in case the doc was been hidden before then.
      // Visibility may have been changed before OnFileNewOrOpen was called
      // E.g., word.Visible = false
      //       application file add to func test.xlsx, OnFileNewOrOpen func test.xlsx
      //       word.Visible = true
      //       OnFileNewOrOpen func test.xlsx
      //       OnFileClosed func test.xlsx (func test.xlsx need to be handled here)
      RemoveCachedFile(officeDocument, null);

      // Push new file to active opened doc
      AddFile2Cache(officeDocument, officeDocument != null ? officeDocument.IsVisible : null);
    }

    /// <summary>
    /// Remove from cache
    /// </summary>
    /// <param name="oDoc"></param>
    /// <param name="oApp"></param>
    public void RemoveCache(object oDoc, object oApp)
    {
      if (oDoc == null)
        throw new ArgumentNullException("oDoc");

      if (oApp == null)
        throw new ArgumentNullException("oApp");

      // Create the doc
      IWOfficeDocument officeDocument = WOfficeDocumentFactory.CreateOfficeDocument(oDoc, oApp);
      RemoveCache(officeDocument);
    }

    /// <summary>
    /// Remove from cache
    /// </summary>
    /// <param name="officeDocument"></param>
    public void RemoveCache(IWOfficeDocument officeDocument)
    {
      // Removes only from the list matching the document's current visibility; a document whose
      // visibility changed since opening stays in the other list.
      RemoveCachedFile(officeDocument, officeDocument != null ? officeDocument.IsVisible : null);
    }

    /// <summary>
    /// Make sure we need to handle the opening file
    /// </summary>
    /// <param name="oDoc"></param>
    /// <param name="oApp"></param>
    /// <returns>if should handle the file</returns>
    public bool ShouldHandleFile(object oDoc, object oApp)
    {
      if (oDoc == null)
        throw new ArgumentNullException("oDoc");

      if (oApp == null)
        throw new ArgumentNullException("oApp");

      // Create the doc
      IWOfficeDocument officeDocument = WOfficeDocumentFactory.CreateOfficeDocument(oDoc, oApp);

      // We need to handle the file if it is not hidden file
      return ShouldHandleFile(officeDocument);
    }

    /// <summary>
    /// Make sure we need to handle the opening file
    /// </summary>
    /// <param name="officeDocument"></param>
    /// <returns>if should handle the file</returns>
    public bool ShouldHandleFile(IWOfficeDocument officeDocument)
    {
      string lcFileName;

      // well, weird, the hidden document passed from word!?
      // Ignore the hidden one
      if (HasHiddenFile(officeDocument, out lcFileName))
      {
        // Reached only for a non-null document, since HasHiddenFile returns false on null.
        Log.Debug("Do not need to handle invisible file '" + officeDocument.FullName + "'.", 0);
        return false;
      }

      // Null documents and documents only in the visible list are handled.
      return true;
    }

    /// <summary>
    /// Clear cache
    /// </summary>
    public void ClearCache()
    {
      _aOpenedHiddenDocument.Clear();
      _aOpenedVisibleDocument.Clear();
    }

    #endregion

    #region Private functions

    /// <summary>
    /// Whether we have the same file in hidden cache, if any, return the file name
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="lcFileName"></param>
    /// <returns></returns>
    private bool HasHiddenFile(IWOfficeDocument doc, out string lcFileName)
    {
      lcFileName = string.Empty;
      if (doc == null)
        return false;

      // A null FullName stores or looks up a null entry, which ArrayList accepts.
      lcFileName = doc.FullName?.ToLowerInvariant();
      return _aOpenedHiddenDocument.Contains(lcFileName);
    }

    /// <summary>
    /// Whether we have the same file in visible cache, if any, return the file name
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="lcFileName"></param>
    /// <returns></returns>
    private bool HasVisibleFile(IWOfficeDocument doc, out string lcFileName)
    {
      lcFileName = string.Empty;
      if (doc == null)
        return false;

      lcFileName = doc.FullName?.ToLowerInvariant();
      return _aOpenedVisibleDocument.Contains(lcFileName);
    }

    private void AddFile2Cache(IWOfficeDocument doc, bool? visible)
    {
      // A null visibility means there is no document, so nothing is added.
      if (doc == null || !visible.HasValue)
        return;

      string lcFileName;

      // Push new file to active opened doc
      if (visible.Value)
      {
        // Prevents duplicates; lcFileName is set by this call before it is added.
        if (HasVisibleFile(doc, out lcFileName))
          return;

        _aOpenedVisibleDocument.Add(lcFileName);
      }
      else
      {
        if (HasHiddenFile(doc, out lcFileName))
          return;

        _aOpenedHiddenDocument.Add(lcFileName);
      }
    }

    /// <summary>
    /// Remove file from cache
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="visible">Bool? flag of visibility. null: remove both cache. true: remove only visible cache. false: remove only hidden cache.</param>
    private void RemoveCachedFile(IWOfficeDocument doc, bool? visible)
    {
      if (doc == null)
        return;

      string lcFileName;

      // Null is passed when opening, so a document reopened after a visibility change is moved to
      // the list matching its new state.
      if (visible == null)
      {
        // Remove from visible cache to resume, in case the doc was been hidden before then.
        // Visibility may have been changed before OnFileClosed was called
        // E.g., word.Visible = false
        //       application file add to func test.xlsx, OnFileNewOrOpen func test.xlsx
        //       word.Visible = true
        //       OnFileNewOrOpen func test.xlsx
        //       OnFileClosed func test.xlsx (func test.xlsx need to be handled here)
        if (HasVisibleFile(doc, out lcFileName))
          _aOpenedVisibleDocument.Remove(lcFileName);

        // Remove from hidden cache to resume, in case the doc was been visible before then.
        // Visibility may have been changed before OnFileClosed was called
        // E.g., word.Visible = false
        //       OnFileNewOrOpen func test.xlsx
        //       word.Visible = true
        //       application close, OnFileClosed func test.xlsx (func test.xlsx need to be removed from hidden cache)
        if (HasHiddenFile(doc, out lcFileName))
          _aOpenedHiddenDocument.Remove(lcFileName);
      }
      else
      {
        if (visible.Value)
        {
          // Remove from visible cache.
          if (HasVisibleFile(doc, out lcFileName))
          {
            _aOpenedVisibleDocument.Remove(lcFileName);
            // We won't remove from hidden cache here as we cannot make sure such file has been in hidden cache
            Log.Debug("Will not handle closing the visible file " + lcFileName + ".", 0);
          }
        }
        else
        {
          // Remove from hidden cache.
          if (HasHiddenFile(doc, out lcFileName))
          {
            _aOpenedHiddenDocument.Remove(lcFileName);
            // We won't remove from visible cache here as we cannot make sure such file has been in visible cache
            Log.Debug("Will not handle closing the hidden file " + lcFileName + ".", 0);
          }
        }
      }
    }
    #endregion
  }
}
