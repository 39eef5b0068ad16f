using System;
using System.Collections;
using System.Data;

namespace TORDETOR
{
    /// <summary>
    /// Disposable because it wraps a database connection; dispose it to release that connection.
    /// </summary>
    public interface IConnection : IDisposable
    {
        /// <summary>
        /// Excutes a query
        /// </summary>
        /// <param name="sCommandText">Query in string format</param>
        int ExecuteNonQuery(string sCommandText);

        /// <summary>
        /// Executes a Query with parameters
        /// </summary>
        int ExecuteNonQuery(string sCommandText, ParametersBuilder parameters);

        /// <summary>
        /// Checks if any rows were returned from the input query and wheter the command was successful or not
        /// </summary>
        /// <param name="sCommandText">Fully parameterised Command Text</param>
        /// <param name="oParams">ParamertersBuilder object containing all the parameters</param>
        /// <remarks>
        /// The parameters in the query need to be in the exact same order as added to ParamersBuilder object.
        /// </remarks>
        /// <returns><c>true</c> if the query returns rows, <c>false</c> if the query doesn't return rows or fails</returns>
        bool AnyRowsReturned(string sCommandText, ParametersBuilder oParams);

        /// <summary>
        /// Executes a query and returns it as a DataSet object.
        /// </summary>
        /// <param name="sCommandText">Fully parameterised Command Text</param>
        /// <param name="oParams">ParamertersBuilder object containing all the parameters</param>
        /// <remarks>
        /// The parameters in the query need to be in the exact same order as added to ParamersBuilder object.
        /// </remarks>
        DataSet GetDataSet(string sCommandText, ParametersBuilder oParams);

        /// <summary>
        /// Performs a select query with given parameter and returns Property-Value pairs for the input properties.
        /// </summary>
        /// <param name="command">Fully parameterised Command Text</param>
        /// <param name="oParams">Clone the original parameters object before passing it because the parameters in this command need to be differnt</param>
        /// <param name="propertiesToReturn">Properties to Return</param>
        /// <param name="outProperties">Property-Value pairs returned as an output. Returns null if the command fails</param>
        /// <remarks>
        /// The parameters in inPropertiesPlusValues need to be in the exact same order as added to ParamersBuilder object.
        /// </remarks>
        /// <returns>true if seletct query runs successfully, else false</returns>
        bool RunSelectCommand(string command, ParametersBuilder oParams, string[] propertiesToReturn, out Hashtable outProperties);
        /// <summary>
        /// Reads one column, named by sSIDPropertyName, from the query result as an integer.
        /// </summary>
        int GetValueAsInt(string sCommandText, ParametersBuilder oParams, string sSIDPropertyName);

        /// <summary>
        /// Overload without parameters, for command text that has no placeholders.
        /// </summary>
        string GetValue(string sCommandText, string sSIDPropertyName);

        /// <summary>
        /// Returns value of the select parameter with the input property name as a string
        /// </summary>
        /// <param name="sCommandText">Fully parameterised Command Text</param>
        /// <param name="oParams">ParamertersBuilder object containing all the parameters</param>
        string GetValue(string sCommandText, ParametersBuilder oParams, string sSIDPropertyName);

        /// <summary>
        /// Gets the value of the given propery.
        /// </summary>
        string GetValue2(string sCommandText, ParametersBuilder oParams, string sPropertyName);

        /// <summary>
        /// Returned as object so the interface does not depend on a specific provider's command
        /// type; callers must cast it.
        /// </summary>
        object CreateCommand();

        /// <summary>
        /// The returned transaction is disposable; dispose it after Commit or Rollback so it is
        /// always released.
        /// </summary>
        ITransaction StartTransaction();

    }
}
