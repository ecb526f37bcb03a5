/*
 * Opens an OLE DB (Jet) connection to a year's database file under the context's Root. If opening
 * it read-only fails, the context is switched to CopyLocal: the file is copied into CopyLocalRoot
 * and the copy is opened instead. The mode is stored on the shared context, so later calls go
 * straight to the copy. Select returns a reader that owns its connection, and RecordSetDisposer
 * closes both.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using Gibraltar.Agent;
using Sollavo.Core;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren
{
	public class LegacyDbReader
	{
		/// <summary>
		/// Static, so the copy step is serialized across every LegacyDbReader instance.
		/// </summary>
		private static readonly SynchronizedActionExecutor Executor = new SynchronizedActionExecutor();

		private readonly LegacyDbContext _dbContext;

		public LegacyDbReader(LegacyDbContext dbContext)
		{
			_dbContext = dbContext;
		}

		public IDataReader Select(string sql)
		{
			var conn = GetConnection(_dbContext);
			var cmd = new OleDbCommand(sql, conn);

			// CloseConnection makes closing the reader also close the connection; callers get no
			// other handle to it.
			return cmd.ExecuteReader(CommandBehavior.CloseConnection);
		}

		private static OleDbConnection GetConnection(LegacyDbContext dbContext)
		{
			string path = Path.Combine(dbContext.Root.FullName, new LegacyLocation(dbContext.Year).DatabaseName);
			var conn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source='" + path + @"';Jet OLEDB:Database Password=<database-password>;");

			if (dbContext.AccessMode == LegacyDbAccessMode.ReadOnly)
			{
				try
				{
					conn.Open();
				}
				catch (Exception)
				{
					// The failure is swallowed and the mode change stays on the context, so this
					// open is not retried later.
					dbContext.AccessMode = LegacyDbAccessMode.CopyLocal;
				}
			}
			// This branch runs right after a failed read-only open, or straight away when the
			// context is already in CopyLocal mode.
			if (dbContext.AccessMode == LegacyDbAccessMode.CopyLocal)
			{
				string copyLocalPath = Path.Combine(dbContext.CopyLocalRoot.FullName, new LegacyLocation(dbContext.Year).DatabaseName);
				conn.ConnectionString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source='" + copyLocalPath + @"';Jet OLEDB:Database Password=<database-password>;";
				// this executor will ensure we do not access the copy-local db at the same time on multiple threads.
				Executor.ExecuteSynchronizedAction(() =>
				{
					// The copy is made only when Reset is set, which happens on construction or
					// after a Root change. Clearing Reset afterwards lets later calls reuse the
					// existing copy.
					if (dbContext.Reset)
					{
						if (File.Exists(copyLocalPath))
						{
							// Attributes are reset before deleting so a read-only file can be
							// removed.
							File.SetAttributes(copyLocalPath, FileAttributes.Normal);
							File.Delete(copyLocalPath);
						}
						var fileInfo = new FileInfo(copyLocalPath);
						if (!fileInfo.Directory.Exists)
						{
							fileInfo.Directory.Create();
						}
						File.Copy(path, copyLocalPath);
						File.SetAttributes(copyLocalPath, FileAttributes.Normal);
						fileInfo.CreationTime = DateTime.Now;
						dbContext.Reset = false;
					}
				});
					
				try
				{
					conn.Open();
				}
				catch (Exception ex)
				{
					// Logs the exception, then logs again with each OleDbError's details, then
					// rethrows to the caller of Select.
					Log.Error(ex, "LegacyDbReader.GetConnection", "Exception", "Failed to open legacy database.");
					var sb = new StringBuilder();
					sb.AppendLine("Failed to open legacy database.");
					if (ex is OleDbException)
					{
						var errors = ((OleDbException)ex).Errors;
						foreach (OleDbError error in errors) {
							sb.AppendFormatLine("Message: {0}", error.Message);
							sb.AppendFormatLine("NativeError: {0}", error.NativeError);
							sb.AppendFormatLine("Source: {0}", error.Source);
							sb.AppendFormatLine("SQLState: {0}", error.SQLState);
						}
					}
					Log.Error(ex, "LegacyDbReader.GetConnection", "Exception", sb.ToString());
					throw;
				}
			}

			return conn;
		}

		public static void CloseRecordsetAndConnection(IDataReader rs)
		{
			if (rs != null)
			{
				rs.Close();
			}
		}
	}
}
