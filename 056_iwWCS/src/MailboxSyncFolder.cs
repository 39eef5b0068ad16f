using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.RestServices;
using Interop.MIVONOR;
using dalveMex;
using Microsoft.Win32;

namespace iwWCS
{
  /// <summary>
  /// This object extends MAPIExFolder functionalty to be more specific for MailboxSync activity.
  /// Created to hide interop calls from higher level code. Capable of managing regression activities.
  /// Also is capable of cleaning under-the-hood activities related to MailboxSync.
  /// </summary>
  public sealed class MailboxSyncFolder : IDisposable
  {
    // HELPERS
    MAPIExFolder InternalMapiFolder { get; set; }
    string ScopeFolderEntryiId { get; set; }
    SearchCriteria CurrentSearchCriteria { get; set; }

    /// <summary>
    /// Both the search folder and a scope with an entry id are required.
    /// </summary>
    MailboxSyncFolder(MAPIExFolder folder, MAPIExFolder scope)
    {
      // validate incomming params
      InternalMapiFolder = folder ??
        throw new ArgumentNullException("scope");
      ScopeFolderEntryiId = scope?.EntryId;
      if (ScopeFolderEntryiId == null)
        throw new ArgumentNullException("scope");
    }

    /// <summary>
    /// Gets a MailboxSync half-baked messages.
    /// It is a wrapper over MAPIExFolder.GetItemsFromMBSSearchFoldBasedOnMSGID.
    /// Returned message only contain 'System Properties' of mailboxsync messages,
    /// other props must be obtained through MASS.
    /// </summary>
    /// <returns>The messages.</returns>
    public object GetMessages(string[] msgIds)
    {
            Log.TraceEnter();
            if (Log.IsDebugEnabled)
            {
                Array.ForEach(msgIds, (x) => Log.Debug(x ?? ""));
            }

      var msgs = InternalMapiFolder.GetItemsFromMBSSearchFoldBasedOnMSGID(msgIds);
      // Criteria are checked only after fetching, so a change affects the next call.
      if (IsSearchCriteriaChanged(DateTime.Now, CurrentSearchCriteria))
      {
        var updatedSearchCriteria =
          new SearchCriteria {
            DaysToRgrss = ReadRegressNumOfDays(),
            LastSync = DateTime.Now
          };
        UpdateSearchCriteria(updatedSearchCriteria);
      }
            Log.TraceExit();
            return msgs;
    }

        /// <summary>
        /// Gets a MailboxSync half-baked messages.
        /// It is a wrapper over MAPIExFolder.GetItemsFromMBSSearchFoldBasedOnSubAndSender.
        /// Returned message only contain 'System Properties' of mailboxsync messages,
        /// other props must be obtained through MASS.
        /// </summary>
        /// <returns>The messages.</returns>
        public object GetMessages(IWEmailProfile[] candidates)
        {
            Log.TraceEnter();
            if (candidates == null)
            {
                throw new ArgumentNullException("candidates");
            }

            var subnsend = new List<string>();
            // convert candidates to a list of subject and sender
            Array.ForEach(candidates,
              (x) => {
                // Candidates with no sender are skipped; entries are "subject,first sender
                // address".
                if ((x.From?.Length ?? 0) > 0)
                {
                    subnsend.Add($"{x.Subject},{x.From[0].Address}");
                    Log.Debug($"ID = {x.ID}, \"{x.Subject}\", {x.From[0].Address}, {x.SentDate}, {x.HasAttachment}");
                }
              });

            var msgs = InternalMapiFolder.GetItemsFromMBSSearchFoldBasedOnSubAndSender(subnsend.ToArray());
            Log.TraceExit();
            return msgs;
        }

        void UpdateSearchCriteria(object input)
    {
      try
      {
        // The stored and in-memory criteria change only after the folder accepts the new setting.
        if (input is SearchCriteria criteria)
        {
          // setting mailboxsync criteria
          InternalMapiFolder.SetMailboxSyncSearchCriteria
            (criteria.DaysToRgrss, ScopeFolderEntryiId);

          // updates current search criteria
          WriteSearchCriteria(criteria);
          CurrentSearchCriteria = criteria;
        }
      }
      catch (Exception exc)
      {
        // Failures are published, not thrown; the old criteria stay current.
        WProdCloudLog.PublishException
          (ExceptionType.Functional, exc, "failed to set search criteria");
      }
    }
    static int ReadRegressNumOfDays() => ConfigFileReader.RegressNumOfDaysMailboxSync;

    #region Persistance logic
    /// <summary>
    /// A missing or empty registry value yields no criteria, which Create treats as first use.
    /// </summary>
    static object ReadSearchCriteria() =>
      WRestJsonConvert.FromJsonString<SearchCriteria>
      (RegistryHandler.GetStringValue
       (Registry.CurrentUser, KEY_WCS_CONFIG, KEY_SEARCH_CRITERIA, string.Empty));

    static void WriteSearchCriteria(object input)
    {
      if (input is SearchCriteria criteria)
      {
        var data = WRestJsonConvert.ToJsonString(criteria);
        RegistryHandler.SetStringValue(KEY_WCS_CONFIG, KEY_SEARCH_CRITERIA, data);
      }
    }
    #endregion

    static bool IsSearchCriteriaChanged(DateTime now, object input)
    {
      var result = false;
      if (input is SearchCriteria criteria)
      {
        // No need to take (DateTime.Now.Monthday - criteria.LastSync.Monthday)
        // because the smallest reqression interval should not be lesser than 7 days.
        TimeSpan tDelta = now - criteria.LastSync;
        // Rebuilds when the regress days setting differs, 14 days have passed, or 7 days have
        // passed on a weekend; for example, 9 days since the last sync on a Saturday triggers it.
        if (criteria.DaysToRgrss != ReadRegressNumOfDays() ||
            tDelta.TotalDays >= 14 ||
            tDelta.TotalDays >= 7 && IsWeekend(now))
          result = true;
      }
      return result;
    }

    static bool IsWeekend(DateTime dt) => dt.DayOfWeek == DayOfWeek.Sunday ||
      dt.DayOfWeek == DayOfWeek.Saturday;

    #region disposable pattern
    public void Dispose()
    {
      // Detaches the interop folder; later calls on this instance will fail.
      InternalMapiFolder?.Detach();
      InternalMapiFolder = null;
    }
    #endregion

    #region public initializers

    /// <summary>
    /// Settable factory; returns null when creation or setup fails, after publishing the error.
    /// </summary>
    public static Func<MAPIExFolder, MAPIExFolder, MailboxSyncFolder>
      Create
    { get; set; } = (parent, scope) =>
    {
      try
      {
        var folder =
          parent.CreateFolder
                (FOLDER_SEARCH_NAME, FOLDER_SEARCH);

        object criteria;
        // Stored criteria are reused so the LastSync date survives restarts.
        if ((criteria = ReadSearchCriteria() as SearchCriteria) == null)
        {
          criteria = new SearchCriteria {
            DaysToRgrss = ReadRegressNumOfDays(),
            LastSync = DateTime.Now
          };
          WriteSearchCriteria(criteria);
        }
        folder.SetMailboxSyncSearchCriteria
          ((criteria as SearchCriteria).DaysToRgrss, scope.EntryId);

        return new MailboxSyncFolder(folder, scope) {
          CurrentSearchCriteria = (SearchCriteria)criteria
        };
      }
      catch (Exception exc)
      {
        WProdCloudLog.PublishException
          (ExceptionType.Functional, exc,
           $"MailboxSyncFolder.Create() failed");
      }
      return default(MailboxSyncFolder);
    };
    #endregion

    #region fields
    /// <summary>
    /// Folder type passed to CreateFolder when the search folder is created.
    /// </summary>
    const int FOLDER_SEARCH = 2;
    const string FOLDER_SEARCH_NAME = "WCSE_SFMailboxSync";
    const string KEY_WCS_CONFIG = @"SOFTWARE\daldaTia\Work\10.0\WCS\Config";
    const string KEY_SEARCH_CRITERIA = "MailboxSyncSearchCriteria";
    #endregion
  }
}
