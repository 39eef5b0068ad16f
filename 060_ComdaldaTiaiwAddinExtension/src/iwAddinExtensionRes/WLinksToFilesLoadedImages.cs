// The images of the links-to-files pane, made once from the library's icons at the screen's size.
using System;
using System.Collections.Generic;
using System.Drawing;
using Com.daldaTia.iwAddinExtension.Properties;

namespace Com.daldaTia.iwAddinExtension
{
    public static class WLinksToFilesLoadedImages
    {
        public enum EWorkImages
        {
            MenuDropdown, Refresh, Properties, Link, CanUpdate, Checkedout, ContextMenu, BrokenLink, ChangeSource,
            Preview, Timeline, OpenLink, ViewLink, Content, Logo, Upload, SyncRequired, Succeeded, Busy, Close
        }

        private static readonly Dictionary<EWorkImages, Image> _images = new Dictionary<EWorkImages, Image>();

        private static Icon IconOf(EWorkImages e)
        {
            switch (e)
            {
                case EWorkImages.MenuDropdown: return Resources.menuDropdown;
                case EWorkImages.Refresh: return Resources.refresh;
                case EWorkImages.Properties: return Resources.info;
                case EWorkImages.Link: return Resources.link;
                case EWorkImages.CanUpdate: return Resources.can_update;
                case EWorkImages.Checkedout: return Resources.checkedout;
                case EWorkImages.ContextMenu: return Resources.kebab;
                case EWorkImages.BrokenLink: return Resources.brokenLink;
                case EWorkImages.ChangeSource: return Resources.changeSource;
                case EWorkImages.Preview: return Resources.preview;
                case EWorkImages.Timeline: return Resources.timeline;
                case EWorkImages.OpenLink: return Resources.openLink;
                case EWorkImages.ViewLink: return Resources.viewLink;
                case EWorkImages.Content: return Resources.content;
                case EWorkImages.Logo: return Resources.daldatia;
                case EWorkImages.Upload: return Resources.upload;
                case EWorkImages.SyncRequired: return Resources.syncPending;
                case EWorkImages.Succeeded: return Resources.succeeded;
                case EWorkImages.Busy: return Resources.hourglass;
                default: return Resources.close;
            }
        }

        /// <summary>The image at 16 px scaled by the screen's DPI.</summary>
        public static Image GetImage(EWorkImages e)
        {
            lock (_images)
            {
                if (!_images.TryGetValue(e, out Image image))
                {
                    int size = (int)Math.Round(16 * iwForms.Utils.GetScaleFactor() / 96.0);
                    image = new Icon(IconOf(e), size, size).ToBitmap();
                    _images[e] = image;
                }
                return image;
            }
        }

        /// <summary>The small shell icon of the file's type, else the document icon.</summary>
        public static Image GetShellIcon(string fileName)
        {
            Icon icon = null;
            try
            {
                if (System.IO.File.Exists(fileName))
                    icon = Icon.ExtractAssociatedIcon(fileName);
            }
            catch (Exception)
            {
                icon = null;
            }
            return (icon ?? Resources.IDI_M_DOCUMENT).ToBitmap();
        }
    }
}
