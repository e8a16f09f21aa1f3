/*
 * Lists file names in a folder and turns text files into lists of numbered parameters.
 * FindFileNames enumerates the matching files and keeps only the part of each path after the last
 * backslash. ExtractParametersFromFile joins a folder and a file name with a backslash, reads
 * every line through ReadFileToArray and turns each "number:text" line into a Parameter<T>. All
 * members are static and share no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using LorraZo.Model;

namespace LorraZo.DataAccess
{
    public class FileAccessor
    {
        public static List<string> FindFileNames(string path, string searchPattern, SearchOption searchOption )
        {
            if (!Directory.Exists(path))
            {
                // A missing folder gives null, but an existing folder with no matches gives an
                // empty list, so callers must handle both results.
                return null;
            }
            var fileNames = new List<string>();

            try
            {
                // The greedy path group runs up to the last backslash, so C:\data\run1.txt gives
                // the filename run1.txt. A path with no backslash does not match and is skipped.
                var pathPattern = @"(?<path>[\s\S]+)\\(?<filename>[^\\]+)";
                var rPath = new Regex(pathPattern);


                // EnumerateFiles is lazy, so access or path-length errors can also be thrown
                // partway through the loop. The catches below then return the names collected up
                // to that point.
                var enumeratedFiles = Directory.EnumerateFiles(path, searchPattern, searchOption);

                if (enumeratedFiles != null)
                {
                    foreach (var file in enumeratedFiles)
                    {
                        Match m = rPath.Match(file);
                        if (m.Success)
                        {
                            string filename = m.Groups["filename"].Value;
                            fileNames.Add(filename);
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException e)
            {
                Console.WriteLine(e.Message);
            }
            catch (PathTooLongException e)
            {
                Console.WriteLine(e.Message);
            }

            return fileNames;
        }

        public static List<Parameter<T>> ExtractParametersFromFile<T>(string path, string filename)
        {
            // If the file is missing, ReadFileToArray returns null and the method returns an empty
            // list rather than null.
            var fullFileName = path + "\\" + filename;
            var list = new List<Parameter<T>>();

            // The pattern is not anchored and takes the first run of digits followed by a colon.
            // So "12:Speed=5" gives ID 12 and text "Speed=5", and "x 7:a:b" gives ID 7 and text
            // "a:b". Lines with no such run are skipped.
            const string pattern = @"(?<paramID>\d+):(?<paramString>[\s\S]*)";
            var r = new Regex(pattern);
            T enumID;
            var paramString = string.Empty;

            var lines = ReadFileToArray(fullFileName);

            if (lines != null)
            {
                foreach (var line in lines)
                {
                    var m = r.Match(line);
                    if (!m.Success) continue;
                    var success = int.TryParse(m.Groups["paramID"].Value, out int paramID);

                    if (!success)
                    {
                        // Digits too large for an int make TryParse fail, so a line such as
                        // 99999999999:x is given ID 0.
                        paramID = 0;
                    }
                    // Unboxing the boxed int works only when T is int or an enum backed by int.
                    // Any other T throws InvalidCastException, which nothing here catches.
                    enumID = (T)(object)paramID;
                    paramString = m.Groups["paramString"].Value;

                    list.Add(new Parameter<T>(enumID, paramString));
                }
            }

            return list;
        }

        private static string ReadFile(string path, string filename)
        {
            string fullFileName = path+ "\\" + filename;
            if (!File.Exists(fullFileName))
            {
                // A missing file returns this message text in place of the content, so callers
                // cannot tell the two apart by type.
                return "file does not exist";
            }

            string strFileContent;
            using (StreamReader reader = new StreamReader(fullFileName))
            {
                strFileContent = reader.ReadToEnd();
            }

            return strFileContent;
        }

        private static List<string> ReadFileToList(string path, string filename)
        {
            string fullFileName = path + "\\" + filename;
            if (!File.Exists(fullFileName))
            {
                // A missing file gives null, while an existing empty file gives an empty list.
                return null;
            }

            var lineList = new List<string>();
            using (var reader = new StreamReader(fullFileName))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lineList.Add(line);
                }
            }
            return lineList;
        }

        private static string[] ReadFileToArray(string fullFileName)
        {
            if (!File.Exists(fullFileName))
            {
                return null;
            }

            // ReadAllLines loads the whole file at once and strips line endings. The existence
            // check above covers only missing files, not read errors.
            var lines = File.ReadAllLines(fullFileName);
            if (lines != null)
            {
                foreach (var line in lines)
                {
                }
            }

            return lines;
        }


    }

}
