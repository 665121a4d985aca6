using CalvaBex.Common;
using System;
using System.IO;
using System.Linq;

namespace IxvaVan.Common
{
    public class AutoRecordingStorageProcessor
    {
        /// <summary>
        /// Runs only when recording is enabled and the limit is positive. The limit is compared in
        /// megabytes of 1,000,000 bytes.
        /// </summary>
        public static void CheckforStorageCleanup()
        {
            try
            {
                if (ViewerStorageFactory.DefaultStorage.EnableRecording() && ViewerStorageFactory.DefaultStorage.RecordingSizeLimit() > 0)
                {
                    var path = ViewerStorageFactory.DefaultStorage.RecordingFilePath();
                    var maxSizeLimit = ViewerStorageFactory.DefaultStorage.RecordingSizeLimit();
                    DirectoryInfo dInfo = new DirectoryInfo(path);
                    if (canProceedCleanup(dInfo, maxSizeLimit))
                    {
                        deleteFiles(path, maxSizeLimit);
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("Exception in Auto recording storage cleanup checking: " + ex.Message);
            }
        }

        private static bool canProceedCleanup(DirectoryInfo dInfo, int maxSize)
        {
            // Only recordings that can be opened exclusively count as not in use. Cleanup stops
            // when exactly one such file is left.
            if (getFilesNotinUse(dInfo).Length == 1)
            {
                return false;
            }
            // Reaching the limit exactly still triggers cleanup.
            if (getTotalFileSize(dInfo) < maxSize)
            {
                return false;
            }
            return true;
        }

        private static FileInfo[] getFilesNotinUse(DirectoryInfo dInfo)
        {
            return dInfo.GetFiles("*.mp4").            
                Where(file => 
                {
                    try
                    {
                        using (file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
                        {
                            return true;
                        }
                    }
                    catch (IOException)
                    {
                        return false;
                    }
                }).ToArray();
        }

        /// <summary>
        /// Counts every file, not only .mp4, recursively. Each subdirectory total is converted back
        /// to bytes before the final division. Example: 3,000,000 bytes here plus 2,000,000 in a
        /// subfolder gives 5.0.
        /// </summary>
        private static double getTotalFileSize(DirectoryInfo dInfo)
        {
            double totalSize = 0;
            FileInfo[] files = dInfo.GetFiles();
            foreach (FileInfo fileInfo in files)
            {
                totalSize += fileInfo.Length;
            }
            DirectoryInfo[] subDirectories = dInfo.GetDirectories();
            foreach (DirectoryInfo subDirectoryInfo in subDirectories)
            {
                totalSize += getTotalFileSize(subDirectoryInfo) * 1000000;
            }
            return totalSize / 1000000;
        }

        private static void deleteFiles(string path, int maxSize)
        {
            DirectoryInfo dInfo = new DirectoryInfo(path);
            // Deletes oldest CreationTime first and rechecks after each delete. A failed delete is
            // logged and the loop moves on.
            foreach (var file in getFilesNotinUse(dInfo).OrderBy(f => f.CreationTime).ToList())
            {
                try
                {
                    file.Delete();
                    if (!canProceedCleanup(dInfo, maxSize))
                    {
                        break;
                    } 
                }
                catch (Exception ex)
                {
                    LogWriter.Error("Exception in deleteing the file on Auto recording storage cleanup checking: " + ex.Message);
                }
            }
        }
    }
}
