/*
 * Reports a migrated server on demand through GetMigratedServer and through the ServerMigrated
 * event.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWServerMigration
    {
        IWMigratedServerInfo GetMigratedServer();
        event EventHandler<IWMigratedServerInfo> ServerMigrated;
    }
}
