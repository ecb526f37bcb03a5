/*
 * Capitalises the first letter of each word and lower-cases the rest, through the shared
 * text-currying base.
 */
using System;
using System.Text;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(114)]
	public class RuntimeFunctionProper : CurryText<string>, IRuntimeFunction
	{
	  public RuntimeFunctionProper()
      : base(ProperImpl, CurryResult.InvalidValue<string>, CurryVisitor<string>.SimpleReturn)
    {
    }

	  private static string ProperImpl(IRuntimeFunctionContext context, string state, string value)
	  {
      // Any non-letter, such as a space, digit or apostrophe, starts a new word: "hELLO o'neil"
      // gives "Hello O'Neil" and "2nd" gives "2Nd". The char conversions here follow the current
      // culture.
      var sb = new StringBuilder(value.Length);
      var lastWasLetter = false;
      foreach(var c in value)
      {
        sb.Append(lastWasLetter ? Char.ToLower(c) : Char.ToUpper(c));
        lastWasLetter = Char.IsLetter(c);
      }
	    return sb.ToString();
	  }
	}
}
