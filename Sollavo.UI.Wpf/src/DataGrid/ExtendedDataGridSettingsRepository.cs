/*
 * Converts a repository of grid layouts to and from a versioned binary form. Serialize writes a
 * version number, the resource key and the grid count, then for each grid its setting key, fixed
 * column count, optional sort and its columns in list order. Deserialize reads the same fields
 * back in the same order and reports a wrong version or bytes that end early as
 * InvalidDataException. The string overload decodes Base64 first and turns null or empty text into
 * an empty repository. The bytes carry no field markers, so the reader depends only on the order
 * and types that Serialize writes, and the two methods must change together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.UI.Wpf.DataGrid
{
    /// <summary>
    /// The layouts of the grids that share one resource key, keyed by each grid's setting key.
    /// It is stored as bytes (the user's preference) or as the Base64 text of those bytes (the
    /// defaults a grid names in its SettingsKey).
    /// </summary>
    public class ExtendedDataGridSettingsRepository
    {
        /// <summary>
        /// Written first and checked first by Deserialize, so bytes that start with any other
        /// number are refused before anything else is read.
        /// </summary>
        private const int FormatVersion = 1;

        /// <summary>
        /// resourceKey may be null, but Serialize writes null as an empty string, so after a round
        /// trip the key reads back as "".
        /// </summary>
        public ExtendedDataGridSettingsRepository(string resourceKey)
        {
            ResourceKey = resourceKey;
            // The dictionary uses the default string comparer, so setting keys that differ only in
            // case are separate grids.
            Settings = new Dictionary<string, ExtendedDataGridSettings>();
        }

        public string ResourceKey { get; private set; }

        public IDictionary<string, ExtendedDataGridSettings> Settings { get; private set; }

        /// <summary>
        /// BinaryWriter writes each string with a length prefix in UTF-8 and each int as four
        /// bytes. For one grid with no sort and no columns, the output is the version, the resource
        /// key, the count 1, the grid key, the fixed count, false and 0.
        /// </summary>
        public static byte[] Serialize(ExtendedDataGridSettingsRepository repository)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream, Encoding.UTF8))
                {
                    writer.Write(FormatVersion);
                    writer.Write(repository.ResourceKey ?? string.Empty);
                    writer.Write(repository.Settings.Count);
                    foreach (var pair in repository.Settings)
                    {
                        // Null keys are written as empty strings, so a null key and an empty key
                        // read back the same.
                        writer.Write(pair.Key ?? string.Empty);
                        var settings = pair.Value;
                        writer.Write(settings.FixedColumnCount);
                        // The flag tells the reader whether a property name and a direction
                        // follow. Without it, the reader could not tell a sort from the column
                        // count.
                        writer.Write(settings.Sort.HasValue);
                        if (settings.Sort.HasValue)
                        {
                            writer.Write(settings.Sort.Value.PropertyName ?? string.Empty);
                            writer.Write((int)settings.Sort.Value.Direction);
                        }
                        writer.Write(settings.Columns.Count);
                        foreach (var column in settings.Columns)
                        {
                            writer.Write(column.Key ?? string.Empty);
                            writer.Write(column.DisplayIndex);
                            writer.Write((int)column.Visibility);
                            // A width is stored as its number and its unit, so a star width of 2
                            // is written as 2.0 followed by the int value of
                            // DataGridLengthUnitType.Star, and Auto or pixel widths come back with
                            // the same unit.
                            writer.Write(column.Width.Value);
                            writer.Write((int)column.Width.UnitType);
                        }
                    }
                }
                // Disposing the writer flushes it and closes the stream, but MemoryStream.ToArray
                // still returns the contents of a closed stream.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads what Serialize wrote; bytes in another form throw InvalidDataException.
        /// </summary>
        public static ExtendedDataGridSettingsRepository Deserialize(byte[] data)
        {
            // Only a read past the end is translated here; a FormatException from the Base64
            // overload reaches the caller unchanged.
            try
            {
                using (var reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
                {
                    if (reader.ReadInt32() != FormatVersion)
                        throw new InvalidDataException("Unknown data grid settings format.");

                    var repository = new ExtendedDataGridSettingsRepository(reader.ReadString());
                    var count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        var key = reader.ReadString();
                        // FixedColumnCount is copied as read, so the constructor's -1, meaning not
                        // applied, survives a round trip.
                        var settings = new ExtendedDataGridSettings { FixedColumnCount = reader.ReadInt32() };
                        if (reader.ReadBoolean())
                        {
                            var propertyName = reader.ReadString();
                            settings.Sort = new SortDescription(propertyName, (ListSortDirection)reader.ReadInt32());
                        }
                        var columns = reader.ReadInt32();
                        for (int c = 0; c < columns; c++)
                        {
                            settings.Columns.Add(new ExtendedDataGridColumnSettings
                            {
                                Key = reader.ReadString(),
                                DisplayIndex = reader.ReadInt32(),
                                Visibility = (Visibility)reader.ReadInt32(),
                                Width = new DataGridLength(reader.ReadDouble(), (DataGridLengthUnitType)reader.ReadInt32())
                            });
                        }
                        // The indexer assigns instead of calling Add, so a key that appears twice
                        // in the bytes keeps its last layout rather than throwing.
                        repository.Settings[key] = settings;
                    }
                    return repository;
                }
            }
            catch (EndOfStreamException e)
            {
                // Wrapping the end-of-stream error means callers catch one exception type for both
                // unknown and short data.
                throw new InvalidDataException("Truncated data grid settings.", e);
            }
        }

        /// <summary>
        /// Reads the Base64 text of serialized settings; no text gives an empty repository, so
        /// the grid keeps the layout it was declared with.
        /// </summary>
        public static ExtendedDataGridSettingsRepository Deserialize(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                // The null key gives an empty repository, so no grid finds its layout here.
                return new ExtendedDataGridSettingsRepository(null);
            }
            return Deserialize(Convert.FromBase64String(text));
        }
    }
}
