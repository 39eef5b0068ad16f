using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Microsoft.Win32;
using TORDETOR;
using TORVARO;
using TORVARO.Common;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Xunit;

namespace Tests.P058
{
    /// <summary>
    /// The suggestion and WCS databases in a temporary folder, pointed there by the preferences'
    /// custom database paths; the credential stand-in keeps its passwords there too.
    /// </summary>
    public class MigrateDbTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "P058-" + Guid.NewGuid().ToString("N"));
        private string SuggestionDir => Path.Combine(root, "sugg");
        private string WcsDir => Path.Combine(root, "wcs");

        public MigrateDbTests()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(Preferences.PREFERENCES_KEY))
            {
                key.SetValue("CustomSuggestionDBPath", SuggestionDir);
                key.SetValue("CustomWCSDBPath", WcsDir);
            }
            Environment.SetEnvironmentVariable("CREDENTIAL_STORE_DIR", Path.Combine(root, "cred"));
        }

        public void Dispose()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(Preferences.PREFERENCES_KEY))
            {
                key.DeleteValue("CustomSuggestionDBPath", false);
                key.DeleteValue("CustomWCSDBPath", false);
            }
            Environment.SetEnvironmentVariable("CREDENTIAL_STORE_DIR", null);
            try { Directory.Delete(root, true); } catch (IOException) { }
        }

        private static void RunMigrateDb(params string[] args)
        {
            typeof(MigrateDb.DataMigrator).Assembly.EntryPoint.Invoke(null, new object[] { args });
        }

        private static Hashtable NewLocation(string folderId) => new Hashtable
        {
            { "Database", "DB1" }, { "FolderID", folderId }, { "FolderPath", "DB1/Acme/" + folderId }, { "FolderName", folderId },
            { "WorkspaceName", "Acme" }, { "LuggageTag", "fid" + folderId }, { "Moniker", "!nrtdms:0:!database:DB1:!folder:ordinary," + folderId + ":" },
            { "ConversationThread", "<conv" + folderId + "@x>" }, { "Subject", "Re: Hello" }, { "Actors", "a@x.com;b@x.com" }, { "Client", "C1" }, { "Matter", "M1" }
        };

        private static Hashtable NewFilingRequest() => new Hashtable
        {
            { "FolderEntryID", "F1" }, { "StoreEntryID", "S1" }, { "ServerName", "srv" }, { "FilingOptions", "0" },
            { "Destinations", new List<Hashtable> { new Hashtable { { "LocationId", "DB1!folder12" } } } }
        };

        private static Hashtable[] NewEmails() => new[] { new Hashtable { { "EMail", "entry1" }, { "SearchKey", "key1" } } };

        /// <summary>Makes both SQL CE databases through 023's code, each with a few rows.</summary>
        private static void MakeSqlCeDatabases()
        {
            using (var db = new DbAccessIman())
            {
                int err = 0;
                var request = NewFilingRequest();
                var emails = NewEmails();
                Assert.Equal("1", db.InsertIntoLocationsTable(NewLocation("12"), ref err));
                Assert.False(string.IsNullOrEmpty(db.InsertIntoFilingRequest(ref request, ref emails, ref err, null)));
            }
            using (var wcs = new DbAccessIman(DatabaseType.WCSdb))
            {
                Assert.True(wcs.Initialize());
                var catchUp = (IWMailboxSyncCatchUp)wcs.GetBusinessObject(EFS_BUSINESSOBJECT.MAILBOXCATCHUP);
                Assert.True(catchUp.Add("srv", "DB1", DateTime.UtcNow.AddDays(-3), DateTime.UtcNow));
            }
        }

        private static long CountRows(string dbFile, DatabaseType type, string table)
        {
            using (var connection = new SQLiteConnection("Data Source=" + dbFile + ";FailIfMissing=True;Password=" + CredentialMgr.RetrievePassword(type)))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = "SELECT COUNT(*) FROM " + table;
                return (long)command.ExecuteScalar();
            }
        }

        [Fact]
        public void MigrateDb_CopiesBothDatabasesOnce_AndWritesTheLock()
        {
            MakeSqlCeDatabases();

            RunMigrateDb();

            string suggestionDb = Path.Combine(SuggestionDir, "torvaRoDB3.DB"), wcsDb = Path.Combine(WcsDir, "imanWCSDB.DB");
            Assert.Equal(1, CountRows(suggestionDb, DatabaseType.Suggestion, "LOCATIONS"));
            Assert.Equal(2, CountRows(suggestionDb, DatabaseType.Suggestion, "ACTORS"));
            Assert.Equal(1, CountRows(suggestionDb, DatabaseType.Suggestion, "FILING_TASKS"));
            Assert.Equal(1, CountRows(wcsDb, DatabaseType.WCSdb, "MAILBOXSYNC_CATCHUP"));
            Assert.Equal("version=3.0", File.ReadAllText(Path.Combine(SuggestionDir, "torvaRoDB3.lock")));

            // Target and lock in place: a second run copies nothing, not even a newer source row.
            using (var db = new DbAccessIman())
            {
                int err = 0;
                db.InsertIntoLocationsTable(NewLocation("13"), ref err);
            }
            RunMigrateDb();
            Assert.Equal(1, CountRows(suggestionDb, DatabaseType.Suggestion, "LOCATIONS"));
        }

        [Fact]
        public void MigrateDb_MigratesOnlyTheDatabaseItsArgumentNames()
        {
            MakeSqlCeDatabases();

            RunMigrateDb("7");
            Assert.False(File.Exists(Path.Combine(SuggestionDir, "torvaRoDB3.DB")));
            Assert.False(File.Exists(Path.Combine(WcsDir, "imanWCSDB.DB")));

            RunMigrateDb("1");
            Assert.False(File.Exists(Path.Combine(SuggestionDir, "torvaRoDB3.DB")));
            Assert.Equal(1, CountRows(Path.Combine(WcsDir, "imanWCSDB.DB"), DatabaseType.WCSdb, "MAILBOXSYNC_CATCHUP"));
        }

        [Fact]
        public void MigrateDb_WithoutASource_LeavesATargetWithoutLockAsItIs()
        {
            MakeSqlCeDatabases();
            RunMigrateDb("0");
            string suggestionDb = Path.Combine(SuggestionDir, "torvaRoDB3.DB");
            File.Delete(Path.Combine(SuggestionDir, "torvaRoDB.sdf"));
            File.Delete(Path.ChangeExtension(suggestionDb, "lock"));

            RunMigrateDb("0");

            Assert.Equal(1, CountRows(suggestionDb, DatabaseType.Suggestion, "LOCATIONS"));
        }

        [Fact]
        public void WQueryAgent_KeepsLocationsFilingRequestsAndTasks()
        {
            using (var db = DatabaseFactory.GetSuggestionDatabase())
            {
                var agent = (WQueryAgent)db.Agent;
                var profile = new WProfile();
                profile.SetAttributeByID(WSProfileAttributeID.Owner, "JDOE");
                profile.SetAttributeByID(WSProfileAttributeID.OwnerDescription, "John Doe");
                var location = NewLocation("12");
                location["WorkspaceID"] = "DB1!ws1";
                location["Profile"] = profile;
                Assert.False(string.IsNullOrEmpty(agent.Locations.Add(location)));
                Assert.Single(agent.Locations.GetRecentLocations(5));

                int requestId = agent.FilingRequests.Add(NewFilingRequest(), NewEmails(), null);
                Assert.True(requestId > 0);
                var tasks = agent.FilingTasks.SelectAll(new List<int> { requestId }, 5, 10);
                Assert.Equal("entry1", Assert.Single(tasks.GetTasks()).EMailEntryId);
            }
        }

        [Fact]
        public void WCSQueryAgent_KeepsMarkingRequestsAndCatchUpRanges()
        {
            using (var db = DatabaseFactory.GetWCSDatabase())
            {
                var agent = (WCSQueryAgent)db.Agent;
                var request = new Hashtable
                {
                    { "StoreEntryId", "S1" }, { "FolderEntryId", "F1" }, { "MessageEntryId", "M1" }, { "WorkServerName", "srv" },
                    { "WorkDatabaseName", "DB1" }, { "WorkFolderId", "12" }, { "DocumentId", "100" }, { "FilingOptions", "0" },
                    { "FilingLocation", "DB1!folder12" }, { "FilingFolder", "Mail" }, { "FilingStatus", "Filed" }, { "FilingStatusCode", 0 },
                    { "DeleteAfterFiling", 0 }, { "FilingDate", DateTime.UtcNow }, { "RequestStatus", 0 }
                };
                Assert.True(agent.MarkingRequests.Add(request) > 0);
                var found = agent.MarkingRequests.Select(new Hashtable { { "StoreEntryId", "S1" }, { "FolderEntryId", "F1" }, { "WorkServerName", "srv" }, { "WorkDatabaseName", "DB1" } });
                Assert.Single(found);

                Assert.True(agent.WMailboxSyncCatchup.Add("srv", "DB1", new DateTime(2020, 1, 1), new DateTime(2020, 2, 1)));
                Assert.Equal(new DateTime(2020, 2, 1), agent.WMailboxSyncCatchup.Select("srv", "DB1").Item3);
            }
        }

        [Fact]
        public void DbAccessIman_OnSqlCe_SuggestsFiledLocationsAndQueuesTasks()
        {
            int err = 0;
            using (var db = new DbAccessIman())
            {
                db.InsertIntoLocationsTable(NewLocation("12"), ref err);
                var request = NewFilingRequest();
                var emails = NewEmails();
                db.InsertIntoFilingRequest(ref request, ref emails, ref err, null);
            }

            // A new instance opens the same .sdf with the stored password.
            using (var db = new DbAccessIman())
            {
                Assert.Equal("DB1/Acme/12", Assert.Single(db.ReadLocFrequencyTable(ref err, 5))["FolderPath"]);
                var task = Assert.Single(db.GetAllFilingTasks(new List<int> { db.GetLastRequestID() }, 10, 5).GetTasks());
                Assert.Equal("DB1!folder12", task.LocationMoniker);
            }
        }
    }
}
