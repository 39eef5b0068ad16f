/*
 * Builds a notice about updates for the hosting Office program. It shows an info icon sized to the
 * display scale, a localized message naming the program, and a link whose clicks are forwarded as
 * HyperLinkClick. Instances come only from the CreateInstance factory, since the constructor is
 * private.
 */
using Com.daldaTia.iwAddinExtension.Properties;
using daldaTia.Common.Properties;
using iwForms;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using LocalizableResources = daldaTia.Common.Properties.LocalizableResources;

namespace Com.daldaTia.iwAddinExtension
{
	public class WUpdatesInfoControl : LocalizableUpdatesInfoControl, IWUpdatesInfoControl
	{
		private WUpdatesInfoControl()
		{
			// Relays the label's Click with the label, not this control, as sender; the null check
			// skips the call when nobody has subscribed.
			linkLabelFeatures.Click += (sender, args) =>
			{
				if (HyperLinkClick != null)
				{
					HyperLinkClick(sender, args);
				}
			};
			SetiMageAndStrings();
		}

		public UserControl AsControl()
		{
			return this;
		}

		public event EventHandler HyperLinkClick;

		/// <summary>
		/// The factory is settable, so code can substitute another IWUpdatesInfoControl; by default
		/// it creates this control.
		/// </summary>
		public static Func<IWUpdatesInfoControl> CreateInstance { get; set; } = () =>
		{
			return new WUpdatesInfoControl();
		};

		private void SetiMageAndStrings()
		{
			var imageSize = GetiMageSize();
			pictureBox.Image = new Icon(Resources.blueinfo, imageSize.Width, imageSize.Height).ToBitmap();
			BackColor = ColorTranslator.FromHtml("#FCF5BF");
			labelDetails.ForeColor = Color.Black;
			labelDetails.Text = String.Format(LocalizableResources.UPDATES_INFO, GetProductName());
			linkLabelFeatures.Text = LocalizableResources.WHATS_NEW;
		}

		private static Size GetiMageSize()
		{
			Size imgSize = new Size() { Width = 16, Height = 16 };
			// GetScaleFactor is divided by 96, so 144 gives 1.5 and a 24-pixel icon. The checks
			// run from the largest threshold down and the first match wins; anything below 1.25
			// keeps the 16-pixel default.
			double scale_factor = iwForms.Utils.GetScaleFactor() / 96d;

			if (scale_factor >= 4.0)
			{
				imgSize.Width = 64;
				imgSize.Height = 64;
			}
			else if (scale_factor >= 3.5)
			{
				imgSize.Width = 56;
				imgSize.Height = 56;
			}
			else if (scale_factor >= 3.0)
			{
				imgSize.Width = 48;
				imgSize.Height = 48;
			}
			else if (scale_factor >= 2.5)
			{
				imgSize.Width = 40;
				imgSize.Height = 40;
			}
			else if (scale_factor >= 2.0)
			{
				imgSize.Width = 32;
				imgSize.Height = 32;
			}
			else if (scale_factor >= 1.75)
			{
				imgSize.Width = 28;
				imgSize.Height = 28;
			}
			else if (scale_factor >= 1.5)
			{
				imgSize.Width = 24;
				imgSize.Height = 24;
			}
			else if (scale_factor >= 1.25)
			{
				imgSize.Width = 20;
				imgSize.Height = 20;
			}

			return imgSize;
		}

		private static string GetProductName()
		{
			// Maps a known Office process name, matched without regard to case, to its display
			// name; any other process name is returned unchanged.
			string productName = Process.GetCurrentProcess().ProcessName;

			if (String.Compare(productName, "winword", StringComparison.InvariantCultureIgnoreCase) == 0)
				productName = "Word";
			else if (String.Compare(productName, "outlook", StringComparison.InvariantCultureIgnoreCase) == 0)
				productName = "Outlook";
			else if (String.Compare(productName, "excel", StringComparison.InvariantCultureIgnoreCase) == 0)
				productName = "Excel";
			else if (String.Compare(productName, "powerpnt", StringComparison.InvariantCultureIgnoreCase) == 0)
				productName = "PowerPoint";
			else if (String.Compare(productName, "winproj", StringComparison.OrdinalIgnoreCase) == 0)
				productName = "Project";

			return productName;
		}
	}
}
