/*
 * Maps uniform ids and references to integer indices and back, and can read, write and export
 * itself as bytes, with a Freeze step.
 */
using System.IO;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Common
{
  public interface IUniformIdCache
  {
    int? Add(IUniformId id);

    int? Add(IReference reference);

    IUniformId GetId(int index);

    int GetIndexOfUniformId(IUniformId uniformId);

    void ReadCache(byte[] data);
    void ReadCache(BinaryReader reader);

    void WriteCache(BinaryWriter writer);

    void Freeze();

    byte[] GetAllBytes();

  }
}
