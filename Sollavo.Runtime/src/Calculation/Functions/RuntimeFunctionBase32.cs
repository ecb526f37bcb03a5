using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
  [FunctionMetadata(1100)]
  public class RuntimeFunctionBase32 : IRuntimeFunction
  {
    /// <summary>
    /// Character mappings for this Base 32 implementation.
    /// Don't change these mappings ever. It would render old codes unusable.
    /// </summary>
    public const string CharacterMappings = "ybndrfg8ejkmcpqxot1uwisza345h769";

    public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      // One or two arguments are required. The optional second one chooses the direction.
      if (arguments.NumArguments > 2 || arguments.NumArguments == 0)
        return RuntimeValueProxy.RuntimeErrorInvalidValue;

      Variant val = context.DeepResolveToValue(arguments.Arg0);

      bool encode = true;
      if (arguments.NumArguments == 2)
      {
        var result = arguments.Arg1.TryAsInt32;
        if (result.IsSuccess)
          encode = result.Value == 1;
        else
          return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }

      // An empty first argument becomes 0 or an empty string, and both encode or decode to the
      // other, so it never becomes an error.
      if (val is null || val.IsEmpty)
      {
        if (encode)
          val = 0;
        else
          val = string.Empty;
      }

      return Implementation(val, encode);
    }

    /// <summary>
    /// Encodes an integer consisting of 1 or more digits into a string of one or
    /// more characters. The only characters used in the string will be
    /// characters from all of the characters defined in CharacterMappings.
    /// </summary>
    public static string Encode(int input)
    {
      string encoded = "";
      // Zero and negative input skip the loop and yield an empty string.
      while (input > 0)
      {
        // Digits come out least significant first and are prepended, so 33 gives remainder 1 then
        // 1, producing "bb".
        int remainder = input % CharacterMappings.Length;
        input /= CharacterMappings.Length;
        encoded = CharacterMappings[remainder] + encoded;
      }
      return encoded;
    }

    /// <summary>
    /// Decodes a string of one or more characters into an integer containing
    /// one or more digits.
    /// </summary>
    public static int Decode(string input)
    {
      // Lowercasing lets uppercase codes decode to the same value, since the mapping holds only
      // lowercase letters.
      var to_decode = input.ToLower();
      int decoded = 0;
      for (int i = 0; i < to_decode.Length; i++)
      {
        // Shifting left one base-32 digit before adding reverses Encode, so "bb" gives 1*32+1 =
        // 33.
        decoded *= CharacterMappings.Length;
        char to_decode_now = to_decode[i];
        var index = CharacterMappings.IndexOf(to_decode_now);
        if (index < 0)
          throw new FormatException("Invalid character in Base 32 input.");
        decoded += index;
      }
      return decoded;
    }

    private static Variant Implementation(Variant value, bool encode)
    {
      if (encode)
      {
        var result = value.TryAsInt32;

        if (result.IsSuccess)
          return Variant.Create(Encode(result.Value));
        else
          return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }
      else
      {
        var result = value.TryAsString;

        if (result.IsSuccess)
        {
          try
          {
            return Variant.Create(Decode(result.Value));
          }
          catch (FormatException)
          {
            return RuntimeValueProxy.RuntimeErrorInvalidValue;
          }
        }
        else
          return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }
    }
  }
}
