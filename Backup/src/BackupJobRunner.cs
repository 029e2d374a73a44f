/*
 * Runs one backup or restore job named on the command line, using rows of tbl_jobdetails in an
 * OleDb database. Local backups copy the sources into a destination folder. Web backups check the
 * account with an HTTP POST, create remote folders over ssh and push the sources through
 * rsetup.bat. Restores look up the paths a backup run recorded in tbl_jobprocess and copy them
 * back, either locally or through rsync-restore.bat. A backup that reaches its copy loop records
 * progress in tbl_schedule_log (keyed by job name and start-time text), in a summary log and in a
 * per-run log, then writes its per-row destination paths to tbl_jobprocess in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Backup.core;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Collections.Specialized;
using System.Net;
using System.Data.OleDb;
using System.Windows.Forms;

namespace Backup
{
    /// <summary>
    /// Holds only static members and no fields, so state moves between methods through arguments,
    /// the database and the log files.
    /// </summary>
    class BackupJobRunner
    {
        /// <summary>
        /// Entry point. Arguments are positional: args[0] is the job name and args[1] chooses local
        /// (L) or web (W). An args[2] equal to R selects a restore, and any other value runs a
        /// backup. Restores also read args[3] to args[5], and args[6] and args[7] when a custom
        /// location is chosen.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Set before any web request. The property is static, so it covers the POSTs made
            // later by copyWeb in this process.
            ServicePointManager.CertificatePolicy = new MyPolicy();
            // Only the exact text R starts a restore. Anything else, including a lower-case r,
            // falls through to the backup branch.
            if (args[2].Equals("R"))
            {
                try
                {
                    string strDate;
                    string strOverwrite;
                    string strLocation;
                    string strMDS;
                    string strCustom;

                    // Restore parameters. args[3] is the backup start time that is compared with
                    // ddateofcopy in tbl_jobprocess, and args[4] equal to 1 means overwrite in
                    // place. For args[5], 0 selects the original location and any other value the
                    // custom-location branch.
                    strDate=args[3];
                    strOverwrite=args[4];
                    strLocation=args[5];
                    // strMDS and strCustom default to empty. They are read from the arguments only
                    // when args[5] is exactly 1, and both restore methods read them only on their
                    // custom-location branch.
                    strMDS="";
                    strCustom="";
                    if(strLocation.Equals("1"))
                    {
                        strMDS=args[6];
                        strCustom=args[7];
                    }
                    // W restores from the web server and any other value goes to restoreLocal.
                    // Each method also returns false by itself when the first row's stored
                    // destination type does not match.
                    if(args[1].Equals("W"))
                    {
                        // The web restore runs only when the configuration check passes. Otherwise
                        // one line with status C and action R is appended to the summary log.
                        if(Backup.core.Utility.checkForFiles())
                        {
                            restoreWeb(args[0],strDate,strOverwrite,strLocation,strMDS,strCustom);
                        }
                        else
                        {
                            logFile(args[0],"C","C","Config Files Missing","N","O",System.DateTime.Now.ToString(),"R");
                        }
                    }
                    else
                    {
                        restoreLocal(args[0],strDate,strOverwrite,strLocation,strMDS,strCustom);
                    }
                }
                catch(Exception e)
                {
                    // An exception that leaves a restore method is only printed to the console. No
                    // log file line or table row is written for it.
                    Console.WriteLine(e.Message);
                }
            }
            else
            {
                // Backup path. The banner is printed before the job type in args[1] is looked at.
                Console.WriteLine("Do not close this window!  Backup2net data backup in progress... ");
                try
                {
                    // L runs the local copy and W the remote upload. Any other value prints the
                    // banner and ends without reading the job.
                    if(args[1].Equals("L"))
                    {
                        copyMain(args[0]);
                    }
                    else if(args[1].Equals("W"))
                    {
                        // Same configuration gate as the web restore, logged with action B instead
                        // of R.
                        if(Backup.core.Utility.checkForFiles())
                        {
                            copyWeb(args[0]);
                        }
                        else
                        {
                            logFile(args[0],"C","C","Config Files Missing","N","O",System.DateTime.Now.ToString(),"B");
                        }
                    }
                }catch(Exception e)
                {
                    // As on the restore side, an exception leaving copyMain or copyWeb is only
                    // echoed. A schedule row already inserted as In Process then keeps that state.
                    Console.WriteLine(e.Message);
                }
            }
        }
        #region Backup Functions

        /// <summary>
        /// Backs up a job whose first row targets a local folder. That first row's overwrite column
        /// picks either one reused folder or a new timestamped one for the whole run. Each row is
        /// copied into a subfolder or file named after its njob_det_id, and the resulting paths are
        /// gathered in htJID. After the loop, the paths are written to tbl_jobprocess so
        /// restoreLocal can find them by job name and start time.
        /// </summary>
        private static void copyMain(String strJob)
        {
            // Maps njob_det_id to the destination path used for that row. It is filled during the
            // copy loop and written to tbl_jobprocess afterwards. A repeated id makes Add throw
            // ArgumentException.
            Hashtable htJID=new Hashtable();
            DirectoryInfo f_info=null;
            FileInfo c_info=null;
            OleDbConnection conn;
            conn=Utility.OpenConnection();
            String ft_flag="";

            // Column positions used below: 0 njob_det_id, 3 source path, 4 source type, 5
            // destination root, 6 destination type, 7 overwrite mode, 8 init status. Reading a
            // null through GetString or GetInt32 throws, so these columns are expected to be
            // filled.
            String sql="Select njob_det_id,njob_id,vname,vsource,vsource_type,"+
						" vdestination,vdest_type,voverwrite,vinit_status from tbl_jobdetails"+
						" where vname=?";
            OleDbParameter[] oparam = new OleDbParameter[1];
            oparam[0] = new OleDbParameter("@vname",strJob);
            OleDbDataReader oreader = Utility.GetReader(ref conn, sql, oparam);
			// Nothing is copied unless the job has at least one row and the first row's
			// destination type is L. Only the first row is checked, and the reader stays on that
			// row for the do-while below.
			if(oreader.Read() && oreader.GetString(6).Equals("L"))
			{
                // strDest is read once from the first row and serves as the root for every row of
                // the job, whatever later rows hold in their destination column.
                String strDest=oreader.GetString(5);
				String m_log,c_log,c_name;
                Boolean summary_flag =true;

                // voverwrite N keeps every run. For example, destination D:\bk and job Daily give
                // D:\bk\Daily_multiple\Daily followed by the file-time digits. Any other value
                // reuses D:\bk\Daily_single. ft_flag carries this choice to the tbl_jobprocess
                // step.
                if(oreader.GetString(7).Equals("N"))
                {
                    strDest += "\\"+strJob+"_multiple\\"+strJob+DateTime.Now.ToFileTime();
                    ft_flag="N";
                }
                else
                {
                    strDest += "\\"+strJob+"_single";
                    ft_flag="O";
                }

                // m_log is taken once and reused as the ddate key. logSchedule's later updates
                // find the row inserted below only because they pass exactly this text, and
                // tbl_jobprocess stores it as ddateofcopy.
                m_log=DateTime.Now.ToString();

                c_log="";
				// The per-run log name comes from the same time text with slashes and colons
				// turned into hyphens and spaces into underscores. A time part h:m:s, for example,
				// becomes h-m-s, so the text is usable as a file name.
				c_name=strJob+"_log_"+m_log.Replace("/","-").Replace(" ","_").Replace(":","-") + ".rtf";

                // Starts the per-run log. Later skip and error messages for this run are appended
                // to the same file through c_name.
                logRsync(c_name,"Error log for the job  "+strJob+" on "+m_log+"\r\n");

                // Inserts the schedule row (strOpt I) with status I. The FAILURE and SUCCESS calls
                // later pass strOpt U and update this row by job name and m_log.
                logSchedule(strJob,"I","I","In Process","N","O",m_log,"B");

                // The summary line takes a fresh time, not m_log, so its time text can differ from
                // the schedule key by the time taken since m_log was read.
                logFile(strJob,"I","I","In Process","N","O",System.DateTime.Now.ToString(),"B");

				// A do-while is used because the if above already read the first row. A continue
				// in the body still evaluates oreader.Read(), so it moves on to the next row.
				do
				{
					try
					{
                        // Source type D is a directory, and every other value is handled as a
                        // single file.
                        if(oreader.GetString(4).Equals("D"))
						{
                            f_info=new DirectoryInfo(oreader.GetString(3));
                            
                            // A missing source directory is logged and skipped before any htJID
                            // entry is made, so no tbl_jobprocess row is written for it.
                            if(!f_info.Exists)
                            {
                                logRsync(c_name,"The specified directory "+oreader.GetString(3)+"doesn't exist.");
                                continue;
                            }

                            // Directory rows land in strDest\_<id>\. The length handed on is 244
                            // minus this path's length; with a 30-character c_log it is 214.
                            c_log=strDest+"\\_"+oreader.GetInt32(0)+"\\";

							try
							{
								// The path is recorded before copying starts, so a row whose copy
								// fails inside Copy still gets a tbl_jobprocess entry. A duplicate
								// id throws here and lands in the generic catch, which logs the
								// row as not copied.
								htJID.Add(oreader.GetInt32(0),strDest+"\\_"+oreader.GetInt32(0)+"\\");
								
								// discardLength is the source path's length. strFileStamp is this
								// run's log name, so Copy copies only new or newer files and logs
								// its failures into this run's log.
								copyDirectory(oreader.GetString(3)
									,strDest+"\\_"+oreader.GetInt32(0)+"\\"
									,oreader.GetString(3).Length,244-c_log.Length,c_name);
							}
							catch(PathTooLongException e)
							{
                                // These catches log the row and move on to the next one. None of
                                // them clears summary_flag, so a run with skipped rows can still
                                // end as SUCCESS.
                                logRsync(c_name," "+oreader.GetString(3)+" can't be copied due to longer file/path length.");
                                continue;
							}
							catch(UnauthorizedAccessException e)
							{
                                logRsync(c_name," "+oreader.GetString(3)+" can't be copied due to insufficient permissions.");
                                continue;
							}
							catch(Exception e)
							{
                                logRsync(c_name," "+oreader.GetString(3)+" cannot be copied.");
                                continue;
							}
						}
						else
						{
							try
							{
                                // File rows create the destination root here because CopyTo needs
                                // an existing folder, whereas directory rows rely on Copy to
                                // create theirs.
                                c_info=new FileInfo(oreader.GetString(3));
                                f_info=new DirectoryInfo(strDest);

                                if(!f_info.Exists)
                                {
                                    f_info.Create();
                                }

                                if(c_info.Exists)
                                {
                                    // The copy is named only by id and underscore: row 12 of a
                                    // reused folder becomes D:\bk\Daily_single\12_. The original
                                    // file name is not part of the target path.
                                    c_log=strDest+"\\"+oreader.GetInt32(0)+"_";

                                    htJID.Add(oreader.GetInt32(0),strDest+"\\"+oreader.GetInt32(0)+"_");

                                    FileInfo c_info1=new FileInfo(c_log);

                                    // Copies when the target is absent or the source's last write
                                    // time is later. Equal or older sources are left alone, which
                                    // keeps repeated runs into the single folder incremental.
                                    if(!c_info1.Exists || c_info.LastWriteTime > c_info1.LastWriteTime)
                                        c_info.CopyTo(strDest+"\\"+oreader.GetInt32(0)+"_",true);
                                    c_info1=null;
                                }
                                else
                                {
                                    // A missing source file is logged, no htJID entry is made and
                                    // the row is not counted as a failure.
                                    logRsync(c_name,"The specified file "+oreader.GetString(3)+"doesn't exist.");
                                }
                                f_info=null;
                                c_info=null;
                            }
                            catch(PathTooLongException e)
                            {
                                logRsync(c_name," "+oreader.GetString(3)+" can't be copied due to longer file/path length.");
                                continue;
                            }
                            catch(UnauthorizedAccessException e)
                            {
                                logRsync(c_name," "+oreader.GetString(3)+" can't be copied due to insufficient permissions.");
                                continue;
                            }
                            catch(Exception e)
                            {
                                logRsync(c_name," "+oreader.GetString(3)+" cannot be copied.");
                                continue;
                            }
						}
					}
					catch(Exception e)
					{
                        // Reached only for exceptions outside the inner try blocks, such as
                        // reading a null column or passing an invalid path to the DirectoryInfo
                        // constructor in the directory branch. The row is skipped and the loop
                        // goes on.
                        summary_flag = false;
                        // logSchedule opens a connection of its own, separate from conn and its
                        // open reader. Several failures rewrite the same schedule row, keyed by
                        // m_log.
                        logSchedule(strJob, "F", "U", "FAILURE", "F", "F", m_log, "B");
					}
				}while(oreader.Read());
				oreader.Close();

                // summary_flag decides the final state. On success the schedule row is updated to
                // SUCCESS. After a failure the schedule row was already set inside the loop, so
                // only the summary log line is written here.
                if(summary_flag)
                {
                    logSchedule(strJob, "S", "U", "SUCCESS", "N", "N", m_log, "B");
                    logFile(strJob, "S", "U", "SUCCESS", "N", "N", System.DateTime.Now.ToString(), "B");
                }
                else
                    logFile(strJob, "F", "U", "FAILURE", "F", "F", System.DateTime.Now.ToString(), "B");


                //ADD to tbl_jobprocess
                OleDbParameter[] op1=null;
                OleDbTransaction otrans=null;

                // Hashtable enumeration order is not insertion order, so tbl_jobprocess rows are
                // written in no particular id order.
                IDictionaryEnumerator c_en=htJID.GetEnumerator();

                // In timestamped mode every run adds new rows, one per recorded id, all carrying
                // m_log as ddateofcopy; a restore selects them by that text. With an empty htJID,
                // an empty transaction is committed.
                if(ft_flag.Equals("N"))
                {
                    otrans=conn.BeginTransaction();

                    sql="Insert into tbl_jobprocess(vname,njob_det_id,vactual_copy,ddateofcopy) Values(?,"+
					"?,?,?)";
				    while(c_en.MoveNext())
				    {
					    op1=new OleDbParameter[4];
					    op1[0]=new OleDbParameter("@vname",strJob);
					    op1[1]=new OleDbParameter("@jdid",c_en.Key);
					    op1[2]=new OleDbParameter("@vact_copy",c_en.Value);
                        op1[3] = new OleDbParameter("@ddate", m_log);

					    // Every insert passes the same otrans, so all rows of the run are
					    // committed together by the Commit below.
					    Utility.ExecuteSql(ref conn, ref otrans, sql, ref op1);
					    op1=null;
				    }
                    otrans.Commit();
                    op1=null;
                }
                else if(ft_flag.Equals("O"))
                {
                    // In reuse mode, the old row for each job and id is deleted before the new one
                    // is inserted, both in one transaction. The table therefore keeps one current
                    // entry per recorded row of the job.
                    otrans=conn.BeginTransaction();

                    String sql1="Delete from tbl_jobprocess where vname=? AND njob_det_id=?";

                    sql="Insert into tbl_jobprocess(vname,njob_det_id,vactual_copy,ddateofcopy) Values(?,"+
                        "?,?,?)";

                    while(c_en.MoveNext())
                    {
                        op1=new OleDbParameter[2];
                        op1[0]=new OleDbParameter("@vname",strJob);
                        op1[1]=new OleDbParameter("@jdid",c_en.Key);
                   
                        Utility.ExecuteSql(ref conn, ref otrans, sql1, ref op1);
                        op1=null;

                        op1=new OleDbParameter[4];
                        op1[0]=new OleDbParameter("@vname",strJob);
                        op1[1]=new OleDbParameter("@jdid",c_en.Key);
                        op1[2]=new OleDbParameter("@vact_copy",c_en.Value);
                        op1[3]=new OleDbParameter("@ddate",m_log);

                        Utility.ExecuteSql(ref conn, ref otrans, sql, ref op1);
                        op1=null;
                    }
                    otrans.Commit();
                    op1=null;
                }
            }
            // Closed on both paths, including when the job had no rows or its first row was not a
            // local job.
            conn.Close();
        }
        /// <summary>
        /// Wraps Copy with no filters and overwrite on, and drops an IOException thrown out of it.
        /// Copy itself catches every exception it meets, so callers get no failure signal. A null
        /// strFileStamp is what restoreLocal passes: copy everything, log nothing.
        /// </summary>
        public static void copyDirectory(String strSource,String strDestination,int discardLength,int validLength,String strFileStamp)
		{
			try
			{
                Copy(new DirectoryInfo(strSource),new DirectoryInfo(strDestination),null,null,true,discardLength,validLength,strFileStamp);
			}
			catch(IOException e)
			{
			}
		}
        /// <summary>
        /// Recursive copy. It lists the source's files and subdirectories, creates the destination,
        /// recurses into each subdirectory and then copies the files. With a strFileStamp it acts
        /// as a backup, copying only new or newer files and appending failures to that log. With
        /// null it copies every file and logs nothing. discardLength and validLength are handed
        /// unchanged to each recursive call.
        /// </summary>
        public static void Copy(DirectoryInfo SourceDirectory, DirectoryInfo DestinationDirectory,String SourceDirectoryFilter, String SourceFileFilter, bool Overwrite,int discardLength,int validLength,String strFileStamp)
        {
            try
            {
                DirectoryInfo[] vSourceSubDirectories;
                FileInfo[] vFiles;

                // Listing and creating the destination are done before any recursion. If any of it
                // throws, this directory and everything below it is skipped after one log line.
                try
                {
                    // Get a list of files and subdirectories

                    if (SourceFileFilter != null)
                        vFiles = SourceDirectory.GetFiles(SourceFileFilter.Trim());
                    else
                        vFiles = SourceDirectory.GetFiles();

                    // A null filter lists everything. A non-null one is trimmed and used as a
                    // search pattern for GetDirectories, and likewise for GetFiles above.
                    if (SourceDirectoryFilter != null)
                        vSourceSubDirectories = SourceDirectory.GetDirectories(SourceDirectoryFilter.Trim());
                    else
                        vSourceSubDirectories = SourceDirectory.GetDirectories();

                    // Create the destination directory if it does not exist

                    if (!DestinationDirectory.Exists)
                        DestinationDirectory.Create();

                }
                catch (PathTooLongException e)
                {
                    // Without a log name nothing is recorded, so in restore mode a skipped subtree
                    // leaves no trace.
                    if (strFileStamp != null)
                    {
                        logRsync(strFileStamp, " " + SourceDirectory.ToString() + " can't be copied due to longer path.");
                    }
                    return;
                }
                catch (UnauthorizedAccessException e)
                {
                    if (strFileStamp != null)
                    {
                        logRsync(strFileStamp, " " + SourceDirectory.ToString() + " can't be copied due to insufficient permissions.");
                    }
                    return;
                }
                catch (Exception e)
                {
                    if (strFileStamp != null)
                    {
                        logRsync(strFileStamp, " " + SourceDirectory.ToString() + " cannot be copied.");
                    }
                    return;
                }

                // Recursively deal with the source subdirectories

                foreach (DirectoryInfo vSourceSubDirectory in vSourceSubDirectories)
                {
                    // Destinations mirror names one level at a time: a source subfolder Photos
                    // under destination X becomes X\Photos, which the recursive call creates if
                    // absent.
                    Copy(vSourceSubDirectory, new DirectoryInfo(DestinationDirectory.FullName + @"\" + vSourceSubDirectory.Name),SourceDirectoryFilter,SourceFileFilter,Overwrite,discardLength,validLength,strFileStamp);
                }

                // Copy the files

                FileInfo vTargetFile;

                foreach (FileInfo vSourceFile in vFiles)
                {
                    try                        
                    {
                        vTargetFile=new FileInfo(DestinationDirectory.FullName + @"\" + vSourceFile.Name);
                        
                        // Restore mode: the copy always runs, and Overwrite decides whether an
                        // existing target is replaced.
                        if(strFileStamp==null)
                        {
                            vSourceFile.CopyTo(DestinationDirectory.FullName + @"\" + vSourceFile.Name, Overwrite);
                        }
                        else
                        {
                            // Backup mode: files whose target exists and is at least as recent are
                            // skipped.
                            if(!vTargetFile.Exists || vSourceFile.LastWriteTime>vTargetFile.LastWriteTime)
                            {
                                vSourceFile.CopyTo(DestinationDirectory.FullName + @"\" + vSourceFile.Name, Overwrite);
                            }
                        }
                        vTargetFile=null;
                    }
                    catch (PathTooLongException e)
                    {
                        // Per-file failures are logged and the loop continues with the next file,
                        // so one unreadable file does not stop its siblings.
                        if (strFileStamp != null)
                        {
                            logRsync(strFileStamp, " " + vSourceFile.FullName + " cannot be copied due to longer path length.");
                        }
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        if (strFileStamp != null)
                        {
                            logRsync(strFileStamp, " " + vSourceFile.FullName + " cannot be copied due to insufficient permissions.");
                        }
                    }
                    catch (Exception e)
                    {
                        if (strFileStamp != null)
                        {
                            logRsync(strFileStamp, " " + vSourceFile.FullName + " cannot be copied.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Backs up a job to a remote server. It reads the account from tbl_user_details and checks
        /// it with a POST to weblog.php, which also returns an id. It creates remote folders over
        /// ssh when needed, runs rsetup.bat once per existing source row and reports the uploaded
        /// size with a second POST. Finally it records the remote paths in tbl_jobprocess and
        /// pushes the local database file to the web server through rsync.
        /// </summary>
        private static void copyWeb(String jobName)
		{
			Hashtable htJID=new Hashtable();
			// weblog.php is appended directly to WebUrl, so the setting needs its trailing
			// separator.
			String webURL=Backup.core.Settings.WebUrl;
			WebClient wC=new WebClient();
			NameValueCollection nvc=new NameValueCollection();
            Boolean jsFlag = false;
			
			String iData="",fData="",webId="";
            //Get Details from tbl_user_details
			
			String jwUser="",jwName="",jwPass="";
			String webLocalFolder,ft_flag="";
			
			OleDbConnection conn;
			conn=Utility.OpenConnection();

			// Only the first row of tbl_user_details is read. It must have a non-null, non-blank
			// login and status I, or an NA error is recorded and the job ends before any job rows
			// are read.
			String sql="Select vlinux_login,vstatus,vuser_name,vpassword from tbl_user_details";
            OleDbParameter[] oparam = null;
            OleDbDataReader oreader = Utility.GetReader(ref conn, sql, oparam);
            if(oreader.Read() && !oreader.IsDBNull(0) && oreader.GetString(0).Trim().Length>0 && oreader.GetString(1).Trim().Equals("I"))
            {
                // The login (column 0) names the home folder on the server and the ssh user. The
                // user name (column 2) goes into the POST and the rsync target.
                jwUser=oreader.GetString(0);
                jwName = oreader.GetString(2);
                // The stored column 3 value is passed through test.expandThis before being sent in
                // the p field.
                jwPass = test.expandThis(oreader.GetString(3));
                oreader.Close();
            }
            else
            {
                oreader.Close();
                // reportError writes through conn, which this path closes right after.
                reportError(ref conn, jobName, "NA", "User details not present, else, status improper");
                conn.Close();
                return;
            }


            sql = "Select njob_det_id,njob_id,vname,vsource,vsource_type,"+
						" vdestination,vdest_type,voverwrite,vinit_status from tbl_jobdetails"+
						" where vname=?";
            oparam = new OleDbParameter[1];
            oparam[0] = new OleDbParameter("@vname", jobName);
            oreader = Utility.GetReader(ref conn, sql, oparam);
            
			// Progress markers go to Process.txt in the log folder, a file shared by every run.
			logRsync("Process.txt","Values retrieved from tbl_jobdetails");
			if(oreader.Read())
			{
				logRsync("Process.txt","Values present in tbl_jobdetails");
				// First POST: stat S with size 0 and wid 0. The same collection is reused for the
				// second POST, where Set replaces these values.
				nvc.Add("user",jwName);
				nvc.Add("p",jwPass);
				nvc.Add("jobname",jobName);
				nvc.Add("stat","S");
				nvc.Add("size","0");
				nvc.Add("wid","0");
				
				byte[] rData=null;
                try
                {
                    // Any exception from the request, for example a network failure or an HTTP
                    // error status, is recorded as NA and ends the job before the schedule log is
                    // touched.
                    rData = wC.UploadValues(webURL + "weblog.php", "POST", nvc);
                }
                catch (Exception e)
                {
                    oreader.Close();
                    reportError(ref conn, jobName, "NA", "Connection not available.");
                    conn.Close();
                    return;
                }
				// The reply is read as ASCII text.
				String retData=System.Text.Encoding.ASCII.GetString(rData);

                //if hosting is deleted,
                //if space is not configured for the user,
                //if user is not there or wrong user...

				if(retData!="" && retData[0]!='O')
				{
                    oreader.Close();
                    // A reply not starting with O is a refusal. The four known two-letter codes
                    // get specific messages and anything else a generic one, all under code NA.
                    if (retData.Equals("NP"))
                    {
                        reportError(ref conn, jobName, "NA", "User not paid for the backup space.");
                    }
                    else if (retData.Equals("NC"))
                    {
                        reportError(ref conn, jobName, "NA", "User space not configured.");
                    }
                    else if (retData.Equals("NU"))
                    {
                        reportError(ref conn, jobName, "NA", "User not present in the web server.");
                    }
                    else if (retData.Equals("NS"))
                    {
                        reportError(ref conn, jobName, "NA", "No free space left for the user.");
                    }
                    else
                    {
                        reportError(ref conn, jobName, "NA", "User cannot be validated against the server.Connection not available.");
                    }
                    conn.Close();
                    return;
				}
                else
                {
                    // Everything after the first two characters is kept as the web id for the
                    // second POST; a reply O:57, for instance, gives 57.
                    webId = retData.Substring(2, retData.Length - 2);
                }

                if (oreader.GetString(7).Equals("N"))
                {
                    webLocalFolder = jobName + DateTime.Now.ToFileTime();
                    fData = " mkdir ~/" + jobName + "_multiple/" + webLocalFolder;
                    webLocalFolder = jobName+"_multiple/" + webLocalFolder;
                    ft_flag = "N";
                }
                else
                {
                    webLocalFolder = jobName + "_single";
                    ft_flag = "O";
                }

                if (oreader.GetString(8).Equals("O"))
                {
                    iData = "mkdir ~/"+jobName+"_single && mkdir ~/" + jobName + "_multiple";
                    jsFlag = true;
                }

				// Joins the two commands with &&. With both set and job J this gives mkdir
				// ~/J_single && mkdir ~/J_multiple && mkdir ~/J_multiple/J<time>. With only one
				// set that one is used alone; with neither, iData stays empty and no ssh call is
				// made.
				iData+=iData.Length > 0 && fData.Length > 0?" && "+fData:fData;

                // The check for local jobs comes after the login POST, so a local job sent down
                // this path still contacts the server before NW is recorded.
                if (oreader.GetString(6).Equals("L"))
                {
                    oreader.Close();
                    reportError(ref conn, jobName, "NW", "Not a web based job.");
                    conn.Close();
                    return;
                }

                String cygPath;
                String strTransfer;
                
                // The batch files run below are looked up in the SSHPath folder.
                cygPath = Backup.core.Settings.SSHPath + @"\";
                
                // Remote target in rsync form, e.g. name@server:/home/login/J_single. Each row
                // appends its own _<id>/ or <id>_ suffix.
                strTransfer = jwName + "@" + Backup.core.Settings.ActiveServer + ":/home/" + jwUser + "/" + webLocalFolder;

                // One Process object is reused for every rsetup.bat call and later for
                // ssh-execute.bat. Only its StartInfo changes between starts.
                Process sshProcess = new Process();
                sshProcess.EnableRaisingEvents = false;

                sshProcess.StartInfo.CreateNoWindow = false;
                sshProcess.StartInfo.UseShellExecute = false;
                sshProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                // The mkdir chain runs over ssh before any upload, wrapped in double quotes for
                // createSSHConnection. A false result ends the job quietly, with no schedule row,
                // error row or log line written.
                if (iData.Length > 0)
                {
                    String args = "\"" + iData + "\"";
                    // The folders are made on ActiveServer with the login name, the same host and
                    // home folder that strTransfer points at.
                    bool retVal = createSSHConnection(jwUser, Backup.core.Settings.ActiveServer, args);
                    if (!retVal)
                    {
                        //dead host
                        oreader.Close();
                        conn.Close();
                        return;
                    }
                }

                // rsetup.bat gets two arguments: the quoted local cygdrive path and the remote
                // target.
                sshProcess.StartInfo.FileName = cygPath + @"rsetup.bat";
                DateTime dTime = DateTime.Now;
                // Per-run log name built as in copyMain. m_log below keeps the untransformed time
                // text as the schedule key and later as ddateofcopy.
                String logName = dTime.ToString();
                logName = logName.Replace("/", "-").Replace(" ", "_").Replace(":", "-");
                logName =  jobName+"_log_"+logName + ".rtf";
                String m_log = dTime.ToString();
                Boolean summary_flag = true;

                logSchedule(jobName, "I", "I", "In Process", "N", "O", m_log, "B");
                logFile(jobName, "I", "I", "In Process", "N", "O", m_log, "B");

				do
				{
					try
					{
                        // Directory rows send the folder's contents. The trailing slash on the
                        // source makes rsync put what is inside C:\Data into _<id>/ instead of a
                        // nested Data folder.
                        if(oreader.GetString(4).Equals("D"))
						{
                            DirectoryInfo sdi = new DirectoryInfo(oreader.GetString(3));

                            if(!sdi.Exists)
                            {
                                logRsync(logName, "The specified directory " + oreader.GetString(3) + " doesn't exist.\r\n");
                                continue;
                            }

                            // For source C:\Data and row 12 the arguments are
                            // /"cygdrive"/"C"/"Data"/ name@server:/home/login/J_single/_12/.
                            sshProcess.StartInfo.Arguments = @"/""cygdrive""/" + getSourceTransNew(oreader.GetString(3)) + "/" + " " + strTransfer + "/_" + oreader.GetInt32(0) + "/";
                            // The path is recorded after the existence check and before rsetup.bat
                            // runs, so a transfer that fails still leaves an entry.
                            htJID.Add(oreader.GetInt32(0), strTransfer + "/_" + oreader.GetInt32(0) + "/");
                            sshProcess.Start();
                            // Rows run one after another. summary_flag changes only through
                            // exceptions, not through the batch file's exit code.
                            sshProcess.WaitForExit();
						}
						else
                        {
                            // File rows upload to <target>/<id>_, naming the remote copy by id
                            // only.
                            FileInfo cInfo = new FileInfo(oreader.GetString(3));


                            if (cInfo.Exists)
						    {
                                htJID.Add(oreader.GetInt32(0),strTransfer+"/"+oreader.GetInt32(0)+"_");

                                sshProcess.StartInfo.Arguments = @"/""cygdrive""/" + getSourceTransNew(oreader.GetString(3)) + " "
                                    + strTransfer + "/" + oreader.GetInt32(0) + "_";

                                sshProcess.StartInfo.CreateNoWindow = false;
                                sshProcess.Start();
                                sshProcess.WaitForExit();
							}
							else
							{
                                // A missing file is logged and skipped, with no htJID entry and no
                                // failure flag.
                                logRsync(logName,"The specified file "+oreader.GetString(3)+" doesn't exist.\r\n");
                            }
                            cInfo = null;
                        }
					}
					catch(Exception e)
					{
                        // An exception marks the whole run as failed and updates the schedule row
                        // at once. The loop continues with the next row.
                        summary_flag = false;
                        logSchedule(jobName, "F", "U", "FAILURE", "F", "F", m_log, "B");
					}
				}while(oreader.Read());
				oreader.Close();

                // Size reporting and the second POST happen only after a run with no exceptions in
                // its loop.
                if (summary_flag)
                {
                    logSchedule(jobName, "S", "U", "SUCCESS", "N", "N", m_log, "B");
                    logFile(jobName, "S", "U", "SUCCESS", "N", "N", System.DateTime.Now.ToString(), "B");

                    // du -sb runs through ssh-execute.bat with output redirected. The text is read
                    // to the end before WaitForExit, so a full output pipe cannot block the child.
                    sshProcess.StartInfo.RedirectStandardOutput = true;
                    sshProcess.StartInfo.UseShellExecute = false;
                    sshProcess.StartInfo.CreateNoWindow = false;
                    sshProcess.StartInfo.FileName = cygPath + @"ssh-execute.bat";
                    // Measures the run's remote folder in bytes. In reuse mode this is the whole
                    // <job>_single folder; in timestamped mode it is only this run's folder.
                    sshProcess.StartInfo.Arguments = @"""du -sb ~/"+webLocalFolder + @"""";
                    sshProcess.Start();
                    String dSize = sshProcess.StandardOutput.ReadToEnd();
                    sshProcess.WaitForExit();

                    // Set overwrites the values from the first POST, and the new fields are added
                    // with Add.
                    nvc.Set("wid", webId);
                    nvc.Set("stat", "C");
                    // du prints the byte count, a tab and the path. For 1048576<tab>~/J_single the
                    // size sent is " 1048576", with a leading space.
                    nvc.Set("size", " " + dSize.Substring(0, dSize.Trim().IndexOf('\t', 0)));
                    nvc.Add("path", "~/"+webLocalFolder);
                    // key_date is built field by field without zero padding, so month 3 appears as
                    // 3, not 03.
                    nvc.Add("key_date", dTime.Year + "/" + dTime.Month + "/" + dTime.Day + " " + dTime.Hour + ":" + dTime.Minute + ":" + dTime.Second);
                    nvc.Add("ctype",ft_flag);
                    
                    try
                    {
                        rData = wC.UploadValues(webURL + "weblog.php", "POST", nvc);
                    }
                    catch (Exception e)
                    {
                        //WEB ACCESS NOT AVAILABLE: the updation is incomplete. rData still holds the first reply, which the check below passes.
                        reportError(ref conn, jobName, "WI", "Web based updation incomplete.");
                    }
                    retData = System.Text.Encoding.ASCII.GetString(rData);

                    // Same test as after the first POST: any non-empty reply not starting with O
                    // is recorded as WI.
                    if (retData != "" && retData[0] != 'O')
                    {
                        //Something wrong happened and updation has failed.
                        reportError(ref conn, jobName, "WI", "Web based updation incomplete.");
                    }
                }
                else
                    logFile(jobName, "F", "U", "FAILURE", "F", "F", System.DateTime.Now.ToString(), "B");


				//ADD to tbl_jobprocess
                OleDbParameter[] op1=null;
                OleDbTransaction otrans=null;

                IDictionaryEnumerator c_en=htJID.GetEnumerator();

                // Same scheme as copyMain's tbl_jobprocess step. Here timestamped mode stores
                // DateTime.Parse(m_log), while reuse mode below stores the m_log text.
                if(ft_flag.Equals("N"))
                {
                    otrans=conn.BeginTransaction();

                    sql="Insert into tbl_jobprocess(vname,njob_det_id,vactual_copy,ddateofcopy) Values(?,"+
					"?,?,?)";
				    while(c_en.MoveNext())
				    {
					    op1=new OleDbParameter[4];
					    op1[0]=new OleDbParameter("@vname",jobName);
					    op1[1]=new OleDbParameter("@jdid",c_en.Key);
					    op1[2]=new OleDbParameter("@vactual_copy",c_en.Value);
                        // DateTime.Parse reads m_log back under the same culture that produced it
                        // with ToString.
                        op1[3] = new OleDbParameter("@ddateofcopy", DateTime.Parse(m_log));

					    Utility.ExecuteSql(ref conn, ref otrans, sql, ref op1);
					    op1=null;
				    }
                    otrans.Commit();
                    op1=null;

                }
                else if(ft_flag.Equals("O"))
                {
                    otrans=conn.BeginTransaction();

                    String sql1="Delete from tbl_jobprocess where vname=? AND njob_det_id=?";

                    sql="Insert into tbl_jobprocess(vname,njob_det_id,vactual_copy,ddateofcopy) Values(?,"+
                        "?,?,?)";

                    while(c_en.MoveNext())
                    {
                        op1=new OleDbParameter[2];
                        op1[0]=new OleDbParameter("@vname",jobName);
                        op1[1]=new OleDbParameter("@jdid",c_en.Key);
                   
                        Utility.ExecuteSql(ref conn, ref otrans, sql1, ref op1);
                        op1=null;

                        op1=new OleDbParameter[4];
                        op1[0]=new OleDbParameter("@vname",jobName);
                        op1[1]=new OleDbParameter("@jdid",c_en.Key);
                        op1[2]=new OleDbParameter("@vactual_copy",c_en.Value);
                        op1[3] = new OleDbParameter("@ddateofcopy", m_log);

                        Utility.ExecuteSql(ref conn, ref otrans, sql, ref op1);
                        op1=null;
                    }
                    otrans.Commit();
                    op1=null;
                }


                if (jsFlag)
                {
                    try
                    {
                        op1=new OleDbParameter[1];
                        // otrans is reset to null, so this update runs outside the transaction
                        // committed above.
                        otrans=null;
                        sql="Update tbl_jobdetails set vinit_status='I' where vname=?";
                        op1[0]=new OleDbParameter("@vnm",jobName);
                        Utility.ExecuteSql(ref conn, ref otrans,sql, ref op1);
                    }
                    catch(Exception e)
                    {
                    }
                }

                // Uploads the local database file (Settings.Database) to data/Backup.mdb in the
                // user's home on WebServer, a different setting from the ActiveServer used for the
                // job data.
                try
                {
                    // A database at C:\App\Backup.mdb gives /cygdrive/C/App/Backup.mdb
                    // name@server:/home/login/data/Backup.mdb.
                    String dest = "/cygdrive/" + getSourceTransCheck(Backup.core.Settings.Database) + " " + jwName
                    + "@" + Backup.core.Settings.WebServer + ":/home/" + jwUser + @"/data/Backup.mdb";
                    // invokeRsync gets the login as USERNAME and waits for rsync to exit.
                    invokeRsync(jwUser, dest);
                }    
                catch(Exception e)
                {
                    // Fallback when invokeRsync throws, sending the same arguments through
                    // rsetup.bat. UseShellExecute true needs redirection off, so
                    // RedirectStandardOutput, left on by the du step, is reset.
                    sshProcess.StartInfo.UseShellExecute = true;
                    sshProcess.StartInfo.RedirectStandardOutput = false;
                    sshProcess.StartInfo.CreateNoWindow = false;
                    sshProcess.StartInfo.FileName = cygPath + @"rsetup.bat ";
                    sshProcess.StartInfo.Arguments = "/cygdrive/" + getSourceTransCheck(Backup.core.Settings.Database) + " " + jwName
                    + "@" + Backup.core.Settings.WebServer + ":/home/" + jwUser + @"/data/Backup.mdb";
                    sshProcess.Start();
                    sshProcess.WaitForExit();
                }
            }
            conn.Close();
		}
        /// <summary>
        /// Adds one tbl_error_log row with status N and the current time as text. It uses the
        /// caller's open connection and passes no transaction.
        /// </summary>
        private static void reportError(ref OleDbConnection conn, String jobName, String errCode, String errorReason)
        {
            OleDbTransaction otrans = null;
            String strSQL = "Insert into tbl_error_log(vjob_name,verror_code,verror_reason,"+
						"ddate_reported,vstatus) Values(?,?,"+
						"?,?,?)";
            OleDbParameter[] opError = new OleDbParameter[5];
            opError[0] = new OleDbParameter("@vjob_name",jobName);
            opError[1] = new OleDbParameter("@verror_code",errCode);
            opError[2] = new OleDbParameter("@verror_reason",errorReason);
            opError[3] = new OleDbParameter("@ddate_reported",System.DateTime.Now.ToString());
            opError[4] = new OleDbParameter("@vstatus","N");
            Utility.ExecuteSql(ref conn, ref otrans, strSQL, ref opError);
        }

        /// <summary>
        /// Runs the bundled rsync.exe from the application's rsync folder with strCommand as its
        /// whole argument string. It echoes the command first and waits for exit. The child gets
        /// the current environment plus the rsync folder on PATH and the variables below.
        /// </summary>
        private static void invokeRsyncDir(String username, String strCommand)
		{
			Process rsyncp=new Process();
			String strPathRsync =System.Windows.Forms.Application.StartupPath+ "\\rsync\\rsync.exe";
            String binPath = System.Windows.Forms.Application.StartupPath + "\\rsync\\";
			ProcessStartInfo pStartInfo=new ProcessStartInfo(strPathRsync);
			
			pStartInfo.UseShellExecute = false;
			// A new Process's StartInfo starts with a copy of this process's environment, so this
			// reads the current PATH. The dictionary's keys are case-insensitive, so writing path
			// replaces PATH.
			String pVal=rsyncp.StartInfo.EnvironmentVariables["PATH"];
			pVal= pVal+";"+binPath;
			pStartInfo.EnvironmentVariables["path"]=pVal;
			// Add needs the variable to be absent from the inherited environment; invokeRsync uses
			// the indexer, which overwrites instead.
			pStartInfo.EnvironmentVariables.Add("CYGWIN","binmode tty");
			pStartInfo.EnvironmentVariables.Add("TERM","ansi");
			
			String uname=username.Trim();
			pStartInfo.EnvironmentVariables["USERNAME"] = uname;
			pStartInfo.EnvironmentVariables.Add("HOME",binPath);
			pStartInfo.EnvironmentVariables.Add("RSYNC_RSH","ssh.exe");


			pStartInfo.RedirectStandardOutput=true;
			pStartInfo.CreateNoWindow = false;
			pStartInfo.Arguments=strCommand;
			pStartInfo.WindowStyle=ProcessWindowStyle.Maximized;
			
			Console.WriteLine(strCommand);

			rsyncp=Process.Start(pStartInfo);
			rsyncp.WaitForExit();
		}
        /// <summary>
        /// Same setup as invokeRsyncDir, but variables are set through the indexer, output is not
        /// redirected and the window is hidden. copyWeb uses it for the database upload, and the
        /// call blocks until rsync exits.
        /// </summary>
        private static void invokeRsync(String username, String strCommand)
        {
            Process rsyncp = new Process();
            String strPathRsync = System.Windows.Forms.Application.StartupPath +@"\rsync\rsync.exe";
            String binPath = System.Windows.Forms.Application.StartupPath + @"\rsync\";
            ProcessStartInfo pStartInfo = new ProcessStartInfo(strPathRsync);

            pStartInfo.UseShellExecute = false;
            String pVal = rsyncp.StartInfo.EnvironmentVariables["PATH"];
            pVal = pVal + ";" + binPath;
            pStartInfo.EnvironmentVariables["path"] = pVal;
            // The indexer replaces any inherited value, so these settings apply even when the
            // variables already exist in the parent environment.
            pStartInfo.EnvironmentVariables["CYGWIN"] = "binmode tty";
            pStartInfo.EnvironmentVariables["TERM"] = "ansi";

            String uname = username.Trim();
            pStartInfo.EnvironmentVariables["USERNAME"] = uname;
            pStartInfo.EnvironmentVariables["HOME"] = binPath;
            pStartInfo.EnvironmentVariables["RSYNC_RSH"] = "ssh.exe";

            pStartInfo.CreateNoWindow = false;
            pStartInfo.Arguments = strCommand;
            pStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            

            rsyncp = Process.Start(pStartInfo);
            rsyncp.WaitForExit();
        }
		/// <summary>
		/// Appends one line to a file in the log folder under ApplicationPath. Every exception,
		/// such as a missing log folder, is swallowed, so a logging failure does not stop the job.
		/// </summary>
		private static void logRsync(String strLogFile, String strLog)
		{
			try
			{
                // FileMode.Append creates the file when it is missing and positions writes at its
                // end.
                FileStream f=new FileStream(Backup.core.Settings.ApplicationPath+@"\log\"+strLogFile,FileMode.Append,FileAccess.Write);
                StreamWriter sw=new StreamWriter(f);
				sw.WriteLine(strLog);
				sw.Close();
				f.Close();
			}
			catch(Exception e)
			{
			}
		}
		private static void logFile(String jobName, String strStatus, String strOpt, String strReason, String strStartStatus, String strEndStatus, String date, String action)
		{
			try
			{
				String strLogLine="";

                switch (action)
                {
                    case "B":
                        strLogLine = "Backup Job ";
                        break;
                    case "R":
                        strLogLine = "Restore Job ";
                        break;
                    case "D":
                        strLogLine = "Delete Job ";
                        break;
                    default:
                        strLogLine = "Job ";
                        break;
                }

                strLogLine += jobName;
				// Status C comes from the configuration check in Main. Unknown status codes fall
				// to the generic ended wording.
				switch(strStatus)
				{
					case "I":
						strLogLine+=" started on ";
						break;
					case "S":
						strLogLine+="completed successfully on ";
						break;
					case "F":
						strLogLine+="failed on ";
						break;
                    case "C":
                        strLogLine += "could not be processed due to missing configuration files on ";
                        break;
					default:
						strLogLine+="ended on ";
						break;
				}
				strLogLine+=date;

                // Every call opens, writes and closes the file, so lines from separate runs
                // interleave in time order.
                FileStream f = new FileStream(Backup.core.Settings.LogFile, FileMode.Append, FileAccess.Write);
                StreamWriter sw = new StreamWriter(f);
				sw.WriteLine(strLogLine);
				sw.Close();
				f.Close();
			}
			catch(Exception e)
			{
			}
		}
		private static void logSchedule(String jobName, String strStatus,String strOpt, String strReason, String strStartStatus, String strEndStatus, String date, String action)
		{
			//Insert/Update DB Connection for Scheduler Log
			OleDbConnection conn;
			conn=Utility.OpenConnection();

			OleDbParameter[] oparam;

			String strSQL="";
			OleDbTransaction otrans = null;

			// The insert stores every argument. The update below changes only status, reason and
			// end status, so start status and action keep their inserted values.
			if(strOpt.Equals("I"))
			{
				strSQL="Insert into tbl_schedule_log(vjob_name,vschedule_status,vreason,ddate,vaction,"+
					"vstart_status,vend_status) Values(?,?,?,"+
					"?,?,?,?)";
				oparam = new OleDbParameter[7];
				oparam[0] = new OleDbParameter("@vjob_name",jobName);
				oparam[1] = new OleDbParameter("@vschedule_status",strStatus);
				oparam[2] = new OleDbParameter("@vreason",strReason);
				oparam[3] = new OleDbParameter("@ddate",date);
				oparam[4] = new OleDbParameter("@vaction",action);
				oparam[5] = new OleDbParameter("@vstart_status",strStartStatus);
				oparam[6] = new OleDbParameter("@vend_status",strEndStatus);
			}
			else
			{
				// If no row has this job name and date text, the update changes nothing.
				strSQL="Update tbl_schedule_log set vschedule_status=?,"+
					"vreason=?,vend_status=? where vjob_name=? and ddate=?";
				oparam = new OleDbParameter[5];
				oparam[0] = new OleDbParameter("@vschedule_status",strStatus);
				oparam[1] = new OleDbParameter("@vreason",strReason);
				oparam[2] = new OleDbParameter("@vend_status",strEndStatus);

				
				oparam[3] = new OleDbParameter("@vjob_name",jobName);
				oparam[4] = new OleDbParameter("@ddate",date);
				
			}
			// No transaction is passed, so the statement does not join any transaction the caller
			// may have open on its own connection.
			Utility.ExecuteSql(ref conn,ref otrans,strSQL,ref oparam);
			conn.Close();
		}
		/// <summary>
		/// Turns a Windows path into single-quoted segments: C:\a\b becomes 'C'/'a'/'b'. With a
		/// trailing backslash, C:\a\ first becomes C'/'a'/', the last two characters are cut and
		/// the result is 'C'/'a'.
		/// </summary>
		private static String getSourceTransform(String s)
		{
            s = s.Replace("\\", "/").Replace("//", "/").Replace("/", "'/'").Replace(":", "");
            if (s[s.Length - 1] == '\'')
            {
                return "'"+s.Substring(0, s.Length - 2);
            }
            else
            {
                return "'"+s+"'";
            }
		}
        /// <summary>
        /// Like getSourceTransform, but existing single quotes are first escaped with a backslash,
        /// and the trailing test looks at the second-last character. C:\a\ gives 'C'/'a'.
        /// </summary>
        private static String getSourceTransformNew(String s)
        {
            s = s.Replace("\\", "/").Replace("//", "/").Replace("'", @"\'").Replace("/", "'/'").Replace(":", "");
            
            if (s[s.Length - 2] == '/')
            {
                return "'" + s.Substring(0, s.Length - 2);
            }
            else
            {
                return "'" + s + "'";
            }
        }
        /// <summary>
        /// Double-quoted form used for the batch file arguments. C:\Data\Docs gives
        /// "C"/"Data"/"Docs", and a trailing backslash is dropped, so C:\Data\ gives "C"/"Data".
        /// Callers prefix /"cygdrive"/ and add a final slash for directories.
        /// </summary>
        internal static String getSourceTransNew(String s)
        {
            s = s.Replace("\\", "/").Replace("//", "/").Replace("/", "\"/\"").Replace(":", "");
            // "a"/"b"/"c
            if (s[s.Length - 2] == '/')
            {
                return "\"" + s.Substring(0, s.Length - 2);
            }
            else
            {
                return "\"" + s + "\"";
            }
        }
        /// <summary>
        /// Unquoted form used for the database path: backslashes become slashes and the colon is
        /// removed, so C:\App\Backup.mdb gives C/App/Backup.mdb. When the second-last character is
        /// a slash, the last two characters are removed.
        /// </summary>
        private static String getSourceTransCheck(String s)
        {
            s = s.Replace("\\", "/").Replace("//", "/").Replace(":", "");
            if (s[s.Length - 2] == '/')
            {
                return s.Substring(0, s.Length - 2);
            }
            else
            {
                return s;
            }
        }
		/// <summary>
		/// Turns an absolute path into a relative name for placing under a custom folder. Doubled
		/// backslashes are collapsed, the colon is dropped and one trailing backslash is removed,
		/// so C:\Data\Docs\ gives C\Data\Docs.
		/// </summary>
		private static String sourceToFolder(String s)
		{
            s = s.Replace("\\\\", "\\").Replace(":", "");

            if (s[s.Length - 1] == '\\')
            {
                return s.Substring(0, s.Length - 1);
            }
            else
            {
                return s;
            }
		}
        /// <summary>
        /// Restores one web backup run. It joins tbl_jobdetails with tbl_jobprocess on job name and
        /// row id for the given ddateofcopy, and for each row runs rsync-restore.bat with the
        /// recorded remote path (column 9) and a local cygdrive target. The target is the original
        /// source path (overwritten, or beside it under a numbered name) or a place under a
        /// BackupSol_bk folder in strCustom. Returns false for local jobs or when the custom folder
        /// cannot be made, true otherwise.
        /// </summary>
        public static Boolean restoreWeb(String jobName, String strDate, String strOverwrite, String strLocation, String strMDS, String strCustom)
        {
            String newFolderPath="",stFolder="";
            String strSource;
            int locX, s;
            
            Boolean prFlag=false;

            String strWebPath=Backup.core.Settings.SSHPath+@"\";
            String transFrom;
            
            Process restoreProcess = new Process();
            restoreProcess.EnableRaisingEvents = false;
            restoreProcess.StartInfo.CreateNoWindow = false;
            // The batch file is started through the shell, and none of its output is read.
            restoreProcess.StartInfo.UseShellExecute = true;
            restoreProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

            restoreProcess.StartInfo.FileName = strWebPath + @"rsync-restore.bat";
            
            OleDbConnection conn = null;
            OleDbParameter[] oparam;
            OleDbDataReader oreader;

            conn = Utility.OpenConnection();

            String strSQL = "Select jd.njob_det_id,jd.njob_id,jd.vname,jd.vsource,jd.vsource_type,"+
						" jd.vdestination,jd.vdest_type,jd.voverwrite,jd.vinit_status,p.vactual_copy from tbl_jobdetails jd "+
						"inner join tbl_jobprocess p on (jd.vname=p.vname AND jd.njob_det_id=p.njob_det_id) "+
						" where p.vname=? AND p.ddateofcopy=?";
            oparam = new OleDbParameter[2];
            oparam[0] = new OleDbParameter("@vname", jobName);
            // strDate is compared with ddateofcopy, which a backup run filled with its start-time
            // text.
            oparam[1] = new OleDbParameter("@ddate", strDate);
            oreader = Utility.GetReader(ref conn, strSQL, oparam);

            if (oreader.Read())
            {
                DirectoryInfo dInfo=null;
                FileInfo fInfo = null;
                // Only the first row's destination type is checked; a local job returns false
                // without restoring anything.
                if (oreader.GetString(6).Equals("L"))
                {
                    //no need to restore the data, since it is Backup to a local drive.
                    oreader.Close();
                    conn.Close();
                    return false;
                }

                    // strLocation 0 restores to the original source paths, and any other value
                    // uses the custom-folder branch.
                    if(strLocation.Equals("0"))
                    {
                        // Overwrite mode restores straight onto the source path. This loop has no
                        // per-row catch, so an exception leaves restoreWeb and is printed by Main.
                        if(strOverwrite.Equals("1"))
                        {
                            do
                            {
                                // Rows whose drive root is missing, such as an absent D:\, are
                                // skipped with a console message.
                                dInfo = new DirectoryInfo(Path.GetPathRoot(oreader.GetString(3)));

                                if (!dInfo.Exists)
                                {
                                    //Source Device/Directory not present...
                                    Console.WriteLine("Specified drive " + Path.GetPathRoot(oreader.GetString(3)) + "doesn't exist");
                                    dInfo=null;
                                    continue;
                                }
                                dInfo = null;
                                if (oreader.GetString(4).Equals("D"))
                                {
                                    // A file standing where the directory should be is deleted
                                    // first, then the directory is created, so rsync has a folder
                                    // to fill.
                                    fInfo = new FileInfo(oreader.GetString(3));
                                    if (fInfo.Exists)
                                    {
                                        fInfo.Delete();
                                    }
                                    fInfo = null;
                                    dInfo = new DirectoryInfo(oreader.GetString(3));
                                    if (!dInfo.Exists)
                                        dInfo.Create();
                                    dInfo = null;
                                    // The trailing slash makes the target the source folder
                                    // itself, matching how the backup sent the folder's contents.
                                    transFrom = @"""/cygdrive""/" + getSourceTransNew(oreader.GetString(3)) + "/";
                                }
                                else
                                {
                                    // For a file row, a directory at the file's path is removed
                                    // with all its contents before the parent folder is ensured.
                                    dInfo = new DirectoryInfo(oreader.GetString(3));
                                    if (dInfo.Exists)
                                    {
                                        dInfo.Delete(true);
                                    }
                                    dInfo = null;
                                    strSource = oreader.GetString(3);
                                    // locX is the last backslash, and everything before it is the
                                    // parent folder.
                                    locX = strSource.LastIndexOf(@"\");
                                    dInfo = new DirectoryInfo(oreader.GetString(3).Substring(0, locX));
                                    if (!dInfo.Exists)
                                        dInfo.Create();
                                    dInfo = null;
                                    transFrom = @"""/cygdrive""/" + getSourceTransNew(oreader.GetString(3));
                                }

                                // The arguments are the remote path and the local target, e.g.
                                // name@server:/home/login/J_single/_12/ /"cygdrive"/"C"/"Data"/.
                                restoreProcess.StartInfo.Arguments = oreader.GetString(9) + @" " + transFrom;
                                restoreProcess.Start();
                                restoreProcess.WaitForExit();
                                transFrom = "";
                            } while (oreader.Read());
                        }
                        else
                        {
                            // Keep-existing mode: restored data goes next to what is there, under
                            // a new name when the original path is taken. Each row has its own
                            // catch, so a failure is printed and the next row is tried.
                            do
                            {
                                try
                                {
                                    newFolderPath = "";
                                    // prFlag and the counter s are reset for each row, so every
                                    // row searches for its free name starting at 1.
                                    prFlag = true;
                                    s = 0;

                                    dInfo = new DirectoryInfo(Path.GetPathRoot(oreader.GetString(3)));

                                    if (!dInfo.Exists)
                                    {
                                        //Source Device/Directory not present...
                                        Console.WriteLine("Specified drive " + Path.GetPathRoot(oreader.GetString(3)) + "doesn't exist\n");
                                        dInfo = null;
                                        continue;
                                    }
                                    dInfo = null;
                                    if (oreader.GetString(4).Equals("D"))
                                    {
                                        newFolderPath = oreader.GetString(3);
                                        dInfo = new DirectoryInfo(newFolderPath);
                                        if (!dInfo.Exists)
                                        {
                                            dInfo.Create();
                                            dInfo = null;
                                        }
                                        else
                                        {
                                            dInfo = null;
                                            // A three-character path is a drive root such as D:\.
                                            // Its restore goes to D:\BackupSol_D1, or to the first
                                            // free BackupSol_D<n>.
                                            if (newFolderPath.Length == 3)
                                            {
                                                newFolderPath += @"BackupSol_" + newFolderPath.Substring(0,1);
                                                while(prFlag)
                                                {
                                                    dInfo = new DirectoryInfo(newFolderPath + (s=s+1));
                                                    if(!dInfo.Exists)
                                                    {
                                                        dInfo.Create();
                                                        newFolderPath += s;
                                                        prFlag = false;
                                                    }
                                                    dInfo = null;
                                                }
                                            }
                                            else
                                            {
                                                // Other folders get the first free numeric suffix:
                                                // if D:\Docs and D:\Docs1 exist, D:\Docs2 is created
                                                // and used.
                                                while(prFlag)
                                                {
                                                    dInfo = new DirectoryInfo(newFolderPath + (s=s+1));
                                                    if(!dInfo.Exists)
                                                    {
                                                        dInfo.Create();
                                                        newFolderPath += s;
                                                        prFlag = false;
                                                    }
                                                    dInfo = null;
                                                }
                                            }
                                        }
                                        transFrom = @"""/cygdrive""/" + getSourceTransNew(newFolderPath) + "/";
                                        
                                    }
                                    else
                                    {
                                        newFolderPath = oreader.GetString(3);
                                        locX = newFolderPath.LastIndexOf(@"\");
                                        // If the file is absent, only its parent folder is ensured
                                        // and the original path is used.
                                        fInfo = new FileInfo(newFolderPath);
                                        if (!fInfo.Exists)
                                        {
                                            dInfo = new DirectoryInfo(newFolderPath.Substring(0, locX));
                                            if (!dInfo.Exists)
                                                dInfo.Create();
                                            dInfo=null;
                                            fInfo = null;
                                        }
                                        else
                                        {
                                            fInfo = null;
                                            prFlag = true;
                                            
                                            while (prFlag)
                                            {
                                                // Tries copy1_, copy2_ and so on in front of the
                                                // file name in the same folder: C:\a\r.txt becomes
                                                // C:\a\copy1_r.txt when that name is free.
                                                stFolder = newFolderPath.Substring(0, locX + 1) + "copy" + (s=s+1)+ "_"+newFolderPath.Substring(locX+1, newFolderPath.Length - (locX + 1));
                                                fInfo = new FileInfo(stFolder);
                                                if (!fInfo.Exists)
                                                {
                                                    newFolderPath = stFolder;
                                                    prFlag = false;
                                                }
                                                fInfo = null;
                                            }
                                        }
                                        transFrom = @"""/cygdrive""/" + getSourceTransNew(newFolderPath);
                                    }

                                    restoreProcess.StartInfo.Arguments = oreader.GetString(9) + @" " + transFrom;
                                    restoreProcess.Start();
                                    restoreProcess.WaitForExit();
                                    transFrom = "";
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine("Cannot restore " + oreader.GetString(3) + "\n");
                                }
                            } while (oreader.Read());
                        }
                    }
                    else
                    {
                        // Custom location: everything is restored under strCustom\BackupSol_bk,
                        // e.g. E:\R\BackupSol_bk.
                        strCustom+=@"\BackupSol_bk";
                        s=0;
                        prFlag = true;
                        try
                        {
                            // Overwrite mode reuses that folder, and Create does nothing when it
                            // already exists.
                            if (strOverwrite.Equals("1"))
                            {
                                dInfo = new DirectoryInfo(strCustom);
                                dInfo.Create();
                                dInfo = null;
                            }
                            else
                            {
                                dInfo = new DirectoryInfo(strCustom);
                                if (!dInfo.Exists)
                                {
                                    dInfo.Create();
                                    dInfo = null;
                                }
                                else
                                {
                                    // An existing BackupSol_bk leads to the first free
                                    // BackupSol_bk1, BackupSol_bk2 and so on. strCustom is updated
                                    // to that name for all rows.
                                    dInfo = null;
                                    while (prFlag)
                                    {
                                        dInfo = new DirectoryInfo(strCustom + (s = s + 1));
                                        if(!dInfo.Exists)
                                        {
                                            dInfo.Create();
                                            strCustom+=s;
                                            prFlag = false;
                                        }
                                        dInfo = null;
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Failing to create the folder ends the restore with false before any
                            // row is processed.
                            Console.WriteLine("Cannot create restoration directory.");
                            oreader.Close();
                            conn.Close();
                            return false;
                        }

                        // strMDS 1 keeps the full source path below the custom folder; otherwise
                        // only the last path segment is kept.
                        if (strMDS.Equals("1"))
                        {
                            do
                            {
                                try
                                {
                                    newFolderPath = "";
                                    dInfo=null;
                                    fInfo=null;
                                    // Source C:\Data\Docs under E:\R\BackupSol_bk becomes
                                    // E:\R\BackupSol_bk\C\Data\Docs.
                                    newFolderPath = strCustom + @"\" + sourceToFolder(oreader.GetString(3));
                                    if (oreader.GetString(4).Equals("D"))
                                    {
                                        // A file with the folder's name is removed so the
                                        // directory can be created.
                                        fInfo=new FileInfo(newFolderPath);
                                        if(fInfo.Exists)
                                        {
                                            fInfo.Delete();
                                        }
                                        fInfo=null;
                                        transFrom = @"""/cygdrive""/" + getSourceTransNew(newFolderPath) + "/";
                                        
                                        dInfo=new DirectoryInfo(newFolderPath);
                                        if(!dInfo.Exists)
                                            dInfo.Create();
                                        dInfo=null;
                                    }
                                    else
                                    {
                                        dInfo=new DirectoryInfo(newFolderPath);

                                        // A file row whose target path is an existing directory is
                                        // skipped without a message.
                                        if(dInfo.Exists)
                                        {
                                            dInfo=null;
                                            continue;
                                        }
                                        
                                        dInfo=null;
                                        locX=newFolderPath.LastIndexOf(@"\");
                                        dInfo = new DirectoryInfo(newFolderPath.Substring(0,locX));
                                        if (!dInfo.Exists)
                                            dInfo.Create();
                                        dInfo=null;
                                        transFrom = @"""/cygdrive""/" + getSourceTransNew(newFolderPath);
                                    }
                                    restoreProcess.StartInfo.Arguments = oreader.GetString(9) + @" " + transFrom;
                                    restoreProcess.Start();
                                    restoreProcess.WaitForExit();
                                    transFrom = "";
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine("Cannot restore " + oreader.GetString(3) + "\n");
                                }
                            } while (oreader.Read());
                        }
                        else
                        {
                            do
                            {
                                try
                                {
                                    newFolderPath = "";
                                    dInfo=null;
                                    fInfo=null;

                                    // Only the last segment is kept: C:\Data\Docs gives Docs, and
                                    // a root such as C:\ reduces to C. Rows with the same final
                                    // name therefore share one target.
                                    newFolderPath = sourceToFolder(oreader.GetString(3));

                                    if(newFolderPath.LastIndexOf(@"\") == -1)
                                    {
                                        newFolderPath = strCustom + @"\" + newFolderPath;
                                    }
                                    else
                                    {
                                        // The last backslash splits the relative path, so
                                        // C\Data\Docs gives strCustom\Docs.
                                        newFolderPath = strCustom + @"\" + newFolderPath.Substring(newFolderPath.LastIndexOf(@"\") + 1, newFolderPath.Length - (newFolderPath.LastIndexOf(@"\") + 1));
                                    }
                                    
                                    if (oreader.GetString(4).Equals("D"))
                                    {
                                        fInfo=new FileInfo(newFolderPath);
                                        if(fInfo.Exists)
                                        {
                                            fInfo.Delete();
                                        }
                                        fInfo=null;

                                        transFrom = @"""/cygdrive""/" + getSourceTransNew(newFolderPath) + "/";
                                        dInfo=new DirectoryInfo(newFolderPath);
                                        if(!dInfo.Exists)
                                            dInfo.Create();
                                        dInfo=null;
                                    }
                                    else
                                    {
                                        dInfo=new DirectoryInfo(newFolderPath);

                                        if(dInfo.Exists)
                                        {
                                            dInfo=null;
                                            continue;
                                        }
                                        dInfo=null;
                                        locX = newFolderPath.LastIndexOf(@"\");
                                        dInfo = new DirectoryInfo(newFolderPath.Substring(0, locX));
                                        if (!dInfo.Exists)
                                            dInfo.Create();
                                        dInfo = null;
                                        transFrom = @"""/cygdrive""/" + getSourceTransNew(newFolderPath);
                                    }
                                    restoreProcess.StartInfo.Arguments = oreader.GetString(9) + @" " + transFrom;
                                    restoreProcess.Start();
                                    restoreProcess.WaitForExit();
                                    transFrom = "";
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine("Cannot restore " + oreader.GetString(3) + "\n");
                                }
                            } while (oreader.Read());
                        }
                    }
            }
            oreader.Close();
            conn.Close();
            return true;
        }
		/// <summary>
		/// Runs one shell command on the server through the bundled ssh.exe as the given login,
		/// waits a bounded time, and reports whether the host could be reached. strCom arrives from
		/// copyWeb already wrapped in double quotes.
		/// </summary>
		private static Boolean createSSHConnection(String strLinuxUser, String activeServer, String strCom)
		{
			Process sshProcess=new Process();
            // known_hosts is looked for in the SSHPathRsync folder after the run.
            String sourcePath = Backup.core.Settings.SSHPathRsync;
			// Login u, host h and strCom "mkdir ~/J_single" give u@h 'sh -c "mkdir ~/J_single"',
			// so the remote shell receives the whole chain as one script.
			String strParam = strLinuxUser + "@" + activeServer + " 'sh -c " + strCom + "'";//3 argument - all commands
			String strPathSsh =System.Windows.Forms.Application.StartupPath+ "\\rsync\\ssh.exe";
			String binPath = System.Windows.Forms.Application.StartupPath+ "\\rsync\\";
			ProcessStartInfo pStartInfo=new ProcessStartInfo(strPathSsh);
			
			// UseShellExecute false is needed for the environment changes below to reach ssh.
			pStartInfo.UseShellExecute = false;
			String pVal=sshProcess.StartInfo.EnvironmentVariables["PATH"];
			pVal= pVal+";"+binPath;
            try
            {
                pStartInfo.EnvironmentVariables["path"] = pVal;
                pStartInfo.EnvironmentVariables["CYGWIN"] = "binmode tty";
                pStartInfo.EnvironmentVariables["TERM"] = "ansi";

                pStartInfo.EnvironmentVariables["USERNAME"] = strLinuxUser;
                pStartInfo.EnvironmentVariables["HOME"] = binPath;
                pStartInfo.EnvironmentVariables["RSYNC_RSH"] = "ssh.exe";


                pStartInfo.CreateNoWindow = false;
                pStartInfo.Arguments = strParam;
                pStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            }
            catch (Exception e)
            {
                // A failure while setting the environment is shown in a message box, and the start
                // is still attempted.
                MessageBox.Show(e.ToString());
            }
            try
            {
                sshProcess = Process.Start(pStartInfo);
                //ssh has no input here: one that waits for a password or a stalled host is stopped after 30 seconds.
                if (!sshProcess.WaitForExit(30000))
                {
                    sshProcess.Kill();
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Reached here");
                // A start failure, such as a missing ssh.exe, returns false, which copyWeb treats
                // like an unreachable host.
                return false;
            }

            //ssh ends with 255 when it cannot reach the host; the command itself may fail (folders present).
            if (File.Exists(sourcePath+"known_hosts") && sshProcess.ExitCode != 255)
            {
                // true needs both a known_hosts file under SSHPathRsync and an exit code other
                // than 255.
                return true;
            }
            else
            {
                return false;
            }
		}

        /// <summary>
        /// Local counterpart of restoreWeb, with the same query and the same location, overwrite
        /// and mirroring choices. Instead of a batch file it copies from the recorded backup path
        /// (column 9) with copyDirectory or FileInfo.CopyTo. Returns false for web jobs or when the
        /// custom folder cannot be made, true otherwise.
        /// </summary>
        private static Boolean restoreLocal(String jobName, String strDate, String strOverwrite, String strLocation, String strMDS, String strCustom)
        {
            String newFolderPath="",stFolder="";
            int locX, s;

            Boolean prFlag=false;



            OleDbConnection conn = null;
            OleDbParameter[] oparam;
            OleDbDataReader oreader;

            conn = Utility.OpenConnection();

            String strSQL = "Select jd.njob_det_id,jd.njob_id,jd.vname,jd.vsource,jd.vsource_type,"+
						" jd.vdestination,jd.vdest_type,jd.voverwrite,jd.vinit_status,p.vactual_copy from tbl_jobdetails jd "+
						"inner join tbl_jobprocess P on (jd.vname = p.vname AND jd.njob_det_id = p.njob_det_id)"+
						" where p.vname=? AND p.ddateofcopy=?";
            oparam = new OleDbParameter[2];
            oparam[0] = new OleDbParameter("@vname", jobName);
            oparam[1] = new OleDbParameter("@ddate", strDate);
            oreader = Utility.GetReader(ref conn, strSQL, oparam);

            if (oreader.Read())
            {
                DirectoryInfo dInfo=null;
                FileInfo fInfo=null;

                // Only the first row's destination type is checked; W jobs return false.
                if (oreader.GetString(6).Equals("W"))
                {
                    //no need to restore the data, since it is Backup to Web Server.
                    oreader.Close();
                    conn.Close();
                    return false;
                }
                    if(strLocation.Equals("0"))
                    {
                        // Overwrite in place. Only the CopyTo below has its own catch, so other
                        // exceptions in this loop leave restoreLocal.
                        if(strOverwrite.Equals("1"))
                        {
                            do
                            {
                                dInfo = new DirectoryInfo(Path.GetPathRoot(oreader.GetString(3)));

                                if (!dInfo.Exists)
                                {
                                    //Source Device/Directory not present...
                                    Console.WriteLine("Specified drive "+Path.GetPathRoot(oreader.GetString(3))+"doesn't exist for destination.\n");
                                    dInfo = null;
                                    continue;
                                }
                                dInfo = null;

                                if(oreader.GetString(4).Equals("D"))
                                {
                                    // The backup copy must still exist, or the row is skipped with
                                    // a message.
                                    dInfo = new DirectoryInfo(oreader.GetString(9));
                                    if (!dInfo.Exists)
                                    {
                                        //Source directory for copying not present...
                                        Console.WriteLine("Folowing folder doesn't exist for copying : "+oreader.GetString(9)+"\n");
                                        dInfo=null;
                                        continue;
                                    }
                                    dInfo=null;
                                    // With a null stamp, copyDirectory copies every backed-up file
                                    // over the source folder and replaces existing files whatever
                                    // their dates. Files present only at the source are kept.
                                    copyDirectory(oreader.GetString(9),oreader.GetString(3)+"\\",0,0,null);
                                }
                                else
                                {
                                    fInfo = new FileInfo(oreader.GetString(9));
                                    newFolderPath=oreader.GetString(3);
                                    locX=newFolderPath.LastIndexOf(@"\");
                                    // The original file's parent is created before the backup copy
                                    // is checked, so a skipped row can still leave a new empty
                                    // folder.
                                    dInfo = new DirectoryInfo(newFolderPath.Substring(0,locX));
                                    if (!dInfo.Exists)
                                        dInfo.Create();

                                    if(!fInfo.Exists)
                                    {
                                        //Source directory for copying not present...
                                        Console.WriteLine("Folowing file doesn't exist for copying : "+oreader.GetString(9)+"\n");
                                        fInfo = null;
                                        continue;
                                    }
                                    fInfo=null;

                                    try
                                    {
                                        fInfo = new FileInfo(oreader.GetString(9));
                                        // Overwrites the original file. A write failure is printed
                                        // and the loop moves on.
                                        fInfo.CopyTo(newFolderPath, true);
                                    }
                                    catch (Exception e)
                                    {
                                        Console.WriteLine("Cannot write to " + newFolderPath + "\n");
                                    }
                                    newFolderPath = "";
                                    dInfo = null;
                                    fInfo = null;
                                }
                            } while (oreader.Read());
                        }
                        else
                        {
                            // Keep-existing mode, with the same naming rules as restoreWeb:
                            // numbered folder suffixes, BackupSol_<drive><n> for a drive root and
                            // copy<n>_ prefixes for files.
                            do
                            {
                                try
                                {
                                    newFolderPath = "";
                                    stFolder = "";
                                    prFlag = true;
                                    s = 0;

                                    dInfo = new DirectoryInfo(Path.GetPathRoot(oreader.GetString(3)));

                                    if (!dInfo.Exists)
                                    {
                                        //Source Device/Directory not present...
                                        Console.WriteLine("Specified drive " + Path.GetPathRoot(oreader.GetString(3)) + "doesn't exist for destination.\n");
                                        dInfo = null;
                                        continue;
                                    }
                                    dInfo = null;

                                    if (oreader.GetString(4).Equals("D"))
                                    {
                                        dInfo = new DirectoryInfo(oreader.GetString(9));
                                        if (!dInfo.Exists)
                                        {
                                            //Source directory for copying not present...
                                            Console.WriteLine("Folowing folder doesn't exist for copying : "+oreader.GetString(9)+"\n");
                                            dInfo = null;
                                            continue;
                                        }
                                        dInfo=null;

                                        newFolderPath = oreader.GetString(3);
                                        dInfo = new DirectoryInfo(newFolderPath);
                                        if (!dInfo.Exists)
                                        {
                                            dInfo.Create();
                                            dInfo = null;
                                        }
                                        else
                                        {
                                            dInfo = null;
                                            if (newFolderPath.Length == 3)
                                            {
                                                newFolderPath += @"BackupSol_" + newFolderPath.Substring(0, 1);
                                                while (prFlag)
                                                {
                                                    dInfo = new DirectoryInfo(newFolderPath + (s = s + 1));
                                                    if (!dInfo.Exists)
                                                    {
                                                        dInfo.Create();
                                                        newFolderPath += s;
                                                        prFlag = false;
                                                    }
                                                    dInfo = null;
                                                }
                                            }
                                            else
                                            {
                                                while (prFlag)
                                                {
                                                    dInfo = new DirectoryInfo(newFolderPath + (s = s + 1));
                                                    if (!dInfo.Exists)
                                                    {
                                                        dInfo.Create();
                                                        newFolderPath += s;
                                                        prFlag = false;
                                                    }
                                                    dInfo = null;
                                                }
                                            }
                                        }
                                    
                                        // Copies into the chosen folder: the original path when it
                                        // did not exist yet, otherwise the new numbered one.
                                        copyDirectory(oreader.GetString(9),newFolderPath+"\\",0,0,null);
                                    }
                                    else
                                    {
                                        fInfo = new FileInfo(oreader.GetString(9));
                                        if (!fInfo.Exists)
                                        {
                                            //Source directory for copying not present...
                                            Console.WriteLine("Folowing file doesn't exist for copying : "+oreader.GetString(9)+"\n");
                                            fInfo=null;
                                            continue;
                                        }
                                        fInfo=null;

                                        newFolderPath = oreader.GetString(3);
                                        locX = newFolderPath.LastIndexOf(@"\");
                                        fInfo = new FileInfo(newFolderPath);
                                        if (!fInfo.Exists)
                                        {
                                            dInfo = new DirectoryInfo(newFolderPath.Substring(0, locX));
                                            if (!dInfo.Exists)
                                                dInfo.Create();
                                            dInfo = null;
                                            fInfo = null;
                                        }
                                        else
                                        {
                                            fInfo = null;
                                            prFlag = true;

                                            while (prFlag)
                                            {
                                                // Because s starts at 0 for each row, the first free
                                                // name is used, e.g. copy1_r.txt, then copy2_r.txt.
                                                stFolder = newFolderPath.Substring(0, locX + 1) + "copy" + (s = s + 1) + "_" + newFolderPath.Substring(locX + 1, newFolderPath.Length - (locX + 1));
                                                fInfo = new FileInfo(stFolder);
                                                if (!fInfo.Exists)
                                                {
                                                    newFolderPath = stFolder;
                                                    prFlag = false;
                                                }
                                                fInfo = null;
                                            }
                                        }
                                        fInfo = new FileInfo(oreader.GetString(9));
                                        if (fInfo.Exists)
                                        {
                                            try
                                            {
                                                fInfo.CopyTo(newFolderPath, true);
                                            }
                                            catch (Exception e)
                                            {
                                                Console.WriteLine("Cannot write to " + newFolderPath + "\n");
                                            }
                                        }
                                        newFolderPath = "";
                                        dInfo = null;
                                        fInfo = null;
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine("Cannot restore " + oreader.GetString(3) + "\n");
                                }
                            } while (oreader.Read());
                        }
                    }
                    else
                    {
                        // Custom location, with the same BackupSol_bk folder choice as restoreWeb.
                        strCustom += @"\BackupSol_bk";
                        s = 0;
                        prFlag = true;
                        try
                        {
                            if (strOverwrite.Equals("1"))
                            {
                                dInfo = new DirectoryInfo(strCustom);
                                dInfo.Create();
                                dInfo = null;
                            }
                            else
                            {
                                dInfo = new DirectoryInfo(strCustom);
                                if (!dInfo.Exists)
                                {
                                    dInfo.Create();
                                    dInfo = null;
                                }
                                else
                                {
                                    dInfo = null;
                                    while (prFlag)
                                    {
                                        dInfo = new DirectoryInfo(strCustom + (s = s + 1));
                                        if (!dInfo.Exists)
                                        {
                                            dInfo.Create();
                                            strCustom += s;
                                            prFlag = false;
                                        }
                                        dInfo = null;
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Cannot create restoration directory.");
                            oreader.Close();
                            conn.Close();
                            return false;
                        }

                        // strMDS 1 mirrors the full source path under the custom folder, as in
                        // restoreWeb.
                        if (strMDS.Equals("1"))
                        {
                            do
                            {
                                try
                                {
                                    newFolderPath = "";
                                    dInfo=null;
                                    fInfo=null;
                                    newFolderPath = strCustom + @"\" + sourceToFolder(oreader.GetString(3));
                                    // This mirrored branch also skips rows whose original drive
                                    // root is missing, although it writes only under strCustom.
                                    dInfo = new DirectoryInfo(Path.GetPathRoot(oreader.GetString(3)));

                                    if (!dInfo.Exists)
                                    {
                                        //Source Device/Directory not present...
                                        Console.WriteLine("Specified drive " + Path.GetPathRoot(oreader.GetString(3)) + "doesn't exist for destination.\n");
                                        dInfo = null;
                                        continue;
                                    }
                                    dInfo = null;

                                    if(oreader.GetString(4).Equals("D"))
                                    {
                                        dInfo = new DirectoryInfo(oreader.GetString(9));
                                        if (!dInfo.Exists)
                                        {
                                            //Source Device/Directory not present...
                                            Console.WriteLine("Folowing folder doesn't exist for copying : " + oreader.GetString(9) + "\n");
                                            dInfo = null;
                                            continue;
                                        }
                                        dInfo=null;

                                        // A file at the target path is deleted so the directory
                                        // can be created and filled.
                                        fInfo=new FileInfo(newFolderPath);
                                        if(fInfo.Exists)
                                        {
                                            fInfo.Delete();
                                        }
                                        fInfo=null;

                                        dInfo=new DirectoryInfo(newFolderPath);
                                        if(!dInfo.Exists)
                                            dInfo.Create();
                                        dInfo=null;

                                        copyDirectory(oreader.GetString(9),newFolderPath+"\\",0,0,null);
                                    }
                                    else
                                    {
                                        // A file row whose target is an existing directory is
                                        // skipped without a message.
                                        dInfo=new DirectoryInfo(newFolderPath);

                                        if(dInfo.Exists)
                                        {
                                            dInfo=null;
                                            continue;
                                        }
                                        dInfo=null;

                                        fInfo=new FileInfo(oreader.GetString(9));
                                        if(fInfo.Exists)
                                        {
                                            locX=newFolderPath.LastIndexOf(@"\");
                                            dInfo = new DirectoryInfo(newFolderPath.Substring(0,locX));
                                            if (!dInfo.Exists)
                                                dInfo.Create();
                                            dInfo = null;
                                            try
                                            {
                                                fInfo.CopyTo(newFolderPath, true);
                                            }
                                            catch (Exception e)
                                            {
                                                Console.WriteLine("Cannot copy to "+newFolderPath+"\n");
                                            }
                                        }
                                        else
                                        {
                                            // Printed when the backup copy named in column 9 is
                                            // gone.
                                            Console.WriteLine("The destination file " + oreader.GetString(9) + "doesn't exist.\n");
                                        }
                                        dInfo = null;
                                        fInfo = null;
                                    }

                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine("Cannot restore " + oreader.GetString(3) + "\n");
                                }
                            } while (oreader.Read());
                        }
                        else
                        {
                            do
                            {
                                try
                                {
                                    newFolderPath = "";
                                    dInfo = null;
                                    fInfo = null;
                                    // Only the last path segment is kept, as in restoreWeb's flat
                                    // branch.
                                    newFolderPath = sourceToFolder(oreader.GetString(3));

                                    if (newFolderPath.LastIndexOf(@"\") == -1)
                                    {
                                        newFolderPath = strCustom + @"\" + newFolderPath;
                                    }
                                    else
                                    {
                                        newFolderPath = strCustom + @"\" + newFolderPath.Substring(newFolderPath.LastIndexOf(@"\") + 1, newFolderPath.Length - (newFolderPath.LastIndexOf(@"\") + 1));
                                    }


                                    if (oreader.GetString(4).Equals("D"))
                                    {
                                        fInfo = new FileInfo(newFolderPath);
                                        if (fInfo.Exists)
                                        {
                                            fInfo.Delete();
                                        }
                                        fInfo = null;

                                        dInfo = new DirectoryInfo(newFolderPath);
                                        if (!dInfo.Exists)
                                            dInfo.Create();
                                        dInfo = null;

                                        // Restores the backup folder's contents into
                                        // strCustom\<last segment>, replacing files that are
                                        // already there.
                                        copyDirectory(oreader.GetString(9), newFolderPath + "\\", 0, 0, null);
                                    }
                                    else
                                    {
                                        dInfo = new DirectoryInfo(newFolderPath);

                                        if (dInfo.Exists)
                                        {
                                            dInfo = null;
                                            continue;
                                        }
                                        dInfo = null;

                                        locX = newFolderPath.LastIndexOf(@"\");
                                        dInfo = new DirectoryInfo(newFolderPath.Substring(0, locX));
                                        if (!dInfo.Exists)
                                            dInfo.Create();
                                        dInfo = null;

                                        fInfo = new FileInfo(oreader.GetString(9));
                                        if (fInfo.Exists)
                                        {
                                            try
                                            {
                                                fInfo.CopyTo(newFolderPath, true);
                                            }
                                            catch (Exception e)
                                            {
                                                Console.WriteLine("Cannot copy to " + newFolderPath + "\n");
                                            }
                                        }
                                        else
                                        {
                                            Console.WriteLine("The source file doesn't exist.");
                                        }
                                        fInfo = null;
                                    }

                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine("Cannot restore " + oreader.GetString(3) + "\n");
                                }
                            } while (oreader.Read());
                        }
                    }
            }
            // Reached after all rows, or when the query returned none; true is returned in both
            // cases.
            oreader.Close();
            conn.Close();
            return true;
        }
		#endregion
	}
}
