/*
 * Loads legacy formset data from XML files, where one .RET file describes the formset and one .VTD
 * file per form holds that form's values. Every entry point ends in a parse of a stream that first
 * goes through CheckStreamForEncryption. The folder method reads the .RET file first and then
 * fills each form it lists. TreatGenericArraysAsDerived is copied onto each parser, so it must be
 * set before reading.
 */
using System;
using System.IO;
using System.Xml;
using Sollavo.Runtime.Structure.Forms.Common;
using JetBrains.Annotations;


namespace Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization {
	public class LegacyBrasarenDeltaReader {
		private const string RetFormExt		= ".RET";
		private const string DataFormExt	= ".VTD";

		public bool TreatGenericArraysAsDerived { get; set; }

		/// <summary>
		/// The .RET file is found by the folder's own name, e.g. folder "Acme" gives
		/// "Acme/Acme.RET", and it must exist before any form is read.
		/// </summary>
		public IFormsetData ReadFormsetFromFolder([NotNull] DirectoryInfo di) {
			IFormsetData data = ReadRetFromFolder(di);
			foreach (IFormData form in data.Forms.Items) {
				try {
					ReadFormFromFolder(form, di);
				} catch (Exception ex) {
					// The message is prefixed with the form's name, e.g. "Form F1: ...", so the
					// failing .VTD file can be identified.
					throw new Exception("Form {0}: {1}".FormatWith(form.Id.Name, ex.Message));
				}
			}
			return data;
		}
		public IFormsetData ReadFormsetFromFile([NotNull] FileInfo fi) {
			// The whole file is loaded into memory, and the file handle is released before parsing
			// starts.
			using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(fi.FullName))) {
				return ReadFormsetFromStream(stream);
			}
		}

		public IFormsetData ReadFormsetFromStream([NotNull] Stream stream) {
			LegacyBrasarenDeltaReaderParser parser =
				new LegacyBrasarenDeltaReaderParser(new XmlTextReader(CheckStreamForEncryption(stream)) { XmlResolver = null }) {
					TreatGenericArraysAsDerived = TreatGenericArraysAsDerived
				};
			parser.Parse();
			return parser.Formset;
		}

		public IFormsetData ReadRetFromFolder([NotNull] DirectoryInfo di) {
			return ReadRetFromFile(new FileInfo(Path.Combine(di.FullName, di.Name + RetFormExt)));
		}

		public IFormsetData ReadRetFromFile([NotNull] FileInfo fi) {
			using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(fi.FullName))) {
				return ReadRetFromStream(stream);
			}

		}
		public IFormsetData ReadRetFromStream([NotNull] Stream stream) {
			LegacyBrasarenDeltaReaderParser parser =
				new LegacyBrasarenDeltaReaderParser(new XmlTextReader(CheckStreamForEncryption(stream)) { XmlResolver = null }) {
					TreatGenericArraysAsDerived = TreatGenericArraysAsDerived
				};
			parser.Parse();
			return parser.Formset;
		}

		public void ReadFormFromFolder([NotNull] IFormData form, [NotNull] DirectoryInfo di) {
			// Path.ChangeExtension replaces any extension on the table name, so "T1" and "T1.DAT"
			// both map to "T1.VTD".
			ReadFormFromFile(form, new FileInfo(Path.Combine(di.FullName, Path.ChangeExtension(form.Id.TableName, DataFormExt))));
		}

		public void ReadFormFromFile([NotNull] IFormData form, [NotNull] FileInfo fi) {
			using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(fi.FullName))) {
				ReadFormFromStream(form, stream);
			}
		}
		public void ReadFormFromStream([NotNull] IFormData form, [NotNull] Stream stream) {
			new LegacyBrasarenDeltaReaderParser(new XmlTextReader(CheckStreamForEncryption(stream)) { XmlResolver = null }) {
				TreatGenericArraysAsDerived = TreatGenericArraysAsDerived,
				Formset = form.Parent
			}.Parse();
		}

		private static Stream CheckStreamForEncryption(Stream stream) {
			LegacyBrasarenTwoFishReaderWriter rwDecrypt = new LegacyBrasarenTwoFishReaderWriter();
			MemoryStream memoryStream = new MemoryStream();
			rwDecrypt.Decrypt(stream, memoryStream);
			// The decrypted output is written into a fresh memory stream, which must be rewound,
			// or the XML reader would start at its end and find nothing to read.
			memoryStream.Position = 0;
			return memoryStream;
		}
	}
}
