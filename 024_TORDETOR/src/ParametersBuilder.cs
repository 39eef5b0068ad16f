using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SQLite;

namespace TORDETOR
{
    /// <summary>
    /// Collects named SQLite parameters through a fluent API. Enumerating it yields the parameters
    /// in the order they were added.
    /// </summary>
    public class ParametersBuilder : IEnumerable<SQLiteParameter>
    {
        private readonly List<SQLiteParameter> m_olist = new List<SQLiteParameter>();

        /// <summary>
        /// Gets empty parameters builder
        /// </summary>
        public static ParametersBuilder Empty
        {
            get
            {
                return CreateInstance();
            }
        }

        /// <summary>
        /// Creates new instance of parameters builder
        /// </summary>
        /// <returns>The new instance of parameters builder</returns>
        public static ParametersBuilder CreateInstance()
        {
            return new ParametersBuilder();
        }

        /// <summary>
        /// Add string parameter to list
        /// </summary>
        /// <param name="sParameterName">The name fo the parameter</param>
        /// <param name="sValue">The value fo the parameter</param>
        /// <returns>Self-reference</returns>
        public ParametersBuilder Add(string sParameterName, string sValue)
        {
            Add(sParameterName, DbType.String, sValue);
            return this;
        }

        /// <summary>
        /// Add string parameter to list
        /// </summary>
        /// <param name="sParameterName">The name fo the parameter</param>
        /// <param name="sValue">The value fo the parameter</param>
        /// <param name="nSize">The column size for string value</param>
        /// <returns>Self-reference</returns>
        public ParametersBuilder Add(string sParameterName, string sValue, int nSize)
        {
            m_olist.Add(new SQLiteParameter()
            {
                ParameterName = sParameterName,
                DbType = DbType.String,
                Value = sValue,
                Size = nSize
            });

            return this;
        }

        /// <summary>
        /// Add common parameter to list
        /// </summary>
        /// <param name="sParamName">The name fo the parameter</param>
        /// <param name="dataType">The data type fo the parameter</param>
        /// <param name="oValue">The value fo the parameter</param>
        /// <returns>Self-reference</returns>
        public ParametersBuilder Add(string sParamName, DbType dataType, object oValue)
        {
            m_olist.Add(new SQLiteParameter
            {
                ParameterName = sParamName,
                DbType = dataType,
                Value = oValue
            });

            return this;
        }

        /// <summary>
        /// Gets count of parameters in list
        /// </summary>
        private int Count
        {
            get { return m_olist.Count; }
        }

        /// <summary>
        /// Determines is parameters in builder equals with another parameters list
        /// </summary>
        /// <param name="oParameters">The parameters list to compare with parameters from the builder</param>
        /// <returns>TRUE if parameters from builder are equals with parameters from the list</returns>
        public bool HasSameNames(SQLiteParameterCollection oParameters)
        {
            // The comparison uses names only: the counts must match and every name in oParameters
            // must be in this builder. Values and types are not compared.
            var bHasEqualParameters = Count == oParameters.Count;

            if (bHasEqualParameters)
            {
                var listNames = GetParameterNames();

                foreach (SQLiteParameter oParameter in oParameters)
                {
                    bHasEqualParameters = listNames.Contains(oParameter.ParameterName);

                    if (!bHasEqualParameters)
                        break;
                }
            }

            return bHasEqualParameters;
        }

        /// <summary>
        /// Sets value to parameter by it's name
        /// If parameter is missing then it will be added to list
        /// </summary>
        /// <param name="sParameterName">The parameter name to set value</param>
        /// <param name="type">THe parameter data type</param>
        /// <param name="oValue">The value to set</param>
        /// <returns></returns>
        public ParametersBuilder SetParameterValue(string sParameterName, DbType type, object oValue)
        {
            var bParameterWasSet = false;

            // Updates only the first parameter with a matching name, compared case-sensitively. A
            // type passed here for an existing parameter is ignored.
            foreach (var parameter in this)
            {
                if (parameter.ParameterName == sParameterName)
                {
                    parameter.Value = oValue;
                    bParameterWasSet = true;
                    break;
                }
            }

            if (!bParameterWasSet)
                Add(sParameterName, type, oValue);

            return this;
        }

        /// <summary>
        /// Gets list of parameters names
        /// </summary>
        /// <returns>The list of parameters names</returns>
        private List<string> GetParameterNames()
        {
            var listNames = new List<string>();

            foreach (var oParameters in this)
            {
                listNames.Add(oParameters.ParameterName);
            }

            return listNames;
        }

        /// <summary>
        /// Добавляет в список параметров коллекцию параметров
        /// с уникальными именами и возвращается строку-тэг
        /// </summary>
        /// <param name="listRequestIds">THe list of values to create tags</param>
        /// <returns></returns>
        public string AddDynamicTags(List<int> listRequestIds)
        {
            var idListBuilder = new StringBuilder();
            var count = 0;

            foreach (var value in listRequestIds)
            {
                if (idListBuilder.Length > 0)
                    idListBuilder.Append(", ");

                var tag = "tag" + count;
                idListBuilder.Append("@" + tag);
                Add(tag, DbType.Int32, value);
                count++;
            }

            return idListBuilder.ToString();
        }

        /// <summary>
        /// Добавляет в список параметров коллекцию параметров
        /// с уникальными именами и возвращается строку-тэг
        /// </summary>
        /// <param name="listValues">THe list of values to create tags</param>
        /// <returns></returns>
        public string AddDynamicTags(List<string> listValues)
        {
            var idListBuilder = new StringBuilder();
            var count = 0;

            foreach (var value in listValues)
            {
                if (string.IsNullOrEmpty(value))
                    continue;

                if (idListBuilder.Length > 0)
                    idListBuilder.Append(", ");

                var tag = "tag" + count;
                idListBuilder.Append("@" + tag);
                Add(tag, value);
                count++;
            }

            return idListBuilder.ToString();
        }

        #region IEnumerable implementation

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An System.Collections.IEnumerator object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_olist.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An System.Collections.IEnumerator object that can be used to iterate through the collection.</returns>
        public IEnumerator<SQLiteParameter> GetEnumerator()
        {
            return m_olist.GetEnumerator();
        }

        #endregion
    }
}
