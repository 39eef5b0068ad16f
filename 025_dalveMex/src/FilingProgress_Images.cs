/*
 * Numbers the progress images from 1 to 7, so the default value 0 names no image.
 */
namespace dalveMex
{
    public enum FilingProgress_Images
    {
        FilingProgressCollecting = 1,
        FilingProgressUpload = 2,
        FilingProgressFiling = 3,
        FilingProgressComplete_White = 4,
        FilingProgressComplete_Grey = 5,
        FilingProgressCreatingTasks = 6,
        STATUS_Queuing = 7,

        // Names the progress dialog's callers use.
        FI_COMPLETE = FilingProgressComplete_White,
        /// <summary>
        /// Aliases share values: FI_COMPLETE and FILED are both 4, so ToString on 4 may return
        /// either name.
        /// </summary>
        FILED = FilingProgressComplete_White,
        FILING = FilingProgressFiling,
        TASK = FilingProgressCreatingTasks
    }
}
