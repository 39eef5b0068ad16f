using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Com.daldaTia.Work
{
	[ComVisible(true)]
	[Guid("5C16FD85-2290-48A8-8009-46856EC59154")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IWCommandFactory
	{
		object CreateCommand(string typeName);
		object CreateCommandFrom(string assembly, string typeName);
		object CreateContextItems();
		object CreateInitializedCommand(string typeName);
		object CreateInitializedCommandFrom(string assembly, string typeName);
		object CreateAddinCommand(string typeName);
		object CreateInitializedAddinCommand(string typeName);
	}

	[ComVisible(true)]
	[Guid("7595481B-02E8-41A6-8C30-C846D302E1BC")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("daldaTia.iwComWrapper.WCommandFactory")]
	public class WCommandFactory : IWCommandFactory
	{
		public object CreateAddinCommand(string typeName)
		{
			Log.TraceEnter();
			object obj = CreateIWCommand(typeName, "Com.daldaTia.iwAddinExtension", "iwAddinExtension");
			Log.TraceExit();
			return obj;
		}

		protected object CreateIWCommand(string typeName, string defaultNamespace, string defaultAssembly)
		{
			Log.TraceEnter();
			IWCommand cmd = null;
			// The command executable can give us its typename with a prefix namespace or not
			// If the prefix namespace is not there, prepend our command namespace
			// Then, try to get this type from a dynamically loaded DLL
			if (!typeName.Contains('.'))
			{
				typeName = defaultNamespace + "." + typeName;
			}

			// Type.GetType returns null rather than throwing when the assembly or type cannot be
			// found. The command types are built into this library, so the plain name (looked up
			// here) is tried next, then the file-based fallback below.
			Type type = Type.GetType(typeName + ", " + defaultAssembly) ?? Type.GetType(typeName);
			if (type != null)
			{
				// If we were able to resolve the type, create it and return it
				cmd = IWorkActivator.CreateInstance(type) as IWCommand;
			}
			else
			{
				// Otherwise, since all else failed, create the type through the fully qualified string
				Log.Debug(String.Format("cannot resolve type {0}, call CreateCommandFrom", typeName));
				// The fallback loads the default assembly by file name, so a type missing there
				// still fails, this time from CreateInstanceFrom.
				cmd = CreateCommandFrom(defaultAssembly, typeName) as IWCommand;
			}

			Log.TraceExit();
			return cmd;
		}

		public object CreateCommand(string typeName)
		{
			Log.TraceEnter();
			object obj = CreateIWCommand(typeName, "daldaTia.iwCommands", "iwCommands");
			Log.TraceExit();
			return obj;
		}

		public object CreateCommandFrom(string assembly, string typeName)
		{
			Log.TraceEnter();
			// Ensure the filename has the proper file extension, if not, add it
			if (!assembly.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)
				&& !assembly.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
			{
				assembly += ".dll";
			}

			// After creating a filename with the proper extension, let's see if it exists
			if (!IWorkFile.Exists(assembly))
			{
				// Build a path that's local to the executing path, because if we didn't get a fully qualified path we don't have what we need
				UriBuilder codeBaseUri = new UriBuilder(Assembly.GetCallingAssembly().CodeBase);
				// A relative name that does not exist in the working directory is resolved next to
				// the calling assembly instead.
				assembly = Path.Combine(Path.GetDirectoryName(Uri.UnescapeDataString(codeBaseUri.Path)), assembly);
			}

			// After single-handedly trying to make content paths fully qualified, let's add the requested type name
			IWCommand cmd = IWorkActivator.CreateInstanceFrom(assembly, typeName).Unwrap() as IWCommand;

			Log.TraceExit();
			return cmd;
		}

		public object CreateContextItems()
		{
			Log.TraceEnter();
			// Created through Activator rather than new; a null result makes InitializeCommand
			// report failure.
			IWContextItems context = Activator.CreateInstance(typeof(global::daldaTia.iwObjects.WContextItems)) as IWContextItems;
			Log.TraceExit();
			return context;
		}

		public object CreateInitializedAddinCommand(string typeName)
		{
			Log.TraceEnter();
			IWCommand cmd = CreateAddinCommand(typeName) as IWCommand;
			if (cmd != null)
			{
				// A command that cannot be initialized is discarded, so callers get null instead
				// of a half-ready command.
				if (!InitializeCommand(cmd))
				{
					Log.Error("failed to initialize command with WContextItems object");
					cmd = null;
				}
			}

			Log.TraceExit();
			return cmd;
		}

		public object CreateInitializedCommand(string typeName)
		{
			Log.TraceEnter();
			IWCommand cmd = CreateCommand(typeName) as IWCommand;
			if (cmd != null)
			{
				if (!InitializeCommand(cmd))
				{
					Log.Error("failed to initialize command with WContextItems object");
					cmd = null;
				}
			}

			Log.TraceExit();
			return cmd;
		}

		/// <summary>
		/// Each command gets its own fresh context items object; none are shared between commands.
		/// </summary>
		protected bool InitializeCommand(IWCommand cmd)
		{
			IWContextItems context = CreateContextItems() as IWContextItems;
			if (context == null) return false;

			cmd.Initialize(context);
			return true;
		}

		public object CreateInitializedCommandFrom(string assembly, string typeName)
		{
			Log.TraceEnter();
			IWCommand cmd = CreateCommandFrom(assembly, typeName) as IWCommand;
			if (cmd != null)
			{
				if (!InitializeCommand(cmd))
				{
					Log.Error("failed to initialize command with WContextItems object");
					cmd = null;
				}
			}

			Log.TraceExit();
			return cmd;

		}
	}
}
