using System;
using System.Diagnostics;
using System.Reflection;
using System.IO;

namespace CalvaBex.Common
{
	public class ApplicationUtils
	{
		public static string GetProductVersion()
		{
			string productVersion = string.Empty;
			try
			{
				productVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
			}
			catch (Exception ex)
			{
				LogWriter.Error("Exception on getting product version: " + ex.ToString());
			}
			return productVersion;
		}

		public static string GetProductCopyrightInfo()
		{
			string copyrightInfo = string.Empty;
			try
			{
				copyrightInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).LegalCopyright;
			}
			catch (Exception ex)
			{
				LogWriter.Error("Exception on getting product Copyright: " + ex.ToString());
			}
			return copyrightInfo;
		}

		public static DateTime GetProductLastModifiedDate()
		{
			// The current time is set first, so a failed file lookup still returns a usable date.
			DateTime lmdInfo = DateTime.Now;
			try
			{
				FileInfo fi = new FileInfo(Assembly.GetExecutingAssembly().Location);
				lmdInfo = fi.LastWriteTime;
			}
			catch (Exception ex)
			{
				LogWriter.Error("Exception on getting product last modified date: " + ex.ToString());
			}
			return lmdInfo;
		}
	}
}
