/*
 * Returns the SHA-1 digest of a text argument as an uppercase hexadecimal string, and gives an
 * empty string for empty text.
 */
using System;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using System.Security.Cryptography;
using System.Text;

namespace Sollavo.Runtime.Calculation.Functions
{
  [FunctionMetadata(RuntimeFunctionNames.Hash)]
  public class RuntimeFunctionHash : CurryText<string>, IRuntimeFunction
  {
    /// <summary>
    /// Each thread lazily creates its own SHA1 instance, because a single HashAlgorithm instance
    /// cannot be shared across threads while it computes.
    /// </summary>
    [System.ThreadStatic]
    private static SHA1 _sha1;

    public RuntimeFunctionHash()
      : base(CurryArgument.Assign, CurryResult.InvalidValue, CurryVisitor.CalculatedReturn<string>(Implementation))
    {
    }

    private static Core.Values.Variant Implementation(IRuntimeFunctionContext context, string value)
    {
      if (value.IsNullOrEmpty())
      {
        return string.Empty;
      }

      if (_sha1 == null)
      {
        _sha1 = SHA1.Create();
      }

      byte[] bytes = Encoding.ASCII.GetBytes(value);
      byte[] data = _sha1.ComputeHash(bytes);

      int length = data.Length;
      if (length == 0)
      {
        return string.Empty;
      }

      int idx = 0;
      int c = length * 2;
      char[] chars = new char[c];
      // Each byte gives two characters, high nibble first. For 175, 175 / 16 = 10 and 175 % 16 =
      // 15, written "AF", so SHA-1's 20 bytes produce 40 characters.
      for (int n = 0; n < c; n += 2)
      {
        byte b = data[idx++];
        chars[n] = GetHexValue(b / 16);
        chars[n + 1] = GetHexValue(b % 16);
      }
      return RuntimeValueProxy.Create(new string(chars, 0, chars.Length));
    }

    private static char GetHexValue(int i)
    {
      if (i < 10)
      {
        return (char)(i + '0');
      }

      // Values from 10 to 15 map to 'A' through 'F'.
      return (char)(i - 10 + 'A');
    }
  }
}
