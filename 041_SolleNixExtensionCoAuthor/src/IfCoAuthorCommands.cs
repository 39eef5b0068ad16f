namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// The co-authoring commands that other programs start through the managed entry point
    /// (<see cref="IfIWorkManagedCommand.Execute"/>): share, sync, unlock, compare and grant access.
    /// </summary>
    public interface IfCoAuthorShareCmd : IfIWorkManagedCommand { }

    public interface IfCoAuthorSyncCmd : IfIWorkManagedCommand { }

    public interface IfCoAuthorUnlockCmd : IfIWorkManagedCommand { }

    public interface IfCoAuthorCompareCmd : IfIWorkManagedCommand { }

    public interface IfCoAuthorGrantEditAccessCmd : IfIWorkManagedCommand { }

    public interface IfCoAuthorGrantViewAccessCmd : IfIWorkManagedCommand { }

    /// <summary>The e-mail template transformer of a cancelled (unlocked) co-authoring.</summary>
    public interface IfCoAuthorCancelTransformer { }
}
