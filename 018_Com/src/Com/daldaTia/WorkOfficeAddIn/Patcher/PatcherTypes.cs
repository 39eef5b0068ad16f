using daldaTia.IWInterfaces;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    /// <summary>Index of each presentation format in the save-as list (see GetPowerPointExtensions).</summary>
    internal enum EnumPpSaveTypes
    {
        POWERPOINT2007FORMATINDEX_PPTX = 0,
        POWERPOINT2007FORMATINDEX_PPTM = 1,
        POWERPOINT2007FORMATINDEX_972003PPT = 2,
        POWERPOINT2016FORMATINDEX_PDF = 3,
        POWERPOINT2016FORMATINDEX_XPS = 4,
        POWERPOINT2007FORMATINDEX_POTX = 5,
        POWERPOINT2007FORMATINDEX_POTM = 6,
        POWERPOINT2007FORMATINDEX_972003POT = 7,
        POWERPOINT2016FORMATINDEX_THMX = 8,
        POWERPOINT2007FORMATINDEX_PPSX = 9,
        POWERPOINT2007FORMATINDEX_PPSM = 10,
        POWERPOINT2007FORMATINDEX_972003SHOW = 11,
        POWERPOINT2007FORMATINDEX_PPAM = 12,
        POWERPOINT2007FORMATINDEX_PPA = 13,
        POWERPOINT2007FORMATINDEX_XML = 14,
        POWERPOINT2007FORMATINDEX_MP4 = 15,
        POWERPOINT2007FORMATINDEX_WMV = 16,
        POWERPOINT2007FORMATINDEX_STRICTOPENXML_PPTX = 17,
    }

    /// <summary>What an open returns: 0 opened, -1 failed, 1 cancelled (as the other patchers' opens).</summary>
    internal enum IWOpenReturnType
    {
        iwOpenSuccess = 0,
        iwOpenFail = -1,
        iwOpenCancel = 1,
    }

    /// <summary>Extra stack frames a trace names; the slow, rarely called methods name themselves.</summary>
    internal enum MethodTraceRange
    {
        SLOW_RARE = 0,
    }

    /// <summary>File-existence results of FileUtil.FileExists.</summary>
    internal enum FilePresent
    {
        InvalidPath = global::daldaTia.Utilities.FileUtil.FileExistResult.invalidPath,
        None = global::daldaTia.Utilities.FileUtil.FileExistResult.fileNotExisted,
        File = global::daldaTia.Utilities.FileUtil.FileExistResult.fileExisted,
        Directory = global::daldaTia.Utilities.FileUtil.FileExistResult.directoryExisted,
    }

    /// <summary>
    /// The compare/merge option handed to Fire_MergeDocuments: the file operation it stands for,
    /// as the PowerPoint patcher hands on the operation itself.
    /// </summary>
    internal static class MergeDocumentConstants
    {
        internal const int MergeActionToDo_Compare = (int)IWEnumAttemptFileOperation.IWAttempCompareDoc1New;
        internal const int MergeActionToDo_Merge = (int)IWEnumAttemptFileOperation.WIAttemptFileOperationCombineDocument;
        internal const int MergeActionToDo_RevisionsIn = (int)IWEnumAttemptFileOperation.IWDuplicateTrackChanges;
        internal const int MergeActionToDo_RevisionsCurrent = (int)IWEnumAttemptFileOperation.iwAttemptMergeTargetCurrent;
        internal const int MergeActionToDo_RevisionsNew = (int)IWEnumAttemptFileOperation.iwAttemptMergeTargetNew;
    }
}

namespace daldaTia.IWInterfaces.Constants
{
    /// <summary>The flags a Visio document is saved with: none, so it keeps its own (native) drawing format.</summary>
    public enum VisioSaveAsDrawingFormat : short
    {
        visSaveAsNative = 0,
        visSaveAsDrawing = visSaveAsNative,
    }
}
