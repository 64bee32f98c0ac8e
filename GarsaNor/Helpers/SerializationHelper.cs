/*
 * Stores objects as XML with a second copy in a TEMP subfolder. Serialize writes the TEMP copy
 * first and then copies it over the main file. Deserialize reads the main file, and on any failure
 * or a null result falls back to the TEMP copy, restoring the main file from it when that copy
 * deserializes. Null means neither file could be read.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace GarsaNor.Helpers
{
    public static class SerializationHelper
    {
        /// <summary>
        /// Name of the subfolder, inside filePath, that holds the working copy.
        /// </summary>
        private const string TempFolderName = "TEMP";

        public static object Deserialize(string filePath, string fileName, XmlSerializer xmlSerializer)
        {
            try
            {
                var fileFullPath = Path.Combine(filePath, fileName);

                // FileShare.Read lets other readers open the file at the same time but blocks
                // writers.
                using (var streamReader = new FileStream(fileFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var obj = xmlSerializer.Deserialize(streamReader);

                    if (obj != null)
                    {
                        return obj;
                    }
                }
            }
            catch (Exception)
            {

            }

            // Reached when the main file is missing, unreadable, fails to deserialize or yields
            // null.
            return DeserializeFromTempCopy(filePath, fileName, xmlSerializer);
        }

        public static object DeserializeFromTempCopy(string filePath, string fileName, XmlSerializer xmlSerializer)
        {
            var tempFilePath = Path.Combine(filePath, TempFolderName, fileName);
            var permanentFilePath = Path.Combine(filePath, fileName);

            try
            {
                using (var streamReader = new FileStream(tempFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var obj = xmlSerializer.Deserialize(streamReader);

                    if (obj != null)
                    {
                        // Overwrites the main file with the readable TEMP copy, so the next load
                        // succeeds on the first attempt.
                        File.Copy(tempFilePath, permanentFilePath, true);

                        return obj;
                    }
                }
            }
            catch (Exception)
            {
                
            }

            // Callers must handle null, as every exception above is swallowed.
            return null;
        }

        /// <summary>
        /// Errors are passed on to the caller, so a failed save is not taken for a saved one.
        /// </summary>
        public static void Serialize(string filePath, string fileName, XmlSerializer xmlSerializer, object objectToSerialize)
        {
            try
            {
                var tempFilePath = Path.Combine(filePath, TempFolderName);

                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }

                if (!Directory.Exists(tempFilePath))
                {
                    Directory.CreateDirectory(tempFilePath);
                }

                var tempFileFullPath = Path.Combine(tempFilePath, fileName);
                var permanentFileFullPath = Path.Combine(filePath, fileName);

                // Only the TEMP file is written here, so a failed serialization leaves the main
                // file untouched. The writer is disposed, flushing it, before the copy.
                using (var streamWriter = new StreamWriter(tempFileFullPath))
                {
                    xmlSerializer.Serialize(streamWriter, objectToSerialize);
                }

                File.Copy(tempFileFullPath, permanentFileFullPath, true);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
