/*
 * Imports entry points of a native conversion library that passes data around as integer handles,
 * and adds managed helpers around it. ToSparseFormsetData parses a legacy .RET stream into formset
 * data without calling the native code. AddMissingForms then adds the forms of that data to a live
 * formset. StreamAdapter presents a .NET stream as a COM IStream for the native calls that take
 * one.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using IO = System.IO;


namespace Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization {
	public class MelrilixConvertInterop {
		protected const int JFile = 1;
		protected const int BrasarenRet = 4;
		protected const int Atxml = 2;

		[DllImport("MELRILIXConvert.dll")]
		protected static extern int LoadFile( string fileSource, string mapFile, int type, int dataType);
		[DllImport("MELRILIXConvert.dll")]
		public static extern int LoadStream( IStream sourceStream, int sourceMap, int sourceStreamFormat, int sourceDataFormat);
		[DllImport("MELRILIXConvert.dll")]
		public static extern int SaveFile( int handel, string file, int type, int dataType);
		[DllImport("MELRILIXConvert.dll")]
		public static extern int SaveStream( int dataHandle, IStream destStream, int destFileFormat, int destDataFormat);
		[DllImport("MELRILIXConvert.dll")]
		public static extern int ConvertData( int handel, string mapFile, int sourceFormat, int destFormat);
		[DllImport("MELRILIXConvert.dll")]
		public static extern int ConvertDataEx( int sourceDataHandle, IStream convertMapStream, int sourceDataFormat, int destDataFormat);
		[DllImport("MELRILIXConvert.dll")]
		public static extern int ReleaseData( int handel);

		/// <summary>
		/// Only the delta reader is used here, so the result holds only what the .RET stream
		/// contains.
		/// </summary>
		public IFormsetData ToSparseFormsetData( IO.Stream legacyRet, bool treatGenericArraysAsDerived = false) {
			LegacyBrasarenDeltaReader deltaReader = new LegacyBrasarenDeltaReader {
				TreatGenericArraysAsDerived = treatGenericArraysAsDerived
			};
			return deltaReader.ReadRetFromStream(legacyRet);
		}

		/// <summary>
		/// Changes sparseData in place by giving every form a master id for the given tax year,
		/// keeping its name. Only forms whose key is not yet in the formset are added, and the
		/// returned map goes from the sparse form's key to the new form's key, e.g. K1 absent leads
		/// to AddForm returning K2 and an entry K1→K2. Forms that already exist, or that AddForm
		/// returns null for, get no entry.
		/// </summary>
		protected Dictionary<Forms.Common.FormKey, Forms.Common.FormKey> AddMissingForms( Forms.IFormset formset, IFormsetData sparseData, int taxYear) {

			var formLookup = new Dictionary<Forms.Common.FormKey, Forms.Common.FormKey>();
			// The additions are grouped in one batch update, which ends when the using block
			// disposes it.
			using (formset.BatchUpdate()) {
				foreach (var form in sparseData.Forms.Items) {
					var masterId = Forms.Masters.FormMasterId.Create( taxYear, form.MasterId.Name);
					form.MasterId = masterId;

					if (formset.FindForm(f => f.FormKey == form.Id) == null) {
						var newForm = formset.AddForm(masterId);
						if (newForm != null)
							formLookup[form.Id] = newForm.FormKey;
					}
				}
			}

			return formLookup;
		}

		/// <summary>
		/// The adapter does not own the wrapped stream, and the caller keeps it open for as long as
		/// native code uses the adapter.
		/// </summary>
		protected class StreamAdapter : IStream {
			private readonly IO.Stream _source;

			public StreamAdapter( IO.Stream source) {
				_source = source;
			}

			public void Read(byte[] pv, int cb, IntPtr pcbRead) {
				// Read with an int*
				Marshal.WriteInt32(pcbRead, _source.Read(pv, 0, cb));
			}

			public void Write(byte[] pv, int cb, IntPtr pcbWritten) {
				// write with an int*
				_source.Write(pv, 0, cb);
				// Stream.Write either writes every byte or throws, so cb is reported as the count
				// written.
				Marshal.WriteInt32(pcbWritten, cb);
			}

			public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition) {
				// The COM seek origins 0, 1 and 2 have the same values as SeekOrigin Begin,
				// Current and End, so a plain cast converts them.
				_source.Seek(dlibMove, (IO.SeekOrigin)dwOrigin);
			}

			public void SetSize(long libNewSize) {
				throw new NotImplementedException();
			}

			public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) {
				throw new NotImplementedException();
			}

			public void Commit( int grfCommitFlags) {
				_source.Flush();
			}

			public void Revert() {
				throw new NotImplementedException();
			}

			public void LockRegion( long libOffset, long cb, int dwLockType) {
				throw new NotImplementedException();
			}

			public void UnlockRegion( long libOffset, long cb, int dwLockType) {
				throw new NotImplementedException();
			}

			public void Stat( out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag) {
				pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG();
				// Only the size is filled in, and every other field of the STATSTG keeps its
				// default.
				pstatstg.cbSize = _source.Length;
			}

			public void Clone(out IStream ppstm) {
				throw new NotImplementedException();
			}
		}
	}
}
