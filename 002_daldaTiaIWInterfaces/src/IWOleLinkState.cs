/*
 * Declares mutable link state: an EnumOleLinkState value, checked-out and out-of-date flags, a
 * post-sync action and an updated document profile. It also has read-only broken, normal and sync
 * tests, plus Clear and Clone.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWOleLinkState
    {
        EnumOleLinkState Value { get; set; }

        bool Checkedout { get; set; }

        bool OutOfDated { get; set; }

        EnumOleLinkAction PostSyncAction { get; set; }

        IWDocument UpdatedDocumentProfile { get; set; }

        bool IsBroken { get; }

        bool IsNormal { get; }

        bool IsSyncRequired { get; }

        bool IsSyncOnDrive { get; }

        void Clear();

        IWOleLinkState Clone();
    }
}
