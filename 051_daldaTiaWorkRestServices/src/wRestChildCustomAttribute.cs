/*
 * Abstract base for reading one child custom attribute value nested under its parent value in a
 * library. The constructor fills the path template with the library, the parent and child custom
 * field numbers, and their aliases. Get then runs a timed GET through WRestApiBase and returns the
 * single record found under data. WRestCustom2Attribute and WRestCustom30Attribute only fix the
 * two field numbers.
 */
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>implements rest api /libraries/{library}/custom{idxParent}/{aliasParent}/custom{idxChild}/{aliasChild}</summary>
    [ExcludeFromCodeCoverage]
    public abstract class WRestChildCustomAttribute : WRestApiBase 
    {
        private const string OPERATION = "libraries/{0}/custom{1}/{2}/custom{3}/{4}";
		
        public WRestChildCustomAttribute (string library, int idxParent, string aliasParent, int idxChild, string aliasChild): 
            base()
        {
            // For example, library "L", 1, "A", 2, "B" give "libraries/L/custom1/A/custom2/B"; the
            // aliases are inserted without escaping.
            Operation = string.Format(OPERATION, library, idxParent, aliasParent, idxChild, aliasChild);
        }
		
		/// <summary>
        /// operatino URI
        /// </summary>
        private string Operation { get; set; }

        public GetData Get() 
        {
            Log.TraceEnter();

            Stopwatch perf = new Stopwatch();
            perf.Start();
            // Null when the request fails or the reply cannot be mapped.
            GetData getData = base.Get<GetData>(Operation, Query);
            perf.Stop();


            Log.Debug($"operation: {Operation}, query: {Query}, performance: {perf.ElapsedMilliseconds} ms");

            Log.TraceExit();

            return getData;
        }

        [DataContract]
        public class GetData
        {
            [DataMember(Name = "data")]
			public CustomAttribute Attribute { get; protected set; }
        }

        [DataContract]
        public class CustomAttribute
        {
            [DataMember(Name = "database")]
			public string Database { get; protected set; }
            [DataMember(Name = "description")]
			public string Description { get; protected set; }
            [DataMember(Name = "enabled")]
			public bool Enabled { get; protected set; }
            [DataMember(Name = "hipaa")]
			public bool Hipaa { get; protected set; }
            [DataMember(Name = "id")]
			public string ID { get; protected set; }
            /// <summary>
            /// Only the id is mapped from the nested parent object.
            /// </summary>
            [DataMember(Name = "parent")]
			public ParentCustomAttribute Parent { get; protected set; }
            [DataMember(Name = "wstype")]
			public string WSType { get; protected set; }
        }

        [DataContract]
        public class ParentCustomAttribute
        {
            [DataMember(Name = "id")]
			public string ID { get; protected set; }
        }
    }
}
