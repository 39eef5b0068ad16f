/*
 * Keeps dated copies of a database file in a "Backups" folder beside it. CreateBackUp builds the
 * folder path and copies the source at most once per calendar day. Only when that copy exists does
 * it prune the folder so that at most ten matching backups remain, removing the ones with the
 * oldest write times. The constant prefix is used both to name each backup and as the search
 * pattern for pruning, so the two always match.
 */
using daldaTia.iwObjects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace TORDETOR
{
	public static class BackupManager
	{
		/// <summary>
		/// This is the prefix of every backup name and of the "*.DB" search pattern used when
		/// pruning, so backups named with a different prefix are never pruned.
		/// </summary>
		private const string SUGGESTION_DB_NAME = "torvaRoDB3";

		public static bool CreateBackUp(string sSourceFile)
		{
			string sBackUp = GetBackupDirectory(sSourceFile);
			if (!Directory.Exists(sBackUp))
			{
				Directory.CreateDirectory(sBackUp);
			}

			string sBackUpFile = CreateBackUpFile(sSourceFile, sBackUp);

			if (File.Exists(sBackUpFile))
			{
				DeleteOldBackupFiles(sBackUp);
			}

			// Returns true also when today's backup already existed and no copy was made.
			return File.Exists(sBackUpFile);
		}

		private static string GetBackupDirectory(string sSourceFile)
		{
			return Path.Combine(Path.GetDirectoryName(sSourceFile), "Backups");
		}

		private static string CreateBackUpFile(string sSource, string strBackUp)
		{

			// The folder is created here as well, so this method works even when called without
			// CreateBackUp's check.
			if (!Directory.Exists(strBackUp))
			{
				Directory.CreateDirectory(strBackUp);
			}

			string strFile = "";
			strFile = SUGGESTION_DB_NAME;

			string strTime = "";
			DateTime dtNow = DateTime.Now;

			// Month-day-year, zero padded: on 5 March 2024 the file is "torvaRoDB3 -
			// 03-05-2024.DB". This name does not sort by date, so pruning uses write times
			// instead.
			string strDate = string.Format("{0:D2}-{1:D2}-{2:D4}", dtNow.Month, dtNow.Day, dtNow.Year);
			strFile = string.Format("{0} - {1}.DB", strFile, strDate);

			strTime = Path.Combine(strBackUp, strFile);
			// File.Copy is called without overwrite, so a second backup on the same day keeps the
			// earlier copy.
			if (!File.Exists(strTime))
			{
				File.Copy(sSource, strTime);
			}

			return strTime;
		}

		private static void DeleteOldBackupFiles(string strBackUp)
		{
			string strFile = "";
			string[] strFiles = null;
			try
			{
				IComparer<FileInfo> fileComparer = new FileComparer();
				strFile = string.Format("{0}*.DB", SUGGESTION_DB_NAME);
				strFiles = Directory.GetFiles(strBackUp, strFile);

				// With ten or fewer matching files nothing is deleted.
				if ((strFiles != null) && (strFiles.Length > 10))
				{
					List<FileInfo> fileInfos = new List<FileInfo>(strFiles.Length);
					for (int i = 0; i < strFiles.Length; i++)
					{
						FileInfo fi = new FileInfo(strFiles[i]);
						fileInfos.Add(fi);
					}
					// The comparer sorts oldest write time first, so deleting from the front
					// removes the oldest: with 13 backups, indices 0 to 2 are deleted and 10
					// remain.
					fileInfos.Sort(fileComparer);
					try
					{
						int deleteCount = 0;
						while ((fileInfos.Count - deleteCount) > 10)
						{
							File.Delete(fileInfos[deleteCount++].FullName);
						}
					}
					catch (Exception ex)
					{
						WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.Critical, ex, ex.ToString());
					}
				}
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.Critical, ex, ex.ToString());
			}
		}
	}

	internal class FileComparer : IComparer<FileInfo>
	{
		public FileComparer()
		{
		}

		/// <summary>
		/// Orders by LastWriteTime ascending, and files with equal times compare as 0.
		/// </summary>
		public int Compare(FileInfo x, FileInfo y)
		{
			if (x.LastWriteTime > y.LastWriteTime)
				return 1;
			else if (x.LastWriteTime < y.LastWriteTime)
				return -1;
			else
				return 0;
		}
	}
}
