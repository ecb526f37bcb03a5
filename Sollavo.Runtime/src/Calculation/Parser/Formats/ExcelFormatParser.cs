/*
 * Parses a spreadsheet number-format string into an AST: a list with one Format function node per
 * semicolon-separated section, each holding token nodes such as Normal, Numeric, DateTime,
 * Exponent, Quoted, Color, Condition and Elapsed. A ParseState carries the text, the current
 * position and the remaining length. Each Parse method records its start position so Reject can
 * rewind on failure. Parse builds the state and calls ParseExcelFormat, which loops over sections
 * through ParseSingleFormat and ParseSubFormat, and ParseSubFormat dispatches on the current
 * character to the smaller helpers. The regexes are anchored with \G, so each matches only at the
 * position passed to Match.
 */
using Sollavo.Core.Values;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Parser.Formats;

public class ExcelFormatParser
{
    /// <summary>
    /// Nesting depth for debug tracing, raised by DebugEnter and lowered by DebugAccept and
    /// DebugReject; it is static and shared by every parser instance.
    /// </summary>
    private static int _debugMsgLevel;

    /// <summary>
    /// Colour names are matched without a word boundary, so in "[Redx]" the match stops after "Red"
    /// and ParseColor then rejects because the next character is not ']'.
    /// </summary>
    private static readonly Regex IsColor = new(
      @"\G(black|blue|cyan|green|magenta|red|white|yellow)",
      RegexOptions.IgnoreCase | RegexOptions.Compiled, Constants.RegexTimeout);

    /// <summary>
    /// The shorter "a/p" is tried first; for "AM/PM" it fails at 'M' and the second alternative
    /// matches, ignoring case.
    /// </summary>
    private static readonly Regex IsAmPm = new(
      @"\G(a/p|am/pm)",
      RegexOptions.IgnoreCase | RegexOptions.Compiled, Constants.RegexTimeout);

    private static readonly Regex IsInteger = new(
      @"\G(-?\d+)",
      RegexOptions.Compiled, Constants.RegexTimeout);

    /// <summary>
    /// Accepts "1.", "1.5" and ".5" with an optional minus; the negative lookahead stops "1.." from
    /// matching here, so IsInteger then takes the "1".
    /// </summary>
    private static readonly Regex IsDouble = new(
      @"\G(-?\d+\.(?!\.)\d*|-?\.\d+)",
      RegexOptions.Compiled, Constants.RegexTimeout);

    /// <summary>
    /// Calls to these Conditional methods are dropped unless the DEBUG_PARSER symbol is defined
    /// where the caller is built.
    /// </summary>
    [Conditional("DEBUG_PARSER")]
    public static void DebugEnter(ParseState ps, int startPos)
    {
      _debugMsgLevel += 2;

      var thisCallName = new StackTrace(1).GetFrame(0).GetMethod().Name;
    }

    [Conditional("DEBUG_PARSER")]
    public static void DebugAccept(ParseState ps, int startPos)
    {
      var thisCallName = new StackTrace(1).GetFrame(0).GetMethod().Name;
      _debugMsgLevel -= 2;
    }

    [Conditional("DEBUG_PARSER")]
    public static void DebugReject(ParseState ps, int startPos)
    {
      var thisCallName = new StackTrace(1).GetFrame(0).GetMethod().Name;
      _debugMsgLevel -= 2;
    }

    [Conditional("DEBUG_PARSER")]
    public static void DebugReject(ParseState ps, int startPos, string reason)
    {
      var thisCallName = new StackTrace(1).GetFrame(0).GetMethod().Name;
      _debugMsgLevel -= 2;
    }

    /// <summary>
    /// Rewinds to returnTo, clears the output and returns false, so a failing step is one return
    /// statement and a caller can try another alternative from the same position.
    /// </summary>
    public static bool Reject(ParseState ps, out IAstNode ast, int returnTo)
    {
      ps.ReturnTo(returnTo);
      ast = null;
      return false;
    }

    [Conditional("DEBUG_PARSER")]
    public static void DumpParsedFormula(IAstNode ast)
    {
      var xml = ast.ToXml();
    }

    /// <summary>
    /// Starts a fresh ParseState at position 0 with the whole string remaining; on success ast is
    /// the list of Format nodes.
    /// </summary>
    public virtual bool Parse(string formula, out IAstNode ast)
    {
      ast = null;
      var ps = new ParseState
      {
        Text = formula,
        Position = 0,
        Remaining = formula.Length,
      };

      return ParseExcelFormat(ps, out ast);
    }

    protected virtual bool ParseExcelFormat(ParseState ps, out IAstNode ast)
    {
      var startPos = ps.Position;
      if (!ps.Start())
      {
        return Reject(ps, out ast, startPos);
      }

      var excelFormats = new AstListNode();

      IAstNode singleFormat = null;
      bool hasSection = false;
      bool hasDelimiter = false;

      // hasSection means a parsed section still waits for its ';' or the end, and hasDelimiter
      // means the last item seen was a ';'. For "0;;@" this yields three Format nodes, the middle
      // one empty.
      while (ps.SkipWhite(!hasSection))
      {
        if (ps.Current == ';')
        {
          ps.Advance();
          if (hasSection)
          {
            // We can create a format.
            AstFunctionNode format = new AstFunctionNode("Format");
            // The new Format node takes over the section's children, so the section's own list
            // node does not appear in the tree.
            foreach (var child in singleFormat.Children)
            {
              format.Children.Add(child);
            }

            excelFormats.Add(format);
            hasSection = false;
            hasDelimiter = true;
          }
          else if (hasDelimiter)
          {
            // Blank section
            AstFunctionNode format = new AstFunctionNode("Format");
            excelFormats.Add(format);

          }
          else
          {
            // First one was a blank section
            AstFunctionNode format = new AstFunctionNode("Format");
            // A leading ';' stands for an empty first section; ";" alone ends up as two empty
            // Format nodes, the second added after the loop.
            excelFormats.Add(format);
            hasDelimiter = true;
          }
        }
        else
        {
          if (hasSection)
          {
            // Too many
            return Reject(ps, out ast, startPos);
          }
          // The section stops at the next ';' without consuming it, so the next pass of the loop
          // handles that delimiter.
          if (ParseSingleFormat(ps, out singleFormat))
          {
            hasSection = true;
            hasDelimiter = false;
          }
          else
          {
            return Reject(ps, out ast, startPos);
          }
        }
      }

      // Text left unconsumed by the loop makes the whole format fail.
      if (ps.Remaining > 0)
      {
        return Reject(ps, out ast, startPos);
      }

      if (hasSection)
      {
        AstFunctionNode format = new AstFunctionNode("Format");
        foreach (var child in singleFormat.Children)
        {
          format.Children.Add(child);
        }

        excelFormats.Add(format);
      }
      else if (hasDelimiter)
      {
        // A trailing ';' adds an empty last section.
        AstFunctionNode format = new AstFunctionNode("Format");
        excelFormats.Add(format);
      }

      ast = excelFormats;

      return true;
    }

    /// <summary>
    /// Parses a bracketed elapsed-time token such as "[hh]" into Elapsed("hh"). The letters must
    /// all be the same h, m or s, with ']' directly after them, so "[hm]" is rejected.
    /// </summary>
    protected virtual bool ParseElapsedTime(ParseState ps, out IAstNode ast)
    {
      var startPos = ps.Position;

      if (ps.Current != '[')
      {
        return Reject(ps, out ast, startPos);
      }

      if (!ps.AdvanceNextNonWhite())
      {
        return Reject(ps, out ast, startPos);
      }

      switch (ps.Current)
      {
        case 'h':
        case 'm':
        case 's':
          int count = 1;
          char c = ps.Current;
          // Advance returns the character it moves onto, so this counts a run of one letter:
          // "[sss]" gives a count of 3.
          while (ps.Advance() == c)
          {
            count++;
          }

          if (ps.Current != ']')
          {
            return Reject(ps, out ast, startPos);
          }

          ast = CreateUnaryExpression("Elapsed", CreateConstant(new string(c, count)));
          ps.Advance();

          return true;
        default:
          return Reject(ps, out ast, startPos);
      }
    }

    /// <summary>
    /// Parses colour tokens such as "[Red]" into Color with the name as written in the text;
    /// whitespace is allowed after '[' and before ']'.
    /// </summary>
    protected virtual bool ParseColor(ParseState ps, out IAstNode ast)
    {
      var startPos = ps.Position;

      if (ps.Current != '[')
      {
        return Reject(ps, out ast, startPos);
      }

      ps.AdvanceNextNonWhite();

      var m = IsColor.Match(ps.Text, ps.Position);
      if (!m.Success)
      {
        return Reject(ps, out ast, startPos);
      }

      ast = CreateUnaryExpression("Color", CreateConstant(m.Value));
      ps.ConsumeThenSkipWhite(m.Length);

      if (ps.Current != ']')
      {
        return Reject(ps, out ast, startPos);
      }

      ps.Advance();
      return true;
    }

    /// <summary>
    /// Consumes an AM/PM marker and any whitespace after it, keeping the text's original case in
    /// the constant.
    /// </summary>
    protected virtual bool ParseAmPm(ParseState ps, out IAstNode ast)
    {
      var startPos = ps.Position;

      var m = IsAmPm.Match(ps.Text, ps.Position);
      if (!m.Success)
      {
        return Reject(ps, out ast, startPos);
      }

      ast = CreateUnaryExpression("AMPM", CreateConstant(m.Value));
      ps.ConsumeThenSkipWhite(m.Length);
      return true;
    }

    /// <summary>
    /// Always returns true: the list holds the sub-format, or stays empty with the position rewound
    /// if the sub-format was rejected.
    /// </summary>
    protected virtual bool ParseSingleFormat(ParseState ps, out IAstNode ast)
    {
      var startPos = ps.Position;
      var singleFormat = new AstListNode();

      if (ParseSubFormat(ps, out var subFormat))
      {
        singleFormat.Add(subFormat);
      }

      ast = singleFormat;
      return true;
    }

    /// <summary>
    /// Reads tokens until a ';' or the end of the text. Ordinary characters collect in normalTokens
    /// and become one Normal node. That node is flushed before each structured token, so the node
    /// order follows the text.
    /// </summary>
    protected virtual bool ParseSubFormat(ParseState ps, out IAstNode ast)
    {
      var startPos = ps.Position; 
      var subFormat = new AstListNode();
      
      var normalTokens = new StringBuilder();

      while (ps.Remaining > 0)
      {
        switch (ps.Current)
        {
          case '!':
          case ' ':
          case '$':
          case '&':
          case '\'':
          case '(':
          case ')':
          case '+':
          case '-':
          case '/':
          case ':':
          case '<':
          case '=':
          case '>':
          case ']':
          case '^':
          case '`':
          case '{':
          case '|':
          case '}':
          case '~':
          case 'b':
          case 'c':
          case 'f':
          case 'g':
          case 'i':
          case 'j':
          case 'k':
          case 'l':
          case 'n':
          case 'o':
          case 'p':
          case 'q':
          case 'r':
          case 't':
          case 'u':
          case 'v':
          case 'w':
          case 'x':
          case 'z':
          // The listed characters share the default branch, and each is appended to the current
          // literal run.
          default:
            normalTokens.Append(ps.Current);
            ps.Advance();
            break;

          case '@':
            FlushNormal(normalTokens, subFormat);
            subFormat.Add(CreateUnaryExpression("Text", CreateConstant("@")));

            ps.Advance();
            break;

          // The ';' is left in place for ParseExcelFormat to treat as a section delimiter.
          case ';':
            FlushNormal(normalTokens, subFormat);
            ast = subFormat;
            return true;

          case '\\':
            FlushNormal(normalTokens, subFormat);
            // A '\0' from Advance is taken as no character to escape and rejects the sub-format;
            // the same check guards '_' and '*'.
            var escape = ps.Advance();
            if (escape == '\0') {
              return Reject(ps, out ast, startPos);
            }

            subFormat.Add(CreateUnaryExpression("Escape", CreateConstant(escape.ToString())));

            ps.Advance();
            break;

          case '_':
            FlushNormal(normalTokens, subFormat);
            var space = ps.Advance();
            if (space == '\0')
            {
              return Reject(ps, out ast, startPos);
            }
            subFormat.Add(CreateUnaryExpression("Space", CreateConstant(space.ToString())));

              ps.Advance();
              break;

          case '*':
            FlushNormal(normalTokens, subFormat);
            var fill = ps.Advance();
            if (fill == '\0')
            {
              return Reject(ps, out ast, startPos);
            }

            subFormat.Add(CreateUnaryExpression("Fill", CreateConstant(fill.ToString())));

            ps.Advance();
            break;

          case '#':
          case '0':
          case '%':
          case ',':
          case '?':
            FlushNormal(normalTokens, subFormat);
            // Each placeholder, percent sign or comma becomes its own Numeric node, so "#,##0"
            // gives five nodes.
            subFormat.Add(CreateUnaryExpression("Numeric", CreateConstant(ps.Current.ToString())));

            ps.Advance();

            break;

          case 'm':
          case 'd':
          case 'y':
          case 's':
          case 'h':
          case 'H':
          case 'S':
          case 'D':
          case 'M':
          case 'Y':
            // A run of one repeated letter becomes a single lowercased DateTime node: "MMM" gives
            // "mmm", while "Mm" gives two nodes because the run must repeat the same character.
            var ch = ps.Current;
            FlushNormal(normalTokens, subFormat);
            normalTokens.Append(ch);
            // LookAhead peeks without moving, so the loop stops on the last letter of the run and
            // the Advance below steps past it.
            while (ps.LookAhead() == ch)
            {
              ps.Advance();
              normalTokens.Append(ch);
            }
            ps.Advance();
            subFormat.Add(CreateUnaryExpression("DateTime", CreateConstant(normalTokens.ToString().ToLower())));
            normalTokens.Length = 0;
            break;

          case 'e':
          case 'E':
            var econst = ps.Current;
            FlushNormal(normalTokens, subFormat);
            normalTokens.Append(econst);

            // An optional sign right after the letter is kept in the token, so "E+" gives
            // Exponent("E+") with the letter's case preserved; the digits that follow parse as
            // Numeric nodes.
            if (ps.LookAhead() == '-' || ps.LookAhead() == '+')
            {
              ps.Advance();
              normalTokens.Append(ps.Current);
            }

            ps.Advance();
            subFormat.Add(CreateUnaryExpression("Exponent", CreateConstant(normalTokens.ToString())));
            normalTokens.Length = 0;
            break;

          case 'a':
          case 'A':
            // When no marker matches, ParseAmPm has already rewound, and the letter is kept as
            // literal text.
            if (ParseAmPm(ps, out var ampm))
            {
              FlushNormal(normalTokens, subFormat);
              subFormat.Add(ampm);
            }
            else
            {
              normalTokens.Append(ps.Current);
              ps.Advance();
            }
            break;

          case '"':
            FlushNormal(normalTokens, subFormat);
            // An unterminated quote rejects the whole sub-format.
            if (!ParseString(ps, '"', out var quoted))
            {
              return Reject(ps, out ast, startPos);
            }

            subFormat.Add(CreateUnaryExpression("Quoted", CreateConstant(quoted)));
            break;

          case '[':
            // Bracket forms are tried in the order colour, condition, elapsed time, and each
            // rewinds on failure; a '[' that matches none of them becomes literal text.
            if (ParseColor(ps, out var bracketed) ||
                ParseCondition(ps, out bracketed) ||
                ParseElapsedTime(ps, out bracketed))
            {
              FlushNormal(normalTokens, subFormat);
              subFormat.Add(bracketed);
            }
            else
            {
              normalTokens.Append(ps.Current);
              ps.Advance();
            }
            break;
        }
      }
      FlushNormal(normalTokens, subFormat);
      ast = subFormat;
      return true;
    }

    /// <summary>
    /// Emits the collected literal text as one Normal node, so "abc" becomes Normal("abc") rather
    /// than three nodes, then empties the builder for the next run.
    /// </summary>
    private void FlushNormal(StringBuilder normalTokens, AstListNode list)
    {
      if (normalTokens.Length > 0)
      {
        list.Add(CreateUnaryExpression("Normal", CreateConstant(normalTokens.ToString())));
        normalTokens.Length = 0;
      }
    }

    /// <summary>
    /// Tries the decimal pattern first so "1.5" is not read as the integer 1. A decimal match
    /// becomes a double constant and an integer match an Int32 constant, and any whitespace after
    /// either is consumed.
    /// </summary>
    protected virtual bool ParseNumber(ParseState ps, out IAstNode ast)
    {
      var startPos = ps.Position;
      var m = IsDouble.Match(ps.Text, ps.Position);

      if (m.Success)
      {
        // Parsing uses the invariant culture.
        ast = CreateConstant(Variant.Create(Double.Parse(m.Value, CultureInfo.InvariantCulture)));
        ps.ConsumeThenSkipWhite(m.Length);
        return true;
      }

      var n = IsInteger.Match(ps.Text, ps.Position);
      if (n.Success)
      {
        ast = CreateConstant(Variant.Create(Int32.Parse(n.Value)));
        ps.ConsumeThenSkipWhite(n.Length);
        return true;
      }

      return Reject(ps, out ast, startPos);
    }

    /// <summary>
    /// Parses "[op number]" into Condition(op, number), where op is one of =, &lt;, &lt;=,
    /// &lt;&gt;, &gt; or &gt;=; "[&lt;=100]" gives Condition("&lt;=", 100). Whitespace may follow
    /// the '[', the operator and the number.
    /// </summary>
    protected virtual bool ParseCondition(ParseState ps, out IAstNode ast)
    {
      var startPos = ps.Position;

      if (ps.Current != '[')
      {
        return Reject(ps, out ast, startPos);
      }

      ps.AdvanceNextNonWhite();
      IAstNode number = null;

      switch (ps.Current)
      {
        case '=':
          if (!ps.AdvanceNextNonWhite() || !ParseNumber(ps, out number))
          {
            return Reject(ps, out ast, startPos);
          }
          ast = CreateBinaryExpression("Condition", CreateConstant("="), number);
          break;

        case '<':
          // Advance has already stepped past '<', so for a plain '<' the position sits on the
          // number or on whitespace before it.
          var next = ps.Advance();
          if (next == '=')
          {
            if (!ps.AdvanceNextNonWhite() || !ParseNumber(ps, out number))
            {
              return Reject(ps, out ast, startPos);
            }

            ast = CreateBinaryExpression("Condition", CreateConstant("<="), number);
            break;
          }

          if (next == '>')
          {
            if (!ps.AdvanceNextNonWhite() || !ParseNumber(ps, out number))
            {
              return Reject(ps, out ast, startPos);
            }

            ast = CreateBinaryExpression("Condition", CreateConstant("<>"), number);
            break;
          }

          if (!ps.SkipWhite(false) || !ParseNumber(ps, out number))
          {
            return Reject(ps, out ast, startPos);
          }

          ast = CreateBinaryExpression("Condition", CreateConstant("<"), number);
          break;

        case '>':
          if (ps.Advance() == '=')
          {
            if (!ps.AdvanceNextNonWhite() || !ParseNumber(ps, out number))
            {
              return Reject(ps, out ast, startPos);
            }

            ast = CreateBinaryExpression("Condition", CreateConstant(">="), number);
            break;
          }

          if (!ps.SkipWhite(false) || !ParseNumber(ps, out number))
          {
            return Reject(ps, out ast, startPos);
          }

          ast = CreateBinaryExpression("Condition", CreateConstant(">"), number);
          break;

        default:
          return Reject(ps, out ast, startPos);
      }

      ps.SkipWhite(false);
      if (ps.Current != ']')
      {
        return Reject(ps, out ast, startPos);
      }

      ps.Advance();
      return true;
    }

    /// <summary>
    /// Reads a quoted string that starts at the opening quote; a doubled quote inside stands for
    /// one quote character, and on success the position moves just past the closing quote.
    /// </summary>
    protected virtual bool ParseString(ParseState ps, char quote, out string result)
    {
      var startPos = ps.Position;
      if (ps.Current != quote)
      {
        result = String.Empty;
        return false;
      }

      ps.Advance();
      int endPos = 0;
      bool doubleQuote = false;
      for (int i = ps.Position; i < ps.Text.Length; i++)
      {
        if (ps.Text[i] == quote)
        {
          if (i < ps.Text.Length - 1 && ps.Text[i + 1] == quote)
          {
            doubleQuote = true;
            i++;
          }
          else
          {
            endPos = i;
            break;
          }
        }
      }

      // The closing quote always lies after the opening one, so a found endPos is at least 1 and 0
      // means none was found.
      if (endPos > 0)
      {
        string stringConstant = ps.Text.Substring(ps.Position, endPos - ps.Position);
        ps.ReturnTo(endPos + 1);

        if (doubleQuote)
        {
          stringConstant = StripEscapedQuote(stringConstant, quote);
        }

        result = stringConstant;
        return true;
      }

      result = String.Empty;
      return false;
    }

    /// <summary>
    /// Collapses each pair of quote characters into one: for a""b the first quote sets skip and the
    /// second is appended, giving a"b.
    /// </summary>
    protected virtual string StripEscapedQuote(string text, char quoteChar)
    {
      var sb = new StringBuilder(text.Length);
      var skip = false;
      foreach (var c in text)
      {
        if (c == quoteChar)
        {
          if (skip)
          {
            skip = false;
            sb.Append(c);
          }
          else
          {
            skip = true;
          }
        }
        else
        {
          sb.Append(c);
        }
      }

      return sb.ToString();
    }

    /// <summary>
    /// The node builders are protected virtual, so a derived parser can change the nodes produced
    /// while keeping the parsing logic.
    /// </summary>
    protected virtual IAstNode CreateBinaryExpression(string name, IAstNode left, IAstNode right)
    {
      return new AstFunctionNode(name)
      {
        Children =
        {
          left,
          right,
        }
      };
    }

    protected virtual IAstNode CreateTernaryExpression(string name, IAstNode arg1, IAstNode arg2, IAstNode arg3)
    {
      return new AstFunctionNode(name)
      {
        Children =
        {
          arg1,
          arg2,
          arg3,
        }
      };
    }

    protected virtual IAstNode CreateUnaryExpression(string name, IAstNode operand)
    {
      return new AstFunctionNode(name)
      {
        Children =
        {
          operand,
        }
      };
    }

    protected virtual IAstNode CreateConstant(Variant value)
    {
      return new AstConstantNode(value);
    }

    /// <summary>
    /// Copies the children of the arguments node, not the node itself; null arguments give a
    /// function node with no children.
    /// </summary>
    protected virtual IAstNode CreateFunction(string name, IAstNode arguments)
    {
      AstFunctionNode func = new AstFunctionNode(name);
      if (arguments != null)
      {
        func.Children.AddRange(arguments.Children);
      }

      return func;
    }

    /// <summary>
    /// The lambda becomes the first child, followed by the children of the argument list.
    /// </summary>
    protected virtual IAstNode CreateLambdaFunctionCall(IAstNode lambda, IAstNode arguments)
    {
      var func = new AstFunctionNode("CallLambda");
      func.Children.Add(lambda);
      if (arguments != null)
      {
        func.Children.AddRange(arguments.Children);
      }

      return func;
    }
}
