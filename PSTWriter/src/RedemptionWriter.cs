/*
 * Writes an attachment's bytes into a Temp folder beside the running assembly and returns the
 * written file's path, or null when any step throws.
 */
using TORTEZA.SysMessagingItems;
using Redemption;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        #region save To file

        /// <summary>
        /// NoInlining keeps this method out of its callers, so GetExecutingAssembly reports this
        /// method's own assembly and Temp is created beside it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string SaveAttachToFile(string attachSavePath, Attachment attach)
        {
            string strtemp = string.Empty;
            string filename = string.Empty;
            try
            {
                //Save to temp path

                strtemp = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                strtemp = Path.Combine(strtemp, @"Temp");
                if (!Directory.Exists(strtemp))
                {
                    Directory.CreateDirectory(strtemp);
                }

                // The attachment's FileName wins over its DisplayName; if both are empty, the
                // target becomes the Temp folder itself, writing fails and null is returned.
                if (!string.IsNullOrEmpty(attach.FileName))
                {
                    filename = attach.FileName;
                }
                else if (!string.IsNullOrEmpty(attach.DisplayName))
                {
                    filename = attach.DisplayName;
                }

                // GetFileName drops any folder part, so "docs\report.pdf" becomes Temp\report.pdf;
                // an existing file with that name is overwritten.
                attachSavePath = Path.Combine(strtemp, Path.GetFileName(filename));
                //save to create file

                File.WriteAllBytes(attachSavePath, attach.AsArray);
            }
            catch (Exception ex)
            {
                // Errors are only logged, never rethrown, and no path comes back for a file that
                // was not written.
                m_objLogFile.LogInformation(ex.Message);
                m_objLogFile.LogInformation(ex.StackTrace);
                attachSavePath = null;
            }
            return attachSavePath;
        }
        #endregion
    }
}
