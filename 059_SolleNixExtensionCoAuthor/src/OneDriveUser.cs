// The OneDrive user and item-sharing records the co-authoring code passes around.
namespace SolleNix.Extension.CoAuthor
{
    /// <summary>A OneDrive / SharePoint user as the autocomplete and version lists show it.</summary>
    public class OneDriveUser
    {
        public string DisplayName { get; set; }

        public string Email { get; set; }

        public override string ToString() { return string.IsNullOrEmpty(DisplayName) ? Email : DisplayName; }
    }

    /// <summary>One user's access to a shared online item.</summary>
    public class OneDriveSharing
    {
        public string UserEmail { get; set; }

        public string UserDisplayName { get; set; }

        public bool ReadOnly { get; set; }
    }
}
