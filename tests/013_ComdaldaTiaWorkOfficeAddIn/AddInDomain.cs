using System;
using System.Reflection;
using Xunit;

namespace Tests.P013
{
    /// <summary>
    /// Runs a test's part in an AppDomain of its own, as Office runs an add-in in a process of its own
    /// (the add-ins keep their host in statics): the values are set in the domain (Data reads them
    /// there), and an exception there fails the test with its text.
    /// </summary>
    internal static class AddInDomain
    {
        internal static void Run(string name, CrossAppDomainDelegate enter, params (string Name, object Value)[] data)
        {
            AppDomain domain = AppDomain.CreateDomain(name, null, AppDomain.CurrentDomain.SetupInformation);
            foreach (var (key, value) in data)
                domain.SetData(key, value);
            domain.DoCallBack(enter);
            string failure = (string)domain.GetData("failure");
            Assert.True(failure == null, failure);
        }

        internal static string Data(string name) => (string)AppDomain.CurrentDomain.GetData(name);

        /// <summary>In the domain: runs the part, keeping its exception (an invoked method's own) as the failure.</summary>
        internal static void Guard(Action part)
        {
            try
            {
                part();
            }
            catch (Exception e)
            {
                AppDomain.CurrentDomain.SetData("failure", (e is TargetInvocationException ? e.InnerException : e).ToString());
            }
        }
    }
}
