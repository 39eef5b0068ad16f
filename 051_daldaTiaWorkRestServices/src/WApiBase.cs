/*
 * Holds the state shared by every REST call class: the query to append, and the code, error text,
 * exception and raw body of the last request. The setters are protected, so only derived classes
 * update them.
 */
using System;
using static daldaTia.Work.RestServices.WRestResponseContracts;
using daldaTia.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Work.RestServices
{
    public abstract class WApiBase
    {
        public WHttpRequestQuery Query
        {
            get;
            protected set;
        }

        protected WApiBase()
        {
            Query = new WHttpRequestQuery();
        }

        public int LastReturnCode
        {
            get;
            protected set;
        }

        public string LastRequestError
        {
            get;
            protected set;
        }

        public Exception LastRequestException
        {
            get;
            protected set;
        }

        public string LastResponse
        {
            get;
            protected set;
        }

        public int XRateLimit
        {
            get;
            protected set;
        }

        protected bool IsReturnCodeOK( int retCode )
        {
            // Only 200, 201 and 202 count as success. For example, 204 and 304 are both treated as
            // failures.
            return ( retCode >= 200 && retCode <= 202 );
        }
    }
} // namespace daldaTia.Work.RestServices
