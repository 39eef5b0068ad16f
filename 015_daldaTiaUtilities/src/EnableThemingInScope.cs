namespace daldaTia.Utilities
{
	using System;
	using System.Windows.Forms;
	using System.Security.Permissions;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Reflection;
	using System.Security;
	using System.Text;
       

	/// <summary>
	/// Use this class with a using statement in methods in which visual style context you want to enable for the thread.
	/// This is useful particularly while showing MessageBox and custom Forms from applications that do not call
	/// Application.EnableVisualStyles() explicitly.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]	// We won't be doing anything that'll cause a stack walk, thus making this optimization safe.
	public class EnableThemingInScope : IDisposable  
	{
		/// <summary>
		/// The activation context is created once per process and shared. The cookie belongs to
		/// each instance. Activation is per thread, so Dispose must run on the constructing thread.
		/// </summary>
		unsafe private IntPtr FocusedWindow { get; set; }
		unsafe private bool ShouldRestoreFocus {get; set;}
		unsafe static private IntPtr hActCtx { get; set; }
		unsafe static private bool contextCreationSucceeded { get; set; }

		unsafe private uint cookie;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="enable">True to enable visual styles. False maintains the current state.</param>
		unsafe public EnableThemingInScope(bool enable)
		{
			if (enable)
			{
				// When themes are missing, activation contexts are not there (not Windows: Mono) or the
				// context could not be created, nothing is activated and the cookie stays 0, so
				// Dispose skips deactivation.
				if (Environment.OSVersion.Platform == PlatformID.Win32NT && OSFeature.Feature.IsPresent(OSFeature.Themes) && EnsureActivateContextCreated())
				{
					if (!NativeMethods.ActivateActCtx(hActCtx, out this.cookie))
					{
						// Be sure cookie always zero if activation failed
						this.cookie = 0;
					}
				}

				try
				{
					// Captures the window focused before the dialog. Focus is restored in Dispose
					// only when its class name, compared in lower case, is in the list.
					this.FocusedWindow = NativeMethods.GetFocus();
					if (this.FocusedWindow != IntPtr.Zero)
					{
						StringBuilder windowClassName = new StringBuilder(1024);
						NativeMethods.GetClassName(this.FocusedWindow, windowClassName, 1024);
						String[] WINFORMS_CONTROLS_THAT_SHOULD_RESTORE_FOCUS = { "_wwg" };
						this.ShouldRestoreFocus = Array.IndexOf<String>(WINFORMS_CONTROLS_THAT_SHOULD_RESTORE_FOCUS, windowClassName.ToString().ToLowerInvariant()) >= 0;
					}
				}
				catch 
				{
				}
			}
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		unsafe ~EnableThemingInScope()
		{
			// Passes false, so nothing is deactivated. The finalizer thread is not the thread that
			// activated the context.
			this.Dispose(false);
		}

        #region IDisposable implementation

		unsafe public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		unsafe protected virtual void Dispose(bool disposing)
		{
			// The cookie is cleared only after a successful deactivation, so a repeated Dispose
			// does nothing once it has worked.
			if (disposing)
			{
				// Deactivate visual style if earlier activation had succeeded.
				if (this.cookie != 0 && NativeMethods.DeactivateActCtx(0, this.cookie))
					this.cookie = 0;

				if (this.ShouldRestoreFocus)
				{
					try
					{
						NativeMethods.SetFocus(this.FocusedWindow);
					}
					catch 
					{ 					
					}

				}

			}
		}

        #endregion
        /// <summary>
		/// Returns true if context was created (in this call or in the past).
		/// </summary>
		/// <returns></returns>
		unsafe bool EnsureActivateContextCreated()
		{
			// Locking on the type object serializes context creation across all instances and
			// threads.
			lock (typeof(EnableThemingInScope))
			{
				if (!contextCreationSucceeded)
				{
					string assemblyLocation = null;
					// The asserted path discovery only covers reading the core library's location,
					// and it is reverted in finally. That value only gates whether a manifest path
					// is built.
					new FileIOPermission(PermissionState.None) { AllFiles = FileIOPermissionAccess.PathDiscovery }.Assert();
					try
					{
						assemblyLocation = typeof(Object).Assembly.Location;
					}
					finally
					{
						FileIOPermission.RevertAssert();
					}

					string manifestPath = null;
					string assemblyDirectory = null;
					if (assemblyLocation != null)
					{
						assemblyLocation = Assembly.GetExecutingAssembly().Location;
						assemblyDirectory = Path.GetDirectoryName(assemblyLocation);
						// The manifest is expected beside this assembly, with the same base name;
						// for example, X.dll uses X.manifest.
						manifestPath = Path.Combine(assemblyDirectory, Path.GetFileNameWithoutExtension(assemblyLocation) + ".manifest");


					}

					if (manifestPath != null && assemblyDirectory != null)
					{
						NativeMethods.ACTCTX actCtx = new NativeMethods.ACTCTX();
						actCtx.cbSize = Marshal.SizeOf(typeof(NativeMethods.ACTCTX));
						actCtx.lpSource = manifestPath;
						actCtx.lpAssemblyDirectory = assemblyDirectory;
						actCtx.dwFlags = (uint)NativeMethods.ACTCTX_FLAG.ACTCTX_FLAG_ASSEMBLY_DIRECTORY_VALID;
						hActCtx = NativeMethods.CreateActCtx(ref actCtx);
						// CreateActCtx returns -1 on failure. The flag stays false, so the next
						// call tries again.
						contextCreationSucceeded = hActCtx != new IntPtr(-1);
					}
				}
				return contextCreationSucceeded;
			}
		}
	}
}
