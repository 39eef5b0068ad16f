/*
 * Close-file command contract on IWAddinBaseInterface3, exposing the active file, its name, a
 * ReturnWDocument file slot and the save disposition, all read-write.
 */
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.IWAddinInterfaces
{
	[ComVisible(true), Guid("1CF2A448-DA97-4A65-B3D3-30625CE05B62")]
	public interface IWAddinCloseFile : IWAddinBaseInterface3
	{
		IWAddinFile ActiveFile
		{
			get;
			set;
		}

		string FileName
		{
			get;
			set;
		}

		IWAddinFile ReturnWDocument
		{
			get;
			set;
		}

		IWEnumSaveDisposition FileSaveDisposition
		{
			get;
			set;
		}
	}
}
