/*
 * Declares a disposable per-document wrapper that reads profile attributes by ID.
 */
using System;
using daldaTia.IWInterfaces;

namespace daldaTia.Work.Tools
{
	public interface IWDocumentProxy : IDisposable
    {
		object GetAttributeValueByID(WSProfileAttributeID attrID);
	}
}
