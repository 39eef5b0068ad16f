/*
 * Read-only description of a filing location, from its names and client-matter text to its moniker
 * and the underlying profile and folder objects.
 */
using daldaTia.IWInterfaces;

namespace dalveMex
{
    public interface ILocation
    {
        string Database { get; }

        string WorkspaceName { get; }

        string FolderName { get; }

        string Client { get; }

        string Matter { get; }

        string ClientDescription { get; }

        string MatterDescription { get; }

        string FolderPath { get; }

        string Moniker { get; }

        IWProfile Profile { get; }

        IWFolder Folder { get; }
    }
}
