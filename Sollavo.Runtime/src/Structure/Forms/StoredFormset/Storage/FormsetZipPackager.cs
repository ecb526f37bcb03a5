/*
 * Exported through MEF as a formset packager, this converts formset data to and from a zip stream
 * using ZipBasedStoredFormset and a cipher key provider. Writing wraps an empty memory stream
 * under the data's id and saves into the caller's stream. Reading tries the plain zip format
 * first; if that construction throws, it retries with the compressed zip format only when the
 * dev-mode preference allows.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using Sollavo.Core.Security;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Data.Standard;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
	[Export(typeof(IFormsetPackager))]
	public class FormsetZipPackager : IFormsetPackager
	{
		private IFormsetDataFactory _formsetDataFactory;
		private ICipherKeyProvider _keyProvider;

		/// <summary>
		/// MEF composes through this constructor, which supplies the standard data factory and the
		/// application key provider.
		/// </summary>
		[ImportingConstructor]
        public FormsetZipPackager() : this(new FormsetDataFactory(), new ApplicationKeyProvider())
		{}

		public FormsetZipPackager(IFormsetDataFactory formsetDataFactory, ICipherKeyProvider keyProvider)
		{
			_formsetDataFactory = formsetDataFactory;
			_keyProvider = keyProvider;
		}

		public void ToStream(Data.IFormsetData formsetData, Stream outStream)
		{
			// Guid.Parse throws FormatException when the data's Id is not GUID text.
			var id = new FormsetId(Guid.Parse(formsetData.Id));
            var storedFormset = new ZipBasedStoredFormset(new MemoryStream(), id, _formsetDataFactory, _keyProvider);
			storedFormset.Save(formsetData, outStream);
		}

        public IFormsetData FromStream(Stream inStream)
		{
            // Create a stored formset from the stream. 
            IStoredFormset storedFormset;
		    try
		    {
		        storedFormset = new ZipBasedStoredFormset(inStream, _formsetDataFactory, _keyProvider);
		    }
		    catch
		    {
                if (RuntimeDevModePreferences.AllowImportOfCompressedZippedFormsets)
		        {
                    // The failed first attempt may have advanced the stream, so it is rewound;
                    // this requires a seekable stream.
                    inStream.Position = 0;
                    storedFormset = new ZipBasedCompressedStoredFormset(inStream, _formsetDataFactory, _keyProvider);
		        }
		        else
		        {
		            // A bare throw rethrows the original exception with its stack trace.
		            throw;
		        }
		    }

            // Return a secure edition of the data that has less of a likelihood of throwing an exception due to password mismatch or CRC mismatch
		    return storedFormset.LoadSecure();
		}
	}
}
