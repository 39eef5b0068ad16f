/*
 * Base COM contract for add-in commands, extending IWCommand with a read-only connection mode and
 * settable application name, application object and image name.
 */
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.IWAddinInterfaces
{
	[ComVisible(true), Guid("B303B901-997E-4266-8636-6D326DF96323")]
    public interface IWAddinBaseInterface : IWCommand
	{
		IWEnumConnectionMode ConnectionMode
		{
			get;
		}

		string ApplicationName
		{
			get;
			set;
		}

		object ApplicationObject
		{
			get;
			set;
		}

		string ImageName
		{
			get;
			set;
		}
	}
}
