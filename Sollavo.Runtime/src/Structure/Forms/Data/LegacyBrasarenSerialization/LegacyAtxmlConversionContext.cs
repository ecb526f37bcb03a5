/*
 * Carries an ID, a tax year and a masters path as plain settable properties, with no behavior.
 */
using System;

namespace Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization
{
	public class LegacyAtxmlConversionContext 
	{
		public Guid ID { get; set; }

		public int TaxYear { get; set; }

		public string MastersPath { get; set; }

		public LegacyAtxmlConversionContext()
		{
		}
	}
}
