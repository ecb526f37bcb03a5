/*
 * Converts formset data to and from a stream: ToStream writes into a stream the caller supplies,
 * and FromStream reads from one.
 */
using System.IO;
using Sollavo.Core;
using Sollavo.Core.Model;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    public interface IFormsetPackager
    {
        void ToStream(IFormsetData formsetData, Stream outStream);
        IFormsetData FromStream(Stream inStream);
    }
}
