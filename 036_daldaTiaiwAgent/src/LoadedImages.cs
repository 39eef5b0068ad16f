using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using daldaTia.iwAgent.Properties;
using System.Runtime.InteropServices;
using daldaTia.iwObjects;
using Icon = System.Drawing.Icon;

namespace daldaTia.iwAgent
{
	/// <summary>
	/// Holder of loaded images.
	/// </summary>
	public static class LoadedImages
	{
		/// <summary>
		/// Type of image to load.
		/// </summary>
		public enum EWorkImages
		{
			/// <summary>
			/// daldaTia logo image.
			/// </summary>
			LogodaldaTia,

			/// <summary>
			/// Notification image.
			/// </summary>
			Notification,

			/// <summary>
			/// Attention image.
			/// </summary>
			Attention,

			/// <summary>
			/// Close image.
			/// </summary>
			Close,

			/// <summary>
			/// Configure image.
			/// </summary>
			Configure,

			/// <summary>
			/// daldaTia Work logo image.
			/// </summary>
			LogoWork,

			/// <summary>
			/// Systray image.
			/// </summary>
			Systray,

			/// <summary>
			/// Systray image highlighted by warning.
			/// </summary>
			SystrayWithWarning,

			/// <summary>
			/// Information image.
			/// </summary>
			Information,

			/// <summary>
			/// Checkin action image.
			/// </summary>
			Checkin,

			/// <summary>
			/// Checkout action image.
			/// </summary>
			Checkout,

			/// <summary>
			/// Download action image.
			/// </summary>
			Download,

			/// <summary>
			/// Print action image.
			/// </summary>
			Print,

			/// <summary>
			/// Upload action image.
			/// </summary>
			Upload,

			/// <summary>
			/// Delete action image.
			/// </summary>
			Delete,

			/// <summary>
			/// Edit action image.
			/// </summary>
			Edit,

			/// <summary>
			/// Webdownload action image.
			/// </summary>
			Webdownload,

			/// <summary>
			/// Background image for notificaiton of result with success code.
			/// </summary>
			Succeeded,

			/// <summary>
			/// Background image for notificaiton of result with failure code.
			/// </summary>
			Failure,

			/// <summary>
			/// Action image indicating to show more details.
			/// </summary>
			More,

			/// <summary>
			/// Action image indicating to show less details.
			/// </summary>
			Less,

			/// <summary>
			/// Status image indicating offline.
			/// </summary>
			Offline,

			/// <summary>
			/// Status image indicating update available.
			/// </summary>
			UpdateAvailable,

			/// <summary>
			/// Action image indicating to go back.
			/// </summary>
			Goback,

			/// <summary>
			/// Action image indicating to retry.
			/// </summary>
			Retry,

			/// <summary>
			/// Action image indicating to show error text.
			/// </summary>
			Error,

			/// <summary>
			/// Image indicating empty list.
			/// </summary>
			EmptyList,

			/// <summary>
			/// Background image for notificaiton of result with updated code.
			/// </summary>
			Updated,

			/// <summary>
			/// Action image indicating to update.
			/// </summary>
			CanUpdate,

			/// <summary>
			/// Icon of context menu.
			/// </summary>
			ContextMenu,

			/// <summary>
			/// Beamer image.
			/// </summary>
			Beamer
		}

		/// <summary>
		/// Image cache to avoid repeated loadings.
		/// </summary>
		static Dictionary<EWorkImages, Bitmap> _bitmaps = null;

		/// <summary>
		/// Image cache to avoid repeated loadings.
		/// </summary>
		static Dictionary<EWorkImages, Icon> _icons = null;

		/// <summary>
		/// Load image from resource.
		/// </summary>
		public static void Load()
		{
			// Load must run before GetImage or GetIcon, since both index these dictionaries
			// directly; calling it again rebuilds them from the resources.
			_bitmaps = new Dictionary<EWorkImages, Bitmap>();
			// The midpoint between the large and small system icon sizes; with 32x32 and 16x16
			// icons this is 24x24.
			var halfSizeOfNormalIcon = new Size(
				(SystemInformation.IconSize.Width + SystemInformation.SmallIconSize.Width) / 2,
				(SystemInformation.IconSize.Height + SystemInformation.SmallIconSize.Height) / 2);

			// Each icon is requested at a given size so the best-matching frame is picked, then
			// turned into a bitmap for the controls.
			_bitmaps.Add(EWorkImages.LogodaldaTia, new Icon(Resources.daldaTia, SystemInformation.IconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Notification, new Icon(Resources.notification, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Attention, new Icon(Resources.attention, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Close, new Icon(Resources.close, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Configure, new Icon(Resources.configure, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.LogoWork, new Icon(Resources.daldaTiaWork, halfSizeOfNormalIcon).ToBitmap());
			// Information uses the same resource as Notification, and Failure below uses the same
			// one as Attention.
			_bitmaps.Add(EWorkImages.Information, new Icon(Resources.notification, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Checkin, new Icon(Resources.checkin, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Checkout, new Icon(Resources.checkout, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Download, new Icon(Resources.download, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Print, new Icon(Resources.print, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Upload, new Icon(Resources.upload, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Delete, new Icon(Resources.delete, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Edit, new Icon(Resources.edit, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Webdownload, new Icon(Resources.webdownload, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Succeeded, new Icon(Resources.succeeded, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Failure, new Icon(Resources.attention, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.More, new Icon(Resources.more, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Less, new Icon(Resources.less, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Offline, new Icon(Resources.offline, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.UpdateAvailable, new Icon(Resources.install, SystemInformation.IconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Goback, new Icon(Resources.goback, halfSizeOfNormalIcon).ToBitmap());
			_bitmaps.Add(EWorkImages.Retry, new Icon(Resources.retry, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Error, new Icon(Resources.error, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.EmptyList, new Icon(Resources.emptylist, SystemInformation.IconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.CanUpdate, new Icon(Resources.can_update, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.Updated, new Icon(Resources.updated, SystemInformation.SmallIconSize).ToBitmap());
			_bitmaps.Add(EWorkImages.ContextMenu, new Icon(Resources.kebab, SystemInformation.SmallIconSize).ToBitmap());


			// The tray icons are kept as Icon objects because GetIcon returns them as icons, not
			// bitmaps.
			_icons = new Dictionary<EWorkImages, Icon>();
			_icons.Add(EWorkImages.Systray, new Icon(Resources.systray, SystemInformation.SmallIconSize));
			_icons.Add(EWorkImages.SystrayWithWarning, new Icon(Resources.systray_warning, SystemInformation.SmallIconSize));

			// Beamer is added after the icons are built, so an exception in any earlier step
			// leaves it missing from the cache.
			_bitmaps.Add(EWorkImages.Beamer, new Icon(Resources.beamer, SystemInformation.SmallIconSize).ToBitmap());
		}

		/// <summary>
		/// Get an icon.
		/// </summary>
		/// <param name="e">Type of image to load.</param>
		/// <returns>Image instance.</returns>
		public static Icon GetIcon(EWorkImages e)
		{
			Icon image = null;
			switch (e)
			{
				// Only the two tray images are kept as icons; every other value throws here.
				case EWorkImages.Systray:
				case EWorkImages.SystrayWithWarning:
					image = _icons[e];
					break;
				default:
					throw new ArgumentOutOfRangeException("image type is not an icon");
			}
			return image;
		}

		/// <summary>
		/// Get an image.
		/// </summary>
		/// <param name="e">Type of image to load.</param>
		/// <returns>Image instance.</returns>
		public static Image GetImage(EWorkImages e)
		{
			Image image = null;
			// This list must match the keys added in Load; a value that is listed here but never
			// loaded throws KeyNotFoundException rather than ArgumentOutOfRangeException.
			switch (e)
			{
				case EWorkImages.LogodaldaTia:
				case EWorkImages.Notification:
				case EWorkImages.Attention:
				case EWorkImages.Close:
				case EWorkImages.Configure:
				case EWorkImages.LogoWork:
				case EWorkImages.Information:
				case EWorkImages.Checkin:
				case EWorkImages.Checkout:
				case EWorkImages.Download:
				case EWorkImages.Print:
				case EWorkImages.Upload:
				case EWorkImages.Delete:
				case EWorkImages.Edit:
				case EWorkImages.Webdownload:
				case EWorkImages.Succeeded:
				case EWorkImages.Failure:
				case EWorkImages.More:
				case EWorkImages.Less:
				case EWorkImages.Offline:
				case EWorkImages.UpdateAvailable:
				case EWorkImages.Goback:
				case EWorkImages.Retry:
				case EWorkImages.Error:
				case EWorkImages.EmptyList:
				case EWorkImages.Updated:
				case EWorkImages.CanUpdate:
				case EWorkImages.ContextMenu:
				case EWorkImages.Beamer:
					image = _bitmaps[e];
					break;
				default:
					throw new ArgumentOutOfRangeException("image type is not a bitmap");
			}
			return image;
		}

		/// <summary>
		/// Image cache to avoid repeated loadings.
		/// </summary>
		static Dictionary<string, Bitmap> _shellIcons = null;

		/// <summary>
		/// Get shell icon of specified file type.
		/// </summary>
		/// <param name="filePath">File path.</param>
		/// <returns>Image instance.</returns>
		public static Image GetShellIcon(string filePath)
		{
			// The cache is created on first use and keyed by lower-case extension, so ".PDF" and
			// ".pdf" share one entry.
			if (null == _shellIcons)
			{
				_shellIcons = new Dictionary<string, Bitmap>();
			}
			var ext = Path.GetExtension(filePath).ToLowerInvariant();
			// Paths without an extension return null and are not cached.
			if (string.IsNullOrEmpty(ext))
			{
				return null;
			}

			if (!_shellIcons.ContainsKey(ext))
			{
				try
				{
					NativeMethods.SHFILEINFO shfi = new NativeMethods.SHFILEINFO();
					// UseFileAttributes makes the shell look up the icon from the extension alone,
					// so the temp-path file name does not have to exist.
					NativeMethods.SHGetFileInfo(
						Path.GetTempPath() + ext, 
						0,
						out shfi, 
						(uint)Marshal.SizeOf(typeof(NativeMethods.SHFILEINFO)), 
						NativeMethods.SHGFI.Icon | NativeMethods.SHGFI.SmallIcon | NativeMethods.SHGFI.ShellIconize | NativeMethods.SHGFI.UseFileAttributes);
					// ToBitmap takes its own copy of the image, which lets the native icon handle
					// be destroyed right after.
					_shellIcons.Add(ext, Icon.FromHandle(shfi.hIcon).ToBitmap());
					NativeMethods.DestroyIcon(shfi.hIcon);
				} 
				catch (Exception x)
				{
					// exception continues to be swallowed to avoid interruption of task execution.
					WProdCloudLog.PublishException(Utilities.ExceptionType.ET_CALL_EXTERNAL_API_FAIL, x, "GetShellIcon");
					// On failure nothing is cached, so the next call for the same extension tries
					// the shell lookup again.
					return null;
				}
			}
			return _shellIcons[ext];
		}
	}
}
