/*
 * Asks the local REST service to refresh sync for one library id by sending a PUT with an empty
 * body to sync/refresh.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    [ExcludeFromCodeCoverage()]
    public class WDriveSyncRefresh : WDriveLocalApiBase
    {
        private const string OPERATION = "sync/refresh";

        private string Operation { get; set; }

        public WDriveSyncRefresh(int libId)
        {
            Operation = OPERATION;
            Query.Add("lib_id", libId);
        }

        public int Put()
        {
            Log.TraceEnter(LogLevel.DEBUG);
            Stopwatch _Timer = new Stopwatch();
            _Timer.Start();

            // Returns the request's return code; no reply body is parsed here, though the base
            // stores it in LastResponse.
            int _Result = Put(Operation, string.Empty, Query);

            _Timer.Stop();
            Log.Debug($"performance: {_Timer.ElapsedMilliseconds} ms");
            Log.TraceExit($"{_Result}");

            return _Result;
        }
    }
}
