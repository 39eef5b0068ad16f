/*
 * Holds the state of one pending document as a plain IPendingFile record: each property reads and
 * writes its own backing field with no checks or side effects. A new instance starts with zero
 * close attempts, every flag false and no name.
 */
using Com.daldaTia.WorkOfficeAddIn.Interfaces;

namespace Com.daldaTia.WorkOfficeAddIn
{
   internal class PendingDoc : IPendingFile
   {
      int _closeAttempts = 0;
      /// <summary>
      /// Stays null until FullName is assigned.
      /// </summary>
      string _fullName;
      bool _readOnly = false;
      bool _syncFileModifyTime=false;
      bool _forceAutoversionAfterClose = false;
      bool _newVersionOrDocument = false;
      bool _resetClipboard = false;

      /// <summary>
      /// Being internal, this counter is reachable only inside this assembly, and nothing here
      /// increments it, so callers must set each new count.
      /// </summary>
      internal int CloseAttempts
      {
         set { _closeAttempts = value; }
         get { return _closeAttempts; }
      }
      public string FullName { get { return _fullName; } set { _fullName = value; } }
      public bool ReadOnly { get { return _readOnly; } set { _readOnly = value; } }
      public bool SyncFileModifyTime { get { return _syncFileModifyTime; } set { _syncFileModifyTime = value; } }
      public bool ForceAutoversionAfterClose { get { return _forceAutoversionAfterClose; } set { _forceAutoversionAfterClose = value; } }
      public bool NewVersionOrDocument {
         get { return _newVersionOrDocument; } set { _newVersionOrDocument = value; }
      }

      public bool ResetClipboard
      {
         get { return _resetClipboard; } set { _resetClipboard = value; }
      }
   }

}
