/*
 * A plain list of IWEmailRenameData items exposed through the IWEmailRenameDataSource interface.
 */
using daldaTia.IWInterfaces;
using System.Collections.Generic;

namespace daldaTia.iwObjects
{
    public class WEmailRenameDataSource : List<IWEmailRenameData>, IWEmailRenameDataSource
    {
    }
}
