/*
 * Stores and retrieves files as binary values in table ME240454, builds temporary file names,
 * lists printers, paper bins and files by index, and manages numbered print queues of check jobs.
 * Each database method gets a connection from GetGPConnection, runs parameterized SQL keyed by
 * FILEID and ID, and then calls CloseGPConnection. The listing methods are meant to be called with
 * index 0, 1, 2 and so on until they return an empty string, and they cache their lists in fields
 * between calls. The print methods fill ActiveJob, find or create the queue with AddQueue, and run
 * PrepareCheck before queuing the job. Queue 0 is printed and emptied right away, while other
 * queues keep collecting jobs until the caller prints them.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using System.Xml.XPath;


namespace IxriZa
{
    public partial class ElravioMain : UserControl
    {
        /// <summary>
        /// Reads the whole file at fileName into memory and writes it to the SIGFILE column of the
        /// row for fileID and id, updating the row if it exists and inserting it if not. Returns
        /// true only when the statement affects at least one row; any exception is traced and gives
        /// false.
        /// </summary>
        public bool SaveFile(String dbName, String dsnName, String userName, String password, String fileID, String id, String fileName)
        {
            Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "SaveFile: " + dbName + ", " + dsnName + ", " + userName + ", password****, " + fileID + ", " + id + ", " + fileName);

            bool bResult = false;

            Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "GetGPConnection: " + dbName + ", " + dsnName + ", " + userName + ", password****, " + fileID);

            SqlConnection sqlConn;
            object gpConnObject;
            // CloseGPConnection runs after this block whether or not the connection was obtained,
            // and it receives whatever gpConnObject GetGPConnection set.
            if (GetGPConnection(dbName, dsnName, userName, password, out sqlConn, out gpConnObject))
            {
                FileStream fileStream = null;
                try
                {
                    Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Opening file '" + fileName + "' for read operation.");

                    // Open the file
                    fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);

                    // Get the size of the file
                    FileInfo fileInfo = new FileInfo(fileName);
                    // A file longer than Int32.MaxValue bytes makes Convert.ToInt32 throw an
                    // OverflowException, which the catch below turns into a false result.
                    int numBytes = Convert.ToInt32(fileInfo.Length);

                    // now, read the bytes into a byte array
                    Byte[] bytes = new Byte[numBytes];
                    // FileStream.Read may return fewer bytes than asked, so this loops until the
                    // buffer is full or Read returns 0 at end of file; n starts at 1 only so the
                    // first pass runs. For example, a 10000-byte file read as 4096, 4096 and 1808
                    // bytes ends with read equal to 10000.
                    for (int read = 0, n = 1; read < numBytes && n > 0; read += n)
                        n = fileStream.Read(bytes, read, numBytes - read);

                    string sqlCommand = "";
                    // Any count above zero means a row exists and is updated. A count of 0 leads
                    // to INSERT, and so does the -1 that InternalFileInArchive returns when its
                    // query fails.
                    if (InternalFileInArchive(sqlConn, fileID, id) > 0)
                    {
                        sqlCommand = "UPDATE ME240454 SET SIGFILE=@image WHERE FILEID=@fileID AND ID=@id";
                    }
                    else
                    {
                        sqlCommand = "INSERT INTO ME240454(FILEID,ID,SIGFILE) VALUES(@fileID, @id,@image)";
                    }

                    Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, sqlCommand);
                    SqlCommand cmm = new SqlCommand(sqlCommand, sqlConn);
                    cmm.Parameters.AddWithValue("@image", bytes);
                    // A null fileID is sent as an empty string, the same way InternalFileInArchive
                    // and GetFile send it, so all three match the same rows; id is passed through
                    // unchanged.
                    cmm.Parameters.AddWithValue("@fileID", fileID ?? "");
                    cmm.Parameters.AddWithValue("@id", id);

                    int retval = 0;
                    // ExecuteNonQuery returns the number of affected rows, so 0 means neither the
                    // UPDATE nor the INSERT changed anything and the method returns false.
                    if ((retval = cmm.ExecuteNonQuery()) > 0)
                    {
                        bResult = true;
                    }
                    else
                    {
                        Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Execute non query returned: " + retval);
                    }
                }
                catch (Exception err)
                {
                    Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, ">>>ERROR<<< GetFile: " + err.Message);
                }
                finally
                {
                    if (fileStream != null)
                        fileStream.Close();
                }
            }
            CloseGPConnection(gpConnObject);

            return bResult;
        }

        /// <summary>
        /// Reads the SIGFILE value for fileID and id and writes it to fileName, creating or
        /// overwriting that file. Returns true only when a value was found and written; a missing
        /// row or any exception gives false.
        /// </summary>
        public bool GetFile(String dbName, String dsnName, String userName, String password, String fileID, String id, String fileName)
        {
            Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "GetFile: " + dbName + ", " + dsnName + ", " + userName + ", password****, " + fileID + ", " + id + ", " + fileName);

            bool bResult = false;

            Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "GetGPConnection: " + dbName + ", " + dsnName + ", " + userName + ", password****, " + fileID);

            SqlConnection sqlConn;
            object gpConnObject;
            // The command is built only after a connection exists, because it is bound to sqlConn.
            if (GetGPConnection(dbName, dsnName, userName, password, out sqlConn, out gpConnObject))
            {
                string sqlCommand = "SELECT SIGFILE FROM ME240454 WHERE FILEID=@fileID AND ID=@id";
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, sqlCommand);
                SqlCommand cmm = new SqlCommand(sqlCommand, sqlConn);
                cmm.Parameters.AddWithValue("@fileID", fileID ?? "");
                cmm.Parameters.AddWithValue("@id", id);

                FileStream fileStream = null;
                try
                {
                    // ExecuteScalar returns null when no row matches. A row whose SIGFILE is SQL
                    // NULL comes back as DBNull, so the cast to Byte[] throws and the catch makes
                    // the result false.
                    object obj = cmm.ExecuteScalar();
                    if (obj != null)
                    {
                        // The output file is created only after a value is found, so a missing row
                        // leaves any existing file at fileName untouched.
                        Byte[] bytes = (Byte[])obj;

                        // Create a file
                        fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);

                        // now, write the bytes to the file
                        fileStream.Write(bytes, 0, bytes.Length);

                        bResult = true;
                    }
                    else
                    {
                        Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Returned value equals null");
                    }
                }
                catch (Exception err)
                {
                    Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, ">>>ERROR<<< GetFile: " + err.Message);
                }
                finally
                {
                    if (fileStream != null)
                    {
                        // Flush runs before Close so the written bytes reach the file before the
                        // stream is released; this runs only when the file was actually opened.
                        fileStream.Flush();
                        fileStream.Close();
                    }
                }
            }
            CloseGPConnection(gpConnObject);

            return bResult;
        }

        /// <summary>
        /// Returns true only when exactly one row matches fileID and id. A count of 0, a count of 2
        /// or more, a query error (-1) and a failed connection all return false.
        /// </summary>
        public bool FileInArchive(String dbName, String dsnName, String userName, String password, String fileID, String id)
        {
            Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "FileInArchive: " + dbName + ", " + dsnName + ", " + userName + ", password****, " + fileID + ", " + id);

            bool bResult = false;

            Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "GetGPConnection: " + dbName + ", " + dsnName + ", " + userName + ", password****, " + fileID);

            SqlConnection sqlConn;
            object gpConnObject;
            if (GetGPConnection(dbName, dsnName, userName, password, out sqlConn, out gpConnObject))
            {
                // This test needs exactly 1, while SaveFile treats any count above 0 as an
                // existing row; with two matching rows SaveFile updates, but this method returns
                // false.
                if (InternalFileInArchive(sqlConn, fileID, id) == 1)
                {
                    bResult = true;
                }
            }
            CloseGPConnection(gpConnObject);

            return bResult;
        }

        /// <summary>
        /// Counts the rows in ME240454 that match fileID and id on an already open connection and
        /// returns the count, or -1 if the query throws. It neither opens nor closes the
        /// connection; that stays with the caller.
        /// </summary>
        int InternalFileInArchive(SqlConnection sqlConn, string fileID, string id)
        {
            int count = 0;

            string sqlCommand = "SELECT COUNT(FILEID) FROM ME240454 WHERE FILEID=@fileID AND ID=@id";
            SqlCommand cmm = new SqlCommand(sqlCommand, sqlConn);
            cmm.Parameters.AddWithValue("@fileID", fileID ?? "");
            cmm.Parameters.AddWithValue("@id", id);
            try
            {
                // COUNT comes back from SQL Server as an int, so the unboxing cast matches the
                // returned type.
                count = (int)cmm.ExecuteScalar();
            }
            catch (Exception err)
            {
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, ">>>ERROR<<< FileInArchive: " + err.Message);
                return -1;
            }

            return count;
        }

        /// <summary>
        /// Checks whether the system temp folder can be written by creating, writing and deleting a
        /// one-byte file in it. It sets tempDirectory to the folder and tempDirectoryAccess to true
        /// on success. Otherwise it sets tempDirectoryAccess to false and keeps the path, or
        /// "filefolder" if the path is empty.
        /// </summary>
        private void GetTempDirectory()
        {
            // Path.GetTempPath returns a path ending in a directory separator, so the file name
            // can be joined by plain concatenation.
            string	sPreferedTemp = System.IO.Path.GetTempPath();
            string	testFile = sPreferedTemp + "test.tmp";
            try
            {
                // The using block closes the stream before the existence check and the delete, so
                // the file is not held open when it is deleted.
                using (FileStream fs = new FileStream(testFile,FileMode.Create,FileAccess.Write))
                {
                    fs.WriteByte(0xff);
                }
                if( System.IO.File.Exists(testFile) )
                {
                    System.IO.File.Delete(testFile);
                    tempDirectory = sPreferedTemp;
                    tempDirectoryAccess = true;
                }
            }
            catch(Exception)
            {
                // tempDirectory ends up non-empty here as well, so GetRandomFileName does not run
                // the probe again even though the folder is not writable.
                tempDirectory = sPreferedTemp != String.Empty ? sPreferedTemp : "filefolder";
                tempDirectoryAccess = false;
            }
        }

        /// <summary>
        /// Builds a full path for a new file that does not exist yet, in the temp folder when it is
        /// writable and in failsafeFolder otherwise. failsafeFolder is joined by plain
        /// concatenation, so it must already end with a separator.
        /// </summary>
        public String GetRandomFileName(String failsafeFolder, String fileExtension)
        {
            Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "GetRandomFileName: " + failsafeFolder + ", " + fileExtension);

            string fileName = String.Empty;
            string random = String.Empty;

            // The writability probe runs lazily on the first call and sets tempDirectory; after
            // that the cached result is reused.
            if (tempDirectory == String.Empty)
                GetTempDirectory();

            // tempDirectoryAccess is set by GetTempDirectory, either in this call or in an earlier
            // one.
            if (tempDirectoryAccess)
            {
                do
                {
                    random = System.IO.Path.GetRandomFileName();
                    // Keeps the random name up to and including its dot and then adds
                    // fileExtension, which is expected without a leading dot. For example, a
                    // random name "abcdefgh.xyz" with extension "pdf" gives tempDirectory +
                    // "abcdefgh.pdf". The loop draws new names while the result already exists.
                    fileName = tempDirectory + random.Substring(0, random.IndexOf('.') + 1) + fileExtension;
                }
                while (System.IO.File.Exists(fileName));
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "GetRandomFileName: " + fileName);
                return fileName;
            }
            else
            {
                do
                {
                    random = System.IO.Path.GetRandomFileName();
                    // Same naming as the temp-folder branch, placed in failsafeFolder instead.
                    fileName = failsafeFolder + random.Substring(0, random.IndexOf('.') + 1) + fileExtension;
                }
                while (System.IO.File.Exists(fileName));
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "GetRandomFileName: " + fileName);
                return fileName;
            }
        }


        /// <summary>
        /// Returns MyVersion followed by a space and MyCompiledDate in the current culture's short
        /// date format, or an empty string when no version is known or reading it throws.
        /// </summary>
        public String GetVersion()
        {
            try
            {
                Trace.WriteLine("GetVersion");

                // ReadVersion runs on every call, before MyVersion and MyCompiledDate are read.
                ReadVersion();

                // An empty version returns "" without the date, so callers never get a date on its
                // own.
                if (MyVersion == "")
                    return "";

                return MyVersion + " " + MyCompiledDate.ToShortDateString();
            }
            catch (Exception err)
            {
                LastErrorMessage = err.Message;
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< GetVersion (" + err.GetType().ToString() + "): " + LastErrorMessage);
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, err.StackTrace);
            }

            return "";
        }

        /// <summary>
        /// Returns the name of the installed printer at index, or "" when index is at or past the
        /// end of the list or an error occurs. Callers step index from 0 until they get "".
        /// </summary>
        public String GetListOfPrinters(int index)
        {
            try 
            {
                // The printer list is read once and cached in PrinterList, so printers added or
                // removed later are not seen by later calls.
                if (PrinterList == null)
                    PrinterList = PrinterSettings.InstalledPrinters;
                
                String retval =  "";
                if (index < PrinterList.Count)
                    retval = PrinterList[index];

                Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "GetListOfPrinters: " + index + ", " + retval);


                return retval;
            }
            catch (Exception err)
            {
                LastErrorMessage = err.Message;
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< GetListOfPrinters (" + err.GetType().ToString() + "): " + LastErrorMessage);
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, err.StackTrace);
            }

            return "";
        }

        /// <summary>
        /// Returns the name of the paper source at index for the given printer, or "" past the end
        /// of the list or on error. pdBin is pointed at that printer first.
        /// </summary>
        public String GetListOfBins(int index, String printer )
        {
            try
            {
                // The printer name is assigned only when it changes, so repeated calls for the
                // same printer keep pdBin's existing settings.
                if (pdBin.PrinterSettings.PrinterName != printer)
                    pdBin.PrinterSettings.PrinterName = printer;


                String retval =  "";

                int rawKind = -1;
                if (index < pdBin.PrinterSettings.PaperSources.Count)
                {
                    PaperSource paperSource = pdBin.PrinterSettings.PaperSources[index];
                    retval = paperSource.SourceName;
                    // The RawKind value is only written to the trace; callers get just the source
                    // name.
                    rawKind = paperSource.RawKind;
                }

                Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "GetListOfBins: " + index + ", " + printer + ", " + retval + ", " + rawKind);


                return retval;
            }
            catch (Exception err)
            {
                LastErrorMessage = err.Message;
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< GetListOfBins (" + err.GetType().ToString() + "): " + LastErrorMessage);
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, err.StackTrace);
            }

            return "";
        }

        /// <summary>
        /// Returns the path of the file at index in directory that matches the filetype search
        /// pattern, or "" past the end, for a missing directory, or on error. The matching list is
        /// cached in FileList, together with the directory and pattern it was built from.
        /// </summary>
        public String GetListOfFiles(int index, String directory, String filetype)
        {
            try
            {
                String retval =  "";
                // The list is rebuilt when the directory or pattern changes, and also whenever
                // index is 0, so each new pass from 0 picks up files added or removed since the
                // last pass. For example, calls with index 0, 1 and 2 on the same folder read the
                // disk only once.
                if ( CurDirectory != directory || CurType != filetype || index == 0 )
                {
                    // A missing directory returns "" and leaves the cached list, CurDirectory and
                    // CurType as they were.
                    if ( Directory.Exists(directory))
                    {
                        FileList = Directory.GetFiles(directory, filetype);

                        CurDirectory = directory;
                        CurType = filetype;
                    }
                    else
                        return "";
                }

                // FileList is a one-dimensional array, so GetLength(0) is its length; an index at
                // or past it leaves retval empty.
                if (index < FileList.GetLength(0))
                    retval = FileList[index];

                Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "GetListOfFiles: " + index + ", " + directory + ", " + filetype + ", " + retval);


                return retval;
            }
            catch (Exception err)
            {
                LastErrorMessage = err.Message;
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< GetListOfFiles (" + err.GetType().ToString() + "): " + LastErrorMessage);
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, err.StackTrace);
            }

            return "";
        }
 
       /// <summary>
       /// Searches QueueList for the queue with the given id and returns it, or null. On a match it
       /// stores the queue's list position in Index, which DeleteQueue uses with RemoveAt; that
       /// position stays correct only until QueueList changes.
       /// </summary>
       private PrintQueue GetQueue(int queue)
        {
            for ( int i = 0; i < QueueList.Count; i++ ) 
            {
                PrintQueue	myQueue = (PrintQueue)QueueList[i];
                if (myQueue.QueueId == queue) 
                {
                    // Index is refreshed on each lookup because removals shift the positions of
                    // later queues.
                    myQueue.Index = i;
                    return myQueue;
                }
            }    

            return null;
        }

        /// <summary>
        /// Returns the existing queue with this id, or creates and appends an empty one, so each id
        /// appears in QueueList at most once when queues are added only here.
        /// </summary>
        private PrintQueue AddQueue(int queue)
        {
            // see if there is a queue already
            PrintQueue	myQueue = GetQueue(queue);
            if ( myQueue == null) 
            {
                myQueue = new PrintQueue();

                myQueue.QueueId = queue;

                QueueList.Add(myQueue);

                Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "Create queue: " + queue);
            }
            
            return myQueue;
        }

        /// <summary>
        /// Empties both the Checks and PrintJobs of an existing queue but keeps the queue in
        /// QueueList. Returns false with LastErrorMessage set when the id is unknown or an
        /// exception occurs.
        /// </summary>
        public bool ClearQueue(int queue)
        {
            try
            {
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "ClearQueue: " + queue);

                // Any open preview window is closed first, before the queue it may be showing is
                // emptied.
                if (PreviewWindow != null)
                    PreviewWindow.Close();

                // see if there is a queue already
                PrintQueue myQueue = GetQueue(queue);
                if ( myQueue != null) 
                {
                    // clear our print jobs
                    myQueue.Checks.Clear();
                    myQueue.PrintJobs.Clear();

                    // The zoom factor goes back to 1 whenever a queue is cleared, so the next
                    // preview starts unzoomed.
                    fZoom = 1;

                    return true;
                }

                // An unknown queue id is reported as a failure here, while AddQueue would simply
                // create it.
                LastErrorMessage = "Queue " + queue + " does not exist.";
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, ">>>ERROR<<< " + LastErrorMessage );
                return false;
            }
            catch (Exception err)
            {
                LastErrorMessage = err.Message;
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< ClearQueue (" + err.GetType().ToString() + "): " + LastErrorMessage);
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, err.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Deletes fileName and returns true, or returns false with LastErrorMessage set if
        /// File.Delete throws. File.Delete does not throw for a file that does not exist, so a
        /// missing file also returns true.
        /// </summary>
        public bool FileDelete(String fileName)
        {
            Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "FileDelete: " + fileName);

            try
            {
                 File.Delete(fileName);

                return true;
            }
            catch (Exception err)
            {
                LastErrorMessage = "File " + fileName + " cannot be deleted. " + err.Message;
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, ">>>ERROR<<< " + LastErrorMessage);
                return false;
            }
         }

        /// <summary>
        /// Returns the length of fileName in bytes, or 0 when the file does not exist or reading
        /// its information fails, so 0 cannot tell an empty file from a missing one.
        /// </summary>
        public int FileSize(String fileName)
        {
            Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "FileSize: " + fileName);

            try
            {
                if ( File.Exists(fileName))
                {
                    FileInfo fileInfo = new FileInfo(fileName);
                    return (int)fileInfo.Length;
                }
               return 0;
            }
            catch (Exception err)
            {
                LastErrorMessage = "Retrieving FileInformation for " + fileName + ". " + err.Message;
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, ">>>ERROR<<< " + LastErrorMessage);
                return 0;
            }
         }

        /// <summary>
        /// Removes only the print jobs of an existing queue and keeps its Checks, unlike
        /// ClearQueue. It also resets CurrentCategory and CurrentField to null. Returns false with
        /// LastErrorMessage set for an unknown id or on an exception.
        /// </summary>
        public bool ClearJobsInQueue(int queue)
        {
            try
            {
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "ClearJobsInQueue: " + queue);

                if (PreviewWindow != null)
                    PreviewWindow.Close();

                // These are reset before the queue lookup, so they are cleared even when the queue
                // id turns out not to exist.
                CurrentCategory = null;
                CurrentField = null;

                // see if there is a queue already
                PrintQueue myQueue = GetQueue(queue);
                if ( myQueue != null) 
                {
                    // clear our print jobs
                    myQueue.PrintJobs.Clear();

                    return true;
                }

                LastErrorMessage = "Queue " + queue + " does not exist.";
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, ">>>ERROR<<< " + LastErrorMessage );
                return false;
            }
            catch (Exception err)
            {
                LastErrorMessage = err.Message;
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< ClearJobsInQueue (" + err.GetType().ToString() + "): " + LastErrorMessage);
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, err.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Empties the queue and removes it from QueueList, except queue 0, which is emptied but
        /// stays in the list. Returns false with LastErrorMessage set for an unknown id or on an
        /// exception.
        /// </summary>
        public bool DeleteQueue(int queue)
        {
            try
            {
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "DeleteQueue: " + queue);

                if (PreviewWindow != null)
                    PreviewWindow.Close();

                // see if there is a queue already
                PrintQueue myQueue = GetQueue(queue);
                // myQueue.Index was set by the GetQueue call just above, so RemoveAt removes this
                // queue's own entry.
                if ( myQueue != null) 
                {
                    // clear our stuff
                    myQueue.Checks.Clear();
                    myQueue.PrintJobs.Clear();

                    // unless this is queue zero, remove it from the collection
                    if ( queue != 0 )
                        QueueList.RemoveAt(myQueue.Index);

                    return true;
                }

                LastErrorMessage = "Queue " + queue + " does not exist." ;
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, ">>>ERROR<<< " + LastErrorMessage );
                return false;
            }
            catch (Exception err)
            {
                LastErrorMessage = err.Message;
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< DeleteQueue (" + err.GetType().ToString() + "): " + LastErrorMessage);
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, err.StackTrace);
                return false;
            }
        }
        
        /// <summary>
        /// Turns a two-character hexadecimal string, in either case, into a value from 0 to 255,
        /// adding 16 times the first digit's value to the second digit's value. For example, "a7"
        /// becomes "A7" and gives 160 + 7 = 167. Any character other than 0-9 or A-F in the first
        /// two positions returns -1, characters after the second are ignored, and a string shorter
        /// than two characters throws.
        /// </summary>
        private int Hex2I(String  s)
        {
            // handle lowercase and uppercase
            s = s.ToUpper();

            // set to 0
            int iResult = 0;

            // offset for first character
            if ( s[0] == '0' )
                iResult = 0;
            else if ( s[0] == '1' )
                iResult = 16;
            else if ( s[0] == '2' )
                iResult = 32;
            else if ( s[0] == '3' )
                iResult = 48;
            else if ( s[0] == '4' )
                iResult = 64;
            else if ( s[0] == '5' )
                iResult = 80;
            else if ( s[0] == '6' )
                iResult = 96;
            else if ( s[0] == '7' )
                iResult = 112;
            else if ( s[0] == '8' )
                iResult = 128;
            else if ( s[0] == '9' )
                iResult = 144;
            else if ( s[0] == 'A' )
                iResult = 160;
            else if ( s[0] == 'B' )
                iResult = 176;
            else if ( s[0] == 'C' )
                iResult = 192;
            else if ( s[0] == 'D' )
                iResult = 208;
            else if ( s[0] == 'E' )
                iResult = 224;
            else if ( s[0] == 'F' )
                iResult = 240;
            else 
                return -1;

            // offset for second character
            if ( s[1] == '0' )
                iResult = iResult;
            else if ( s[1] == '1' )
                iResult += 1;
            else if ( s[1] == '2' )
                iResult += 2;
            else if ( s[1] == '3' )
                iResult += 3;
            else if ( s[1] == '4' )
                iResult += 4;
            else if ( s[1] == '5' )
                iResult += 5;
            else if ( s[1] == '6' )
                iResult += 6;
            else if ( s[1] == '7' )
                iResult += 7;
            else if ( s[1] == '8' )
                iResult += 8;
            else if ( s[1] == '9' )
                iResult += 9;
            else if ( s[1] == 'A' )
                iResult += 10;
            else if ( s[1] == 'B' )
                iResult += 11;
            else if ( s[1] == 'C' )
                iResult += 12;
            else if ( s[1] == 'D' )
                iResult += 13;
            else if ( s[1] == 'E' )
                iResult += 14;
            else if ( s[1] == 'F' )
                iResult += 15;
            else 
                return -1;

            // and we're done
            return iResult;
        }
       
        /// <summary>
        /// Queues one original check print job on the given queue after PrepareCheck has prepared
        /// it. For queue 0 the job is printed at once and the queue emptied, and the print result
        /// is returned. For any other queue the method returns true and the job waits to be printed
        /// later. Exceptions are traced, stored in LastErrorMessage and give false.
        /// </summary>
        public bool PrintCheck(
            int queue,
            int checkid, 
            String product,
            String checkPrinter, 
            String checkBin, 
            String checkStubFileName, 
            String overflowPrinter, 
            String overflowBin, 
            String overflowStubFileName,
            String voidString)
        {
            try
            {
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "=======================================================================================");
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PrintCheck");
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "=======================================================================================");
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Queue: " + queue);
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "CheckID: " + checkid);

                // An open preview is closed before ActiveJob is replaced, and bPreview is set to
                // false so this run prints instead of previewing.
                if (PreviewWindow != null)
                    PreviewWindow.Close();

                bPreview = false;

                // ActiveJob and ActiveQueue are shared fields, and PrepareCheck and PrintQueue
                // work on them, so they must be set before those calls.
                ActiveJob = new PrintJob();
                
                ActiveJob.IsCopy			= false;
                ActiveJob.CheckId			= checkid;
                ActiveJob.Product			= product;
                ActiveJob.CheckPrinter		= checkPrinter;
                ActiveJob.CheckBin			= checkBin;
                ActiveJob.CheckFileName		= checkStubFileName;
                ActiveJob.OverflowPrinter	= overflowPrinter;
                ActiveJob.OverflowBin		= overflowBin;
                ActiveJob.OverflowFileName	= overflowStubFileName;
                // An original check has NumberOfCopies 0 and is added to the queue exactly once,
                // not once per copy.
                ActiveJob.NumberOfCopies	= 0;
                ActiveJob.VoidString		= voidString;

                // add our queue if not already
                ActiveQueue = AddQueue(queue);

                // prepare the document (to calculate lines, etc)
                if (!PrepareCheck())
                    return false;
                
                // add it
                ActiveQueue.PrintJobs.Add(ActiveJob);

                // if we only have just queue 0, print it
                if ( queue == 0 )
                {
                    // now print it from queue 0
                    bool result = PrintQueue(0);

                    // Queue 0 is emptied after printing whether printing succeeded or not, so a
                    // failed job is not retried by the next call.
                    ClearQueue(0);

                    return result;
                }
                else
                {
                    // if not, return pending (but good) result
                    return true;
                }
            }
            catch (Exception err)
            {
                LastErrorMessage = err.Message;
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< PrintCheck (" + err.GetType().ToString() + "): " + LastErrorMessage);
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, err.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Works like PrintCheck but sends the check to PDFPrinter, with no paper bins, and records
        /// PDFPath and PDFFileName on the job. Both must be non-empty; otherwise it returns false
        /// with LastErrorMessage set, before any job or queue is created.
        /// </summary>
        public bool PrintCheckToPDF(
            int queue, 
            int checkid, 
            String product,
            String PDFPath,
            String PDFFileName, 
            String checkStubFileName, 
            String overflowStubFileName,
            String voidString)
        {
            try
            {
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "=======================================================================================");
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PrintCheckToPDF");
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "=======================================================================================");
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PDFPath:     " + PDFPath);
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PDFFileName: " + PDFFileName);
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Queue:       " + queue);
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "CheckID:     " + checkid);

                if (PreviewWindow != null)
                    PreviewWindow.Close();

                bPreview = false;

                // The comparison catches only the empty string; a null value passes this check.
                if (PDFPath == "")
                {
                    LastErrorMessage = "PDFPath can not be blank";
                    return false;
                }

                if (PDFFileName == "")
                {
                    LastErrorMessage = "PDFFileName can not be blank";
                    return false;
                }

                ActiveJob = new PrintJob();
                
                ActiveJob.PrintToPDF		= true;
                ActiveJob.IsCopy			= false;
                ActiveJob.CheckId			= checkid;
                ActiveJob.Product			= product;
                // The check and the overflow pages both go to PDFPrinter, so the caller's printer
                // and bin choices do not apply here.
                ActiveJob.CheckPrinter		= PDFPrinter;
                ActiveJob.CheckBin			= "";
                ActiveJob.CheckFileName		= checkStubFileName;
                ActiveJob.OverflowPrinter	= PDFPrinter;
                ActiveJob.OverflowBin		= "";
                ActiveJob.OverflowFileName	= overflowStubFileName;
                ActiveJob.NumberOfCopies	= 0;
                ActiveJob.VoidString		= voidString;
                ActiveJob.PDFPath			= PDFPath;
                ActiveJob.PDFFileName		= PDFFileName;

                // add our queue if not already
                ActiveQueue = AddQueue(queue);

                // prepare the document (to calculate lines, etc)
                if (!PrepareCheck())
                    return false;

                // add it
                ActiveQueue.PrintJobs.Add(ActiveJob);

                // if we only have just queue 0, print it
                if ( queue == 0 )
                {
                    // now print it from queue 0
                    bool result = PrintQueue(0);

                    // As in PrintCheck, queue 0 is emptied after printing whatever the result was.
                    ClearQueue(0);

                    return result;
                }
                else
                {
                    // if not, return pending (but good) result
                    return true;
                }
            }
            catch (Exception err)
            {
                LastErrorMessage = err.Message;
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< PrintCheckToPDF (" + err.GetType().ToString() + "): " + LastErrorMessage);
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, err.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Queues numberOfCopies copy jobs for a check. A count of 0 or less does nothing and
        /// returns true. For queue 0 the copies are printed right away and the queue is emptied;
        /// other queues keep them and the method returns true.
        /// </summary>
        public bool PrintCopy(
            int queue,
            int checkid, 
            String product,
            String checkPrinter, 
            String checkBin, 
            String checkStubFileName, 
            String overflowPrinter, 
            String overflowBin, 
            String overflowStubFileName,
            int numberOfCopies,
            String voidString )
        {
            try
            {
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "=======================================================================================");
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PrintCopy");
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "=======================================================================================");
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Queue: " + queue);
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "CheckID: " + checkid);
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Copies: " + numberOfCopies);

                if (PreviewWindow != null)
                    PreviewWindow.Close();

                // When numberOfCopies is 0 or less, no job is built, the preview flag is left as
                // it was, and the method still returns true below.
                if (numberOfCopies > 0)
                {
                    bPreview = false;

                    ActiveJob = new PrintJob();

                    ActiveJob.IsCopy			= true;
                    ActiveJob.CheckId			= checkid;
                    ActiveJob.Product			= product;
                    ActiveJob.CheckPrinter		= checkPrinter;
                    ActiveJob.CheckBin			= checkBin;
                    ActiveJob.CheckFileName		= checkStubFileName;
                    ActiveJob.OverflowPrinter	= overflowPrinter;
                    ActiveJob.OverflowBin		= overflowBin;
                    ActiveJob.OverflowFileName	= overflowStubFileName;
                    // ActiveJob is added to the queue once per copy, so 3 copies put three entries
                    // for the same job into PrintJobs.
                    ActiveJob.NumberOfCopies	= numberOfCopies;
                    ActiveJob.VoidString		= voidString;

                    // add our queue if not already
                    ActiveQueue = AddQueue(queue);

                    // prepare the document (to calculate lines, etc)
                    if (!PrepareCheck())
                        return false;

                    // add it
                    for ( int i = 0; i < ActiveJob.NumberOfCopies; i++ )
                        ActiveQueue.PrintJobs.Add(ActiveJob);

                    // if we only have just queue 0, print it
                    if ( queue == 0 )
                    {
                        // now print it from queue 0
                        bool result = PrintQueue(0);

                        // Queue 0 is emptied after printing, whether printing succeeded or not.
                        ClearQueue(0);

                        return result;
                    }
                }
                // Reached for other queues with jobs pending and for a copy count of 0 or less;
                // both return true.
                return true;
            }
            catch (Exception err)
            {
                LastErrorMessage = err.Message;
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< PrintCopy (" + err.GetType().ToString() + "): " + LastErrorMessage);
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, err.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Queues a single copy job printed to PDFPrinter into PDFPath and PDFFileName, with the
        /// same blank-argument checks as PrintCheckToPDF. Queue 0 prints and empties at once; other
        /// queues keep the job and return true.
        /// </summary>
        public bool PrintCopyToPDF(
            int queue,
            int checkid, 
            String product,
            String PDFPath,
            String PDFFileName, 
            String checkStubFileName, 
            String overflowStubFileName,
            String voidString)
        {
            try
            {
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "=======================================================================================");
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PrintCopyToPDF");
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "=======================================================================================");
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PDFPath:     " + PDFPath);
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PDFFileName: " + PDFFileName);
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Queue:       " + queue);
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "CheckID:     " + checkid);

                if (PreviewWindow != null)
                    PreviewWindow.Close();

                bPreview = false;

                if (PDFPath == "")
                {
                    LastErrorMessage = "PDFPath can not be blank";
                    return false;
                }

                if (PDFFileName == "")
                {
                    LastErrorMessage = "PDFFileName can not be blank";
                    return false;
                }

                ActiveJob = new PrintJob();

                ActiveJob.PrintToPDF		= true;
                ActiveJob.IsCopy			= true;
                ActiveJob.CheckId			= checkid;
                ActiveJob.Product			= product;
                ActiveJob.CheckPrinter		= PDFPrinter;
                ActiveJob.CheckBin			= "";
                ActiveJob.CheckFileName		= checkStubFileName;
                ActiveJob.OverflowPrinter	= PDFPrinter;
                ActiveJob.OverflowBin		= "";
                ActiveJob.OverflowFileName	= overflowStubFileName;
                // The copy count is fixed at 1 here, so the loop below adds the job once whatever
                // else the caller prints.
                ActiveJob.NumberOfCopies	= 1;
                ActiveJob.VoidString		= voidString;
                ActiveJob.PDFPath			= PDFPath;
                ActiveJob.PDFFileName		= PDFFileName;

                // add our queue if not already
                ActiveQueue = AddQueue(queue);

                // prepare the document (to calculate lines, etc)
                if (!PrepareCheck())
                    return false;
                
                // add it
                for ( int i = 0; i < ActiveJob.NumberOfCopies; i++ )
                    ActiveQueue.PrintJobs.Add(ActiveJob);

                // if we only have just queue 0, print it
                if ( queue == 0 )
                {
                    // now print it from queue 0
                    bool result = PrintQueue(0);

                    // As in the other print methods, queue 0 is emptied whether or not printing
                    // succeeded.
                    ClearQueue(0);

                    return result;
                }
                else
                {
                    // if not, return pending (but good) result
                    return true;
                }
            }
            catch (Exception err)
            {
                LastErrorMessage = err.Message;
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< PrintCopyToPDF (" + err.GetType().ToString() + "): " + LastErrorMessage);
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, err.StackTrace);
                return false;
            }
        }
    }
}
