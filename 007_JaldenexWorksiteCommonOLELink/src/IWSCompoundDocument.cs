using System;
using System.Runtime.InteropServices;

namespace Jaldenex.Worksite.Common.OLELink
{
	/// <summary>
	/// File Format
	/// </summary>
	[Guid("E1F7DD22-B3F0-407d-9045-FDEA8026FB6E")]
	[ComVisible(true)]
	public enum FileFormat
	{
		/// <summary>
		/// Unknown means no package was opened, and OpenXMLPackage is false.
		/// </summary>
		Unknown,
		Excel,
		Word,
		PPT
	}

	/// <summary>
	/// IWSCompoundDocument
	/// </summary>
	[Guid("D3799885-DD5E-440f-A78E-0ED3837B0AA1")]
	[ComVisible(true)]
	public interface IWSCompoundDocument
	{
		IWSLinks WorkSiteLinks { get; }

        /// <summary>
        /// Get Open Xml Package
        /// </summary>
        bool OpenXMLPackage { get; }

        /// <summary>
        /// Gets file format.
        /// </summary>
        /// <value>file format.</value>
        FileFormat FileFormat { get; }

        /// <summary>
        /// readWriteMode true makes Close rewrite the links part and save.
        /// </summary>
        void Open(string path, bool readWriteMode);

		void Close();
	}
}
