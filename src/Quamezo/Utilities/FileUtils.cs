using System;
using System.IO;
using System.Text;

namespace Quamezo.Utilities
{
    public class FileUtils
    {
        #region Variables and Properties
        private const int BufferSize = 2048;
        #endregion

        #region Functions
        /// <summary>
        /// Matching ignores case because the extension is upper-cased first, so "a.csv" and "a.CSV"
        /// give the same type.
        /// </summary>
        public static InputFileTypes GetFileType(string filename)
        {
            switch (Path.GetExtension(filename).ToUpper())
            {
                case ".TXT":
                    return InputFileTypes.TXT;
                case ".CSV":
                    return InputFileTypes.CSV;
                case ".DBF":
                    return InputFileTypes.DBF;
                case ".MDB":
                    return InputFileTypes.MDB;
                default:
                    return InputFileTypes.Unknown;
            }
        }
        /// <summary>
        /// Append a string to a file, if not open
        /// </summary>
        /// <param name="filename">The full path of the file to append to</param>
        /// <param name="output">The text to append to the file</param>
        /// <returns>True if successful, else false</returns>
        public static bool AppendToFile(string filename, string output)
        {
            // Returns false without writing when another handle holds the file. A missing file
            // counts as not open, and FileMode.Append creates it.
            if (!IsFileOpen(filename))
            {
                StreamWriter sw =
                    new StreamWriter(new FileStream(filename, FileMode.Append, FileAccess.Write, FileShare.ReadWrite));
                sw.Write(output);
                sw.Close();
                return true;
            }
            return false;
        }
        public static string CreateUniqueFileName(string dir, string ext)
        {
            bool unique = false;
            //loop through this part until you get a unique file name, 
            //should only have to do it once, since GUIDS suck at creating
            //actual guids but they are pretty good at unique file names
            while (!unique)
            {
                string test =
                    Path.Combine(dir, Path.ChangeExtension(Guid.NewGuid().ToString(), ext));
                // Returns the first generated name that does not already exist in dir. The loop
                // only ends by returning, so null is never reached.
                if (!File.Exists(test))
                    return test;
            }
            return null;
        }
        /// <summary>
        /// If the file is open by another process, returns true, else false
        /// </summary>
        /// <param name="filename">File to check</param>
        /// <returns>True if file has a lock on it, False if file can be used</returns>
        public static bool IsFileOpen(string filename)
        {
            // Opening with FileShare.None fails if any other handle is open, and any exception,
            // access denial included, is reported as open.
            try
            {
                if (File.Exists(filename))
                {
                    File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.None).Close();
                }
                return false;
            }
            catch { }
            return true;
        }
        /// <summary>
        /// Determine the relative path to another filename
        /// </summary>
        /// <param name="inputPath">The current path of the filename</param>
        /// <param name="relativeToPath">The relative filename to convert the inputPath to</param>
        /// <returns>The relative path of the filename compare to the relative filename (path)</returns>
        public static string RelativePath(string inputPath, string relativeToPath)
        {
            // Paths are split on the platform separator only, so a path written with the alternate
            // separator is compared as a single part.
            string[] inputParts = inputPath.Split(Path.DirectorySeparatorChar);
            string[] relativeToParts = relativeToPath.Split(Path.DirectorySeparatorChar);

            int matchIndex = 0;
            int maxLength = Math.Min(relativeToParts.Length, inputParts.Length);
            // Counts leading parts that are equal, with a case-sensitive comparison. For C:\a\b
            // and C:\a\c the count is 2.
            for (int fromIndex = 0; matchIndex < maxLength; fromIndex++)
            {
                if (!relativeToParts[fromIndex].Equals(inputParts[fromIndex])) { break; }
                matchIndex++;
            }

            // With no shared first part, such as another drive, the target path is returned
            // unchanged.
            if (matchIndex < 1)
            {
                return relativeToPath;    //Drives in paths do not match
            }
            StringBuilder sb = new StringBuilder();
            string relativePath;
            
            // When the target is inside the input, every input part shared, the result starts at
            // "." and lists the remaining target parts. For input C:\a\b and target C:\a\b\c.txt
            // it gives .\c.txt.
            if(matchIndex <= relativeToParts.Length 
                && matchIndex == inputParts.Length 
                && matchIndex > 1)
            {//the parts directory match but the one in InputPath is longer than relativeToPath
                sb.Append(".");
                //basically take the extension off 
                for (int fromIndex = matchIndex; fromIndex < relativeToParts.Length; fromIndex++)
                {
                    sb.Append(Path.DirectorySeparatorChar + relativeToParts[fromIndex]);
                }
                relativePath = sb.ToString();
            }
            else
            {
                //add a .. for every directory past the matchIndex in the input path
                for (int fromIndex = matchIndex; fromIndex < inputParts.Length; fromIndex++)
                {
                    // Otherwise one ".." is added for every unshared input part. GetDirectoryName
                    // then drops the trailing part left by the final separator.
                    sb.Append(".." + Path.DirectorySeparatorChar);
                }
                //Add the rest of the relativeTo Path onto it
                for (int fromIndex = matchIndex; fromIndex < relativeToParts.Length; fromIndex++)
                {
                    sb.Append(relativeToParts[fromIndex] + Path.DirectorySeparatorChar);
                }
                relativePath = Path.GetDirectoryName(sb.ToString());
            }
            return relativePath;
        }
        /// <summary>
        /// Checks to see if the name contains any invalid characters as defined by
        /// the operating system
        /// </summary>
        public static bool IsValidFilename(string name)
        {
            try
            {
                // Only the exception from the FileInfo constructor is used. Nothing on disk is
                // checked.
                new FileInfo(name);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Checks to see of the path identifies a directory instead of a file
        /// </summary>
        public static bool IsDirectory(string filename)
        {
            // Throws if the path does not exist, since GetAttributes needs an existing entry.
            return (File.GetAttributes(filename) & FileAttributes.Directory) == FileAttributes.Directory;
        }
        /// <summary>
        /// Check to see if the filename is a file, opposed to a directory
        /// </summary>
        public static bool IsFile(string filename)
        {
            return ((File.GetAttributes(filename) & FileAttributes.Directory) != FileAttributes.Directory);
        }
        /// <summary>
        /// Determine the index of the first byte in the two files that are different, returns -1 if they are the same
        /// </summary>
        /// <param name="filename1">The first file to use in the difference comparison</param>
        /// <param name="filename2">The second file to use in the difference comparison</param>
        /// <returns>The index of the first byte that is difference in the file</returns>
        public static long FileDifference(string filename1, string filename2)
        {
            FileInfo fileInfo1 = new FileInfo(filename1);
            FileInfo fileInfo2 = new FileInfo(filename2);

            byte[] objFile1Block = new byte[BufferSize];
            byte[] objFile2Block = new byte[BufferSize];

            long difference;
            //open file
            using (FileStream fs1 = fileInfo1.OpenRead())
            {
                using (FileStream fs2 = fileInfo2.OpenRead())
                {
                    while (true)
                    {
                        // Each pass reads a block of up to BufferSize bytes from both files in
                        // step.
                        int intFile1count = fs1.Read(objFile1Block, 0, BufferSize);
                        int intFile2count = fs2.Read(objFile2Block, 0, BufferSize);

                        //At this point the file lengths are different
                        if (intFile1count != intFile2count)
                        {
                            // The shared bytes of the block are compared first; if they all match,
                            // the first byte past the shorter file is the difference.
                            int shared = 0;
                            while (shared < Math.Min(intFile1count, intFile2count) && objFile1Block[shared] == objFile2Block[shared]) { shared++; }
                            difference = fs1.Position - intFile1count + shared;
                            break;
                        }
                        //now we are at the end of BOTH files
                        if (intFile1count == 0)
                        {
                            difference = -1;
                            break;
                        }

                        //compare eight bytes at a time
                        int numloops = (int)Math.Ceiling(intFile1count / 8d);
                        for (int i = 0; i < numloops; i++)
                        {
                            if (BitConverter.ToInt64(objFile1Block, i * 8) != BitConverter.ToInt64(objFile2Block, i * 8))
                            {
                                // Steps through the 8-byte word that differs to its first
                                // differing byte.
                                int index = i * 8;
                                while (objFile1Block[index] == objFile2Block[index]) { index++; }
                                return fs1.Position - intFile1count + index;
                            }
                        }
                    }
                }
            }
            return difference;
        }
        #endregion
    }
}
