/*
 * Supplies the stream that a form's presentation is read from.
 */
using System.IO;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    public interface IFormPresentationStreamProvider
    {
        Stream GetPresentationStream();
    }
}
