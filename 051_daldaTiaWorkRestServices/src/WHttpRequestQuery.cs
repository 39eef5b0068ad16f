using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using daldaTia.IWInterfaces;

namespace daldaTia.Work.RestServices
{
	/// <summary>
	/// WHttpRequestQuery is a helper class for query string construction
	/// </summary>
	public class WHttpRequestQuery
	{
		/// <summary>
		/// Sorted keys give a stable order, so the same queries always build the same string.
		/// </summary>
		private SortedDictionary<string, string> Queries { get; set; }

		public override string ToString()
		{
			if (Queries == null || !Queries.Any())
			{
				return string.Empty;
			}

			StringBuilder timeQueryOperation = new StringBuilder();
			bool isFirstQuery = true;

			foreach (var query in Queries)
			{
				if (isFirstQuery)
				{
					timeQueryOperation.Append("?");
					isFirstQuery = false;
				}
				else
				{
					timeQueryOperation.Append("&");
				}

				// Names and values were encoded in Add, so they are appended as they are here.
				timeQueryOperation.AppendFormat("{0}={1}", query.Key, query.Value);
			}

			return timeQueryOperation.ToString();
		}

		/// <summary>
		/// Add a query to current query list
		/// </summary>
		/// <param name="name">name of query</param>
		/// <param name="value">value of query</param>
		public WHttpRequestQuery Add(string name, string value)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}

			// Empty values are rejected, so a query cannot be sent with a blank value.
			if (string.IsNullOrEmpty(value))
			{
				throw new ArgumentNullException("value");
			}

			// Keys are stored encoded, so a duplicate check compares encoded forms.
			name = WebUtility.UrlEncode(name);
			value = WebUtility.UrlEncode(value);

			if (Queries == null)
			{
				Queries = new SortedDictionary<string, string>();
			}

			// A repeated name replaces the earlier value; repeated keys in one query string are
			// not supported.
			if (Queries.ContainsKey(name))
			{
				Queries[name] = value;
			}
			else
			{
				Queries.Add(name, value);
			}

			return this;
		}

		/// <summary>
		/// Add a bool value query
		/// </summary>
		/// <param name="name">name of query</param>
		/// <param name="value">bool value of query</param>
		public WHttpRequestQuery Add(string name, bool value)
		{
			return Add(name, value ? "true" : "false");
		}

		/// <summary>
		/// Add a integer value query
		/// </summary>
		/// <param name="name">name of query</param>
		/// <param name="value">integer value of query</param>
		public WHttpRequestQuery Add(string name, int value)
		{
			return Add(name, value.ToString());
		}

		/// <summary>
		/// Add a IWRestQuery object to the queries
		/// </summary>
		/// <param name="wQuery">IWRestQuery</param>
		public WHttpRequestQuery Add(IWRestQuery wQuery)
		{
			// Each entry goes through the string Add, so an empty key or value in wQuery throws.
			if (wQuery != null && wQuery.Any())
			{
				foreach (var kv in wQuery)
				{
					Add(kv.Key, kv.Value);
				}
			}
			return this;
		}

		/// <summary>
		/// Clear the current queries
		/// </summary>
		public void Clear()
		{
			Queries?.Clear();
		}

		/// <summary>
		/// Replace the current queries with the input.
		/// </summary>
		/// <param name="other">WHttpRequestQuery</param>
		/// <returns>Returns this WHttpRequestQuery</returns>
		public WHttpRequestQuery Replace(WHttpRequestQuery other)
		{
			// The dictionary is shared, not copied: later Add or Clear on either object changes
			// both, and a null other throws.
			Queries = other.Queries;
			return this;
		}
	}
}
