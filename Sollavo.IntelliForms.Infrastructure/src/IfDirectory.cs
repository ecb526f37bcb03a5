/*
 * Exposes Directory.Exists through the MEF-exported IDirectory interface; a null or invalid path
 * gives false rather than an exception.
 */
using System.ComponentModel.Composition;
using System.IO;
using Sollavo.IntelliForms.Infrastructure.Interfaces;

namespace Sollavo.IntelliForms.Infrastructure
{
  [Export(typeof(IDirectory))]
  public class IfDirectory : IDirectory
  {
    public bool Exists(string path)
    {
      return Directory.Exists(path);
    }
  }
}
