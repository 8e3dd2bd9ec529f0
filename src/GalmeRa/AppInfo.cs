/*
 * Persists a settings object as XML through DataContractSerializer and reads it back. Save writes
 * the instance either to AppInfo.ast in the current working directory or to a path the caller
 * gives, truncates any old file and marks the result hidden. Load reads that file, or falls back
 * to a new, empty instance when the file is absent or unreadable. Every method prints exceptions
 * to the console and swallows them, so a caller sees failure only as an unsaved file or a default
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;

namespace GalmeRa
{
    [Serializable()]
    public class AppInfo
    {

        public void Save()
        {
            FileStream fileStream = null;
            try
            {
                //Save in current directory
                string fileName = Directory.GetCurrentDirectory() + "\\AppInfo.ast";

                //make sure no read only attribute set
                if (File.Exists(fileName))
                {
                    // Resetting to Normal also clears the hidden flag an earlier Save left behind;
                    // a hidden or read-only file would make opening it with FileMode.Create below
                    // fail.
                    File.SetAttributes(fileName, FileAttributes.Normal);
                }

                // FileMode.Create truncates an existing file, so a failure inside WriteObject
                // leaves it partial or empty.
                fileStream = new FileStream(fileName, FileMode.Create);
                DataContractSerializer formatter = new DataContractSerializer(typeof(AppInfo));
                formatter.WriteObject(fileStream, this);
                // Closing first flushes the XML and releases the handle before the attributes
                // change; Hidden then replaces every other attribute.
                fileStream.Close();

                //hide the save file use system, hidden attribute set
                File.SetAttributes(fileName, FileAttributes.Hidden);
            }
            catch (Exception ex)
            {
                // Nothing is rethrown here; the overload taking a path behaves the same, and a
                // null path there also ends in its catch.
                Console.WriteLine(ex.Message);

                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// stream to a file
        /// </summary>
        public void Save(string fileName)
        {
            FileStream fileStream = null;

            try
            {
                //make sure no read only attribute set
                if (File.Exists(fileName))
                {
                    File.SetAttributes(fileName, FileAttributes.Normal);
                }

                fileStream = new FileStream(fileName, FileMode.Create);
                DataContractSerializer formatter = new DataContractSerializer(typeof(AppInfo));
                formatter.WriteObject(fileStream, this);
                fileStream.Close();

                //hide the save file use system, hidden attribute set
                File.SetAttributes(fileName, FileAttributes.Hidden);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Load fileStream from current directory
        /// </summary>
        public static AppInfo Load()
        {
            FileStream fileStream = null;
            List<string> fileNames = new List<string>();
            // Only this one path is listed, so the loop reads at most this file; with more entries
            // the first existing one would win.
            fileNames.Add(Directory.GetCurrentDirectory() + "\\AppInfo.ast");//current directories

            try
            {
                foreach (string fileName in fileNames)
                {
                    if (File.Exists(fileName))
                    {
                        fileStream = new FileStream(fileName, FileMode.Open);
                        DataContractSerializer formatter = new DataContractSerializer(typeof(AppInfo));

                        // Malformed XML makes ReadObject throw, which the catch turns into the
                        // default instance below.
                        AppInfo appInfo = (AppInfo)formatter.ReadObject(fileStream);
                        fileStream.Close();

                        return appInfo;
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }

            // Never returns null: a missing file or any read error yields an instance with empty
            // strings and empty dictionaries.
            return new AppInfo();
        }

        public static AppInfo Load(string fileName1)
        {
            List<string> fileNames = new List<string>();
            // A null or missing path makes File.Exists false, so the default instance is returned
            // without touching the disk.
            fileNames.Add(fileName1);
            FileStream fileStream = null;
            try
            {
                foreach (string fileName in fileNames)
                {
                    if (File.Exists(fileName))
                    {
                        fileStream = new FileStream(fileName, FileMode.Open);
                        DataContractSerializer formatter = new DataContractSerializer(typeof(AppInfo));

                        AppInfo appInfo = (AppInfo)formatter.ReadObject(fileStream);
                        fileStream.Close();

                        return appInfo;
                    }
                }
            }
            catch (Exception ex)
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                Console.WriteLine(ex.Message);
            }

            return new AppInfo();
        }





        /// <summary>
        /// These fields form the saved state; their initializers give new instances, including the
        /// Load fallback, empty values rather than null.
        /// </summary>
        public string last_username = "";
        public string BindLoginName = "";
        public string BindLonginPwd = "";
        public Dictionary<string, string> dic1 = new Dictionary<string, string>();
        public Dictionary<string, IntPtr> dic_jubing = new Dictionary<string, IntPtr>();
        public SortedDictionary<string, string> dic_login = new SortedDictionary<string, string>();
    }
}
