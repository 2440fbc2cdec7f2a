/*
 * Wraps a Windows Installer database handle behind data-adapter style calls. Open must run first:
 * it sets the handle that every other method uses, and Dispose closes it. Each query method opens
 * a view on the SQL, executes it, and reads or writes records through the native record API. It
 * closes the handles it created in a finally block and turns any nonzero native status into a
 * Win32Exception. ExecuteQuery copies all rows into an untyped DataTable, and InsertRows builds
 * one parameterized INSERT per DataRow and sends it through ExecuteNonQuery, which commits after
 * every statement.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using Intuit.Jalrato.Esd.Core.Specific.Native;

namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
    internal class MsiDbDataAdaptor : IDisposable
    {
        public string MsiFileName { get; private set; }
        public UInt32 DatabaseHandle { get; private set; }

        /// <summary>
        /// The file name is recorded before the open, so MsiFileName holds the new name even if the
        /// open throws; DatabaseHandle is replaced only on success. The options enum reaches the
        /// native call as a pointer-sized value.
        /// </summary>
        public void Open(string msiFileName, MsiNativeMethods.DatabaseOpenOptions databaseOpenOptions)
        {
            MsiFileName = msiFileName;
            UInt32 dbh;
            UInt32 openResult = MsiNativeMethods.MsiOpenDatabase(msiFileName, (IntPtr)(int)databaseOpenOptions, out dbh);
            if (openResult != 0) throw new Win32Exception((int)openResult);
            DatabaseHandle = dbh;
        }

        /// <summary>
        /// Every call commits the whole database, so each statement is persisted on its own rather
        /// than batched. Each ? in the statement takes the next of the parameters.
        /// </summary>
        public void ExecuteNonQuery(string sql, params string[] parameters)
        {
            UInt32 viewHandle = 0;
            UInt32 recordHandle = 0;
            try
            {
                // Prepare the SQL statements
                UInt32 sqlResult = MsiNativeMethods.MsiDatabaseOpenView(DatabaseHandle, sql, out viewHandle);
                if (sqlResult != 0) throw new Win32Exception((int)sqlResult);
                // A record is created only when there are parameters; otherwise the zero handle is
                // passed to MsiViewExecute and nothing is bound.
                if (parameters.Length > 0) recordHandle = MsiNativeMethods.MsiCreateRecord((uint)parameters.Length);
                for (int i = 0; i < parameters.Length; i++)
                {
                    // Record fields are numbered from 1, so parameter i binds to field i + 1. With
                    // two parameters, the first ? gets field 1 and the second gets field 2.
                    sqlResult = MsiNativeMethods.MsiRecordSetString(recordHandle, (uint)(i + 1), parameters[i]);
                    if (sqlResult != 0) throw new Win32Exception((int)sqlResult);
                }
                sqlResult = MsiNativeMethods.MsiViewExecute(viewHandle, recordHandle);
                if (sqlResult != 0) throw new Win32Exception((int)sqlResult);

                // Commit the change to the database
                sqlResult = MsiNativeMethods.MsiDatabaseCommit(DatabaseHandle);
                if (sqlResult != 0) throw new Win32Exception((int)sqlResult);
            }
            finally
            {
                // Handles are released here whether or not the try failed. A failed close throws
                // from the finally block, in place of any exception already raised in the try.
                if (recordHandle != 0)
                {
                    UInt32 result = MsiNativeMethods.MsiCloseHandle(recordHandle);
                    if (result != 0) throw new Win32Exception((int)result);
                }
                if (viewHandle != 0)
                {
                    // We're done with the view
                    UInt32 result = MsiNativeMethods.MsiViewClose(viewHandle);
                    if (result != 0) throw new Win32Exception((int)result);
                    result = MsiNativeMethods.MsiCloseHandle(viewHandle);
                    if (result != 0) throw new Win32Exception((int)result);
                }
            }
        }

        /// <summary>
        /// Returns field 1 of the first fetched row as a string. A query with no rows fails at
        /// MsiViewFetch with a Win32Exception, and a field whose reported size is zero throws as
        /// unavailable.
        /// </summary>
        public string ExecuteScalar(string sql)
        {
            UInt32 viewHandle = 0;
            UInt32 recordHandle = 0;
            try
            {
                // Prepare the SQL statements
                UInt32 sqlResult = MsiNativeMethods.MsiDatabaseOpenView(DatabaseHandle, sql, out viewHandle);
                if (sqlResult != 0) throw new Win32Exception((int)sqlResult);
                sqlResult = MsiNativeMethods.MsiViewExecute(viewHandle, 0);
                if (sqlResult != 0) throw new Win32Exception((int)sqlResult);

                // Fetch a record
                sqlResult = MsiNativeMethods.MsiViewFetch(viewHandle, out recordHandle);
                if (sqlResult != 0) throw new Win32Exception((int)sqlResult);

                UInt32 length = MsiNativeMethods.MsiRecordDataSize(recordHandle, 1);
                if (length == 0) throw new Exception("Field value unavailable");

                // The buffer gets one slot more than the reported size for the terminating null:
                // for a 5-character value the capacity is 6. That capacity is passed by reference
                // as the buffer size.
                StringBuilder sb = new StringBuilder((int)length + 1);
                UInt32 capacity = (UInt32)sb.Capacity;
                sqlResult = MsiNativeMethods.MsiRecordGetString(recordHandle, 1, sb, ref capacity);
                if (sqlResult != 0) throw new Win32Exception((int)sqlResult);

                return sb.ToString();
            }
            finally
            {
                if (viewHandle != 0)
                {
                    // We're done with the view
                    UInt32 result = MsiNativeMethods.MsiViewClose(viewHandle);
                    if (result != 0) throw new Win32Exception((int)result);
                    result = MsiNativeMethods.MsiCloseHandle(viewHandle);
                    if (result != 0) throw new Win32Exception((int)result);
                }
                if (recordHandle != 0) 
                {
                    UInt32 result = MsiNativeMethods.MsiCloseHandle(recordHandle);
                    if (result != 0) throw new Win32Exception((int)result);
                }
            }
        }

        /// <summary>
        /// Reads field 1 of the first row as a binary stream into a native buffer of exactly the
        /// reported size, then copies those bytes into a managed array. As in ExecuteScalar, no
        /// rows or a zero-size field throws.
        /// </summary>
        public byte[] ExecuteScalarBinary(string sql)
        {
            UInt32 viewHandle = 0;
            UInt32 recordHandle = 0;
            IntPtr intPtr = IntPtr.Zero;
            try
            {
                // Prepare the SQL statements
                UInt32 sqlResult = MsiNativeMethods.MsiDatabaseOpenView(DatabaseHandle, sql, out viewHandle);
                if (sqlResult != 0) throw new Win32Exception((int)sqlResult);
                sqlResult = MsiNativeMethods.MsiViewExecute(viewHandle, 0);
                if (sqlResult != 0) throw new Win32Exception((int)sqlResult);

                // Fetch a record
                sqlResult = MsiNativeMethods.MsiViewFetch(viewHandle, out recordHandle);
                if (sqlResult != 0) throw new Win32Exception((int)sqlResult);

                UInt32 length = MsiNativeMethods.MsiRecordDataSize(recordHandle, 1);
                if (length == 0) throw new Exception("Field value unavailable");

                // Native memory that the finally block frees after it releases the handles.
                intPtr = Marshal.AllocCoTaskMem((int)length);
                byte[] binaryData = new byte[length];
                UInt32 capacity = length;
                sqlResult = MsiNativeMethods.MsiRecordReadStream(recordHandle, 1, intPtr, ref capacity);
                if (sqlResult != 0) throw new Win32Exception((int)sqlResult);

                Marshal.Copy(intPtr, binaryData, 0, (int)length);

                return binaryData;
            }
            finally
            {
                if (viewHandle != 0)
                {
                    // We're done with the view
                    UInt32 result = MsiNativeMethods.MsiViewClose(viewHandle);
                    if (result != 0) throw new Win32Exception((int)result);
                    result = MsiNativeMethods.MsiCloseHandle(viewHandle);
                    if (result != 0) throw new Win32Exception((int)result);
                }

                if (recordHandle != 0) 
                {
                    UInt32 result = MsiNativeMethods.MsiCloseHandle(recordHandle);
                    if (result != 0) throw new Win32Exception((int)result);
                }

                if (intPtr != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(intPtr);
                }
            }
        }

        /// <summary>
        /// Fetches rows until MsiViewFetch reports ERROR_NO_MORE_ITEMS and copies each field as
        /// text into a DataTable named Results. Columns get default names, and their count comes
        /// from the first row, so a query with no rows returns a table with no columns.
        /// </summary>
        public DataTable ExecuteQuery(string sql)
        {
            UInt32 viewHandle = 0;
            try
            {
                // Prepare the SQL statements
                UInt32 sqlResult = MsiNativeMethods.MsiDatabaseOpenView(DatabaseHandle, sql, out viewHandle);
                if (sqlResult != 0) throw new Win32Exception((int)sqlResult);
                sqlResult = MsiNativeMethods.MsiViewExecute(viewHandle, 0);
                if (sqlResult != 0) throw new Win32Exception((int)sqlResult);

                // Record fields are 1-based and DataRow columns are 0-based. Subtracting this
                // offset maps field 1 to column 0, field 2 to column 1, and so on.
                const short msiFieldNum = 1;
                DataTable dataTable = new DataTable("Results");
                bool columnsAddedYet = false;
                while (true)
                {
                    UInt32 recordHandle = 0;
                    try
                    {
                        sqlResult = MsiNativeMethods.MsiViewFetch(viewHandle, out recordHandle);
                        // This is the normal exit. The table is returned from inside the loop, and
                        // both finally blocks still run, releasing any record handle and then the
                        // view.
                        if (sqlResult == MsiNativeMethods.ERROR_NO_MORE_ITEMS) return dataTable;
                        UInt32 fieldCount = MsiNativeMethods.MsiRecordGetFieldCount(recordHandle);
                        if (fieldCount <= 0) throw new Exception("No fields available");

                        if (!columnsAddedYet)
                        {
                            // Columns are created once, sized by the first row's field count;
                            // later rows index into those same columns.
                            for (short i = 0; i < fieldCount; i++)
                            {
                                // We've got no names for the columns as returned
                                dataTable.Columns.Add();
                            }
                            columnsAddedYet = true;
                        }

                        DataRow dataRow = dataTable.NewRow();
                        for (short i = msiFieldNum; i <= fieldCount; i++)
                        {
                            UInt32 length = MsiNativeMethods.MsiRecordDataSize(recordHandle, (UInt32)i);
                            // A field whose reported size is zero is stored as an empty string and
                            // skips the native string read.
                            if (length == 0)
                            {
                                dataRow[i - msiFieldNum] = string.Empty;
                                continue;
                            }

                            StringBuilder sb = new StringBuilder((int)length + 1);
                            UInt32 capacity = (UInt32)sb.Capacity;
                            sqlResult = MsiNativeMethods.MsiRecordGetString(recordHandle, (UInt32)i, sb, ref capacity);
                            if (sqlResult != 0) throw new Win32Exception((int)sqlResult);

                            dataRow[i - msiFieldNum] = sb;
                        }
                        dataTable.Rows.Add(dataRow);
                    }
                    finally
                    {
                        if (recordHandle != 0)
                        {
                            UInt32 result = MsiNativeMethods.MsiCloseHandle(recordHandle);
                            if (result != 0) throw new Win32Exception((int)result);
                        }
                    }
                }
            }
            finally
            {
                if (viewHandle != 0)
                {
                    // We're done with the view
                    UInt32 result = MsiNativeMethods.MsiViewClose(viewHandle);
                    if (result != 0) throw new Win32Exception((int)result);
                    result = MsiNativeMethods.MsiCloseHandle(viewHandle);
                    if (result != 0) throw new Win32Exception((int)result);
                }
            }
        }

        /// <summary>
        /// Note this will just add, not delete the rows.
        /// </summary>
        public void InsertRows(DataTable dataTable)
        {
            // Values are passed as the statement's parameters, so a value containing a quote
            // stays one value.
            string insertCommand = "INSERT INTO `" + dataTable.TableName + "` ";
            // For a table named Prop with columns A and B, each row produces INSERT INTO `Prop`
            // (`A`, `B`) VALUES (?, ?), with the two cells' ToString() values as parameters, and
            // one commit per row. Table and column names go into the text between backticks as
            // they are.
            foreach (DataRow dataRow in dataTable.Rows)
            {
                string fieldNames = "(";
                string values = "VALUES (";
                List<string> parameters = new List<string>();
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    // A null cell adds neither a column name, a ? nor a parameter, so names,
                    // placeholders and parameters stay in step.
                    if (dataRow[i] != null)
                    {
                        if (i != 0)
                        {
                            fieldNames += ", ";
                            values += ", ";
                        }
                        fieldNames += "`" + dataTable.Columns[i].ColumnName + "`";
                        values += "?";
                        parameters.Add(dataRow[i].ToString());
                    }
                }
                fieldNames += ") ";
                values += ")";
                string insertSentence = insertCommand + fieldNames + values;
                ExecuteNonQuery(insertSentence, parameters.ToArray());
            }
        }

        /// <summary>
        /// Delete this table.
        /// </summary>
        public void DeleteTable(string tableName)
        {
            // Goes through ExecuteNonQuery, so the drop is committed at once.
            ExecuteNonQuery("DROP TABLE `" + tableName + "`");
        }

        /// <summary>
        /// Only MsiCondition.TRUE counts as present; any other answer from
        /// MsiDatabaseIsTablePersistent gives false.
        /// </summary>
        public bool IsTablePresent(string tableName)
        {
            MsiNativeMethods.MsiCondition result = MsiNativeMethods.MsiDatabaseIsTablePersistent(DatabaseHandle, tableName);
            if (result == MsiNativeMethods.MsiCondition.TRUE) return true;
            return false;
        }

        public void Dispose()
        {
            // Closes the handle only if Open has set one; the close status is not checked.
            if (DatabaseHandle != 0)
            {
                MsiNativeMethods.MsiCloseHandle(DatabaseHandle);
            }
        }
    }
}
