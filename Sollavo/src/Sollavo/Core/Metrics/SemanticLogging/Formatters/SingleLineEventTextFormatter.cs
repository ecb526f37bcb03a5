using System;
using System.IO;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Schema;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.TextFile;
using ExceptionUtility = Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Utility.ExceptionUtility;

namespace Sollavo.Core.Metrics.SemanticLogging.Formatters
{
	/// <summary>
	/// Writes timestamp, level and formatted message on a single WriteLine. The payload is not
	/// written.
	/// </summary>
	public class SingleLineEventTextFormatter : IEventTextFormatter
	{
		/// <summary>
		/// Null until DateTimeFormat is set.
		/// </summary>
		private string dateTimeFormat;

		/// <summary>
		/// Initializes a new instance of the <see cref="SingleLineEventTextFormatter"/> class using a default configuration.
		/// </summary>
		public SingleLineEventTextFormatter()
		{
		}

		/// <summary>
		/// Gets or sets a value specifying the string representation of a date and time using the specified format.
		/// </summary>
		public string DateTimeFormat
		{
			get { return this.dateTimeFormat; }
			set
			{
				ValidDateTimeFormat(value, "DateTimeFormat");
				this.dateTimeFormat = value;
			}
		}

		/// <summary>
		/// Formats the current time as a trial run. A bad pattern throws ArgumentException with the
		/// FormatException inside. Null or empty passes, because .NET then uses the general "G"
		/// format.
		/// </summary>
		public static void ValidDateTimeFormat(string format, string argumentName)
		{
			try
			{
				DateTime.Now.ToString(format);
			}
			catch (FormatException ex)
			{
				throw new ArgumentException("The date time format is invalid.", argumentName, ex);
			}
		}

		/// <summary>
		/// Writes the specified <see cref="EventEntry"/> to the <see cref="TextWriter"/>
		/// </summary>
		/// <param name="eventEntry">The message to write.</param>
		/// <param name="writer">The text writer to write the log message to.</param>
		void IEventTextFormatter.WriteEvent(EventEntry eventEntry, TextWriter writer)
		{
			writer.WriteLine("{0} {1} {2}",
				eventEntry.GetFormattedTimestamp(this.DateTimeFormat),
				eventEntry.Schema.Level, eventEntry.FormattedMessage);
		}

		private static string FormatPayload(EventEntry entry)
		{
			EventSchema schema = entry.Schema;
			StringBuilder sb = new StringBuilder();

			// Iterate by schema element names for matching payload values into key value pairs.
			// Payload collection can be shorter than expected due to missing error or out parameters.
			for (int i = 0; i < entry.Payload.Count; i++)
			{
				try
				{
					sb.AppendFormat("[{0} : {1}] ", schema.Payload[i], entry.Payload[i]);
				}
				catch
				{
				}
			}

			return sb.ToString();
		}
	}
}
