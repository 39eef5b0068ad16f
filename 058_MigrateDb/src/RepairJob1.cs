/*
 * Repairs links between WORKSPACE rows and the child tables CUSTOM_DATA2 and CUSTOM_DATA30 in a
 * SQL Server Compact database before its data is copied. Run executes a fixed sequence: the
 * shared-child fix for each child table, then restoring null ParentSID values, each call naming
 * the parent and child columns in WORKSPACE for that table. Every statement runs directly on the
 * connection passed to the constructor, with no transaction. Errors are logged per row and per
 * step, so one failing row or step does not stop the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

using daldaTia.Utilities;

namespace MigrateDb
{
    /// <summary>
    /// Takes its connection from the caller and never disposes it; in this program the connection's
    /// lifetime is governed by the using block in Program.MigrateData.
    /// </summary>
    public class RepairJob1 : IRepairJob
    {
        private readonly SqlCeConnection m_oConnection;

        public RepairJob1(SqlCeConnection connection)
        {
            m_oConnection = connection;
        }

        /// <summary>
        /// Returns a new instance on every call; no instance is shared.
        /// </summary>
        public static IRepairJob GetInstance(SqlCeConnection connection)
        {
            return new RepairJob1(connection);
        }

        public void Run()
        {
            // Fix CUSTOM_DATA2 and CUSTOM_DATA30 table to have rows that do not match workspace references.
            FixChildCustomTables();
        }

        /*
         * Case 1:
         * -------
         * Two workspaces may share the same customdata2 row while having different customdata1 data.
         * For each such workspace a proper child row is added under its own parent, the workspace is pointed at it,
         * and the old shared child rows are deleted so that WS references find proper customdata in respective tables.
         * 
         * Case 3:
         * -------
         * ParentSID may be NULL in CUSTOM_DATA2 and CUSTOM_DATA30 tables causing equality problem for these child tables.
         * In this case ParentSID is restored from the WorkSpace table where it is found NULL.
         */
        private void FixChildCustomTables()
        {
            // Both Case 1 calls run before either Case 3 call, one pair per child table.
            try
            {
                // CASE 1
                FixSidInChildCustomTable("CUSTOM_DATA2", "CDATA1", "CDATA2");
                FixSidInChildCustomTable("CUSTOM_DATA30", "CDATA29", "CDATA30");

                // CASE 3
                FixParentSidInChildCustomTable("CUSTOM_DATA2", "CDATA1", "CDATA2");
                FixParentSidInChildCustomTable("CUSTOM_DATA30", "CDATA29", "CDATA30");
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Critical, e, e.Message);
            }
        }

        /// <summary>
        /// Gives each workspace that shares a child row with a workspace of a different parent its
        /// own child row, then deletes the shared rows. The self-join compares the parent and
        /// child columns that are passed in.
        /// </summary>
        private void FixSidInChildCustomTable(string tableName, string parentColumn, string childColumn)
        {
            try
            {
                // The self-join yields each workspace whose child value is also used, within the
                // same DBName, by a workspace with a different parent. For example, workspace 10
                // (parent 1, child 5) and workspace 11 (parent 2, child 5) both appear.
                var qry = "SELECT WK1.DBName, WK1.SID, WK1." + parentColumn + ", WK1." + childColumn + " FROM WORKSPACE WK1 INNER JOIN WORKSPACE WK2 ON (WK1." + childColumn + " = WK2." + childColumn + ") WHERE WK1." + parentColumn + " <> WK2." + parentColumn + " AND WK1.DBName = WK2.DBName;";
                var ds = m_oConnection.GetDataSet(qry);
                // Returns when no conflicts exist, and also when the query failed, because
                // GetDataSet returns null after logging.
                if (ds?.Tables == null || ds.Tables.Count == 0 || ds.Tables[0].Rows == null || ds.Tables[0].Rows.Count == 0) { return; }

                var cdata2ToDelete = new List<int>();

                var propertiesToReturn = new[] { "Alias" };
                var propertiesSID = new[] { "SID" };
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    try
                    {
                        // A NULL in any of these columns makes its cast throw; the per-row catch
                        // logs it and moves on to the next row.
                        var dbName = (string)dr["DBName"];
                        var wsid = (int)dr["SID"];
                        var cdata1 = (int)dr[parentColumn];
                        var cdata2 = (int)dr[childColumn];

                        var qryCdataAlias = string.Format("SELECT Alias FROM {0} WHERE SID = '{1}';", tableName, cdata2);

                        // When the alias cannot be read, the workspace loses its child reference
                        // and the shared row is not queued for deletion by this row.
                        m_oConnection.RunSelectCommand(qryCdataAlias, propertiesToReturn, out Hashtable outProperties);
                        var alias = (string)outProperties?["Alias"];
                        if (string.IsNullOrEmpty(alias))
                        {
                            Log.Error($"Failed to get unique match via {childColumn}.SID = {cdata2}");
                            var qryResetWs = string.Format("UPDATE WORKSPACE SET {0} = NULL WHERE SID = '{1}';", childColumn, wsid);
                            m_oConnection.ExecuteNonQuery(qryResetWs);
                            continue;
                        }

                        // Note that row with cdata2 SID needs to be deleted.
                        if (!cdata2ToDelete.Contains(cdata2)) { cdata2ToDelete.Add(cdata2); }

                        // Single quotes are doubled because these values are placed inside SQL
                        // string literals below.
                        var safeDbName = dbName.Replace("'", "''");
                        var safeAlias = alias.Replace("'", "''");

                        // Adds a copy of the child under the workspace's own parent with the same
                        // alias and an empty description. Continuing the example, for workspace 10
                        // this is a row with ParentSID 1 and the alias of child 5.
                        var qryInsertNew = string.Format("INSERT INTO {0} (DBName, ParentSID, Alias, Description) VALUES ('{1}', '{2}', '{3}', '');", tableName, safeDbName, cdata1, safeAlias);
                        m_oConnection.ExecuteNonQuery(qryInsertNew);

                        var qryCdataSID = string.Format("SELECT SID FROM {0} WHERE DBName = '{1}' AND ParentSID = '{2}' AND Alias = '{3}';", tableName, safeDbName, cdata1, safeAlias);

                        // The new row is found again by DBName, ParentSID and Alias;
                        // RunSelectCommand keeps the values of the last matching row it reads.
                        m_oConnection.RunSelectCommand(qryCdataSID, propertiesSID, out Hashtable GetPropertyHashTable);
                        if (!string.IsNullOrEmpty((string)GetPropertyHashTable?["SID"]) && int.TryParse(GetPropertyHashTable["SID"].ToString(), out var cdata2Sid))
                        {
                            var qryWsCdataUpdate = string.Format("UPDATE WORKSPACE SET {0} = '{1}' WHERE SID = '{2}';", childColumn, cdata2Sid, wsid);
                            m_oConnection.ExecuteNonQuery(qryWsCdataUpdate);
                        }
                        else
                        {
                            Log.Error($"Failed to get new child SID after restore {tableName}.{cdata2}");
                            var qryResetWs = string.Format("UPDATE WORKSPACE SET {0} = NULL WHERE SID = '{1}';", childColumn, wsid);
                            m_oConnection.ExecuteNonQuery(qryResetWs);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.PublishException(ExceptionType.Critical, e, e.Message);
                    }
                }

                // Deletion waits until all rows are processed, so later rows that share the same
                // child can still read its alias; the list holds each SID only once.
                foreach (var cdata2 in cdata2ToDelete)
                {
                    try
                    {
                        var atDelete = string.Format("DELETE FROM {0} WHERE SID = '{1}';", tableName, cdata2);
                        m_oConnection.ExecuteNonQuery(atDelete);
                    }
                    catch (Exception e)
                    {
                        Log.PublishException(ExceptionType.Critical, e, e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Critical, e, e.Message);
            }
        }

        /// <summary>
        /// Reads each distinct (DBName, parent, child) combination with both columns set and runs
        /// one reused parameterised UPDATE per combination. The update only fills a ParentSID that
        /// is NULL, so existing values are never overwritten; for example workspace data (D, 3, 7)
        /// sets ParentSID 3 on child SID 7 of D. When two combinations name different parents for
        /// the same child, the first one processed wins and the later one matches no row.
        /// </summary>
        private void FixParentSidInChildCustomTable(string tableName, string parentColumn, string childColumn)
        {
            try
            {
                var qry = string.Format("SELECT DISTINCT DBName, {0}, {1} FROM WORKSPACE WHERE {0} IS NOT NULL AND {1} IS NOT NULL;", parentColumn, childColumn);
                var ds = m_oConnection.GetDataSet(qry);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    using (var cmd = m_oConnection.CreateCommand())
                    {
                        cmd.CommandText = string.Format("UPDATE {0} SET ParentSID=@parentSID WHERE DBName=@dbName AND SID=@sid AND ParentSID IS NULL;", tableName);
                        // The parameters are created once with these initial values, which are
                        // replaced for every row before the command executes.
                        cmd.Parameters.AddWithValue("@parentSID", 0);
                        cmd.Parameters.AddWithValue("@dbName", "");
                        cmd.Parameters.AddWithValue("@sid", 0);

                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            try
                            {
                                cmd.Parameters["@parentSID"].Value = (int)dr[parentColumn];
                                cmd.Parameters["@dbName"].Value = dr["DBName"].ToString();
                                cmd.Parameters["@sid"].Value = (int)dr[childColumn];
                                cmd.ExecuteNonQuery();
                            }
                            catch (Exception e)
                            {
                                Log.PublishException(ExceptionType.Critical, e, e.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Critical, e, e.Message);
            }
        }
    }
}
