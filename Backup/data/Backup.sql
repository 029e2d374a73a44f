-- The local database (data\Backup.mdb), in the form the Jet stand-in (stubs/OleDb) opens:
-- SQLite, with Date/Time columns declared DATETIME.
CREATE TABLE tbl_jobs (njob_id INTEGER PRIMARY KEY AUTOINCREMENT, vjob_name TEXT, vsys_schedule_name TEXT,
  ddate_created DATETIME, vcomments TEXT, vdel_status TEXT);
CREATE TABLE tbl_jobdetails (njob_det_id INTEGER PRIMARY KEY AUTOINCREMENT, njob_id INTEGER, vname TEXT, vsource TEXT,
  vsource_type TEXT, vdestination TEXT, vdest_type TEXT, voverwrite TEXT, vinit_status TEXT, vactual_copy TEXT);
CREATE TABLE tbl_jobprocess (vname TEXT, njob_det_id INTEGER, vactual_copy TEXT, ddateofcopy DATETIME);
CREATE TABLE tbl_schedule_log (nlog_id INTEGER PRIMARY KEY AUTOINCREMENT, vjob_name TEXT, vschedule_status TEXT,
  vreason TEXT, ddate DATETIME, vaction TEXT, vstart_status TEXT, vend_status TEXT);
CREATE TABLE tbl_error_log (vjob_name TEXT, verror_code TEXT, verror_reason TEXT, ddate_reported DATETIME, vstatus TEXT);
CREATE TABLE tbl_user_details (nuser_id INTEGER PRIMARY KEY AUTOINCREMENT, vuser_name TEXT, vpassword TEXT,
  vlinux_login TEXT, vstatus TEXT, ddate_activation DATETIME);
CREATE TABLE tbl_schedule (njob_id INTEGER, vbackup_type TEXT, vweekly_days TEXT, vmonthly_months TEXT,
  drun_date DATETIME, ninterval INTEGER, dstart_date DATETIME, dend_date DATETIME, vstart_time TEXT, vrun_type TEXT,
  vrun_user TEXT, vrun_password TEXT);
