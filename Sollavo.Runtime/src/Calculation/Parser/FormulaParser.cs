using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ast = Sollavo.Runtime.Calculation.Ast;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Parser
{
	/// <summary>
	/// Parses an Excel-inspired and enhanced formula, returning the root
	/// of a parsed Abstract Syntax Tree.
	/// </summary>
	/// <remarks>
	/// <para>
	/// See "Grammar.txt" for an informal definition of the grammars
	/// implemented by this module.
	/// </para>
	/// </remarks>
	public sealed class FormulaParser : IAstParser
	{
		// ***********************************************************************************************
		#region interface IParser<TRaw,TCooked>
		// ***********************************************************************************************

		/// <summary>
		/// Returns an Abstract Syntax Tree corresponding to the indicated
		/// formula string.
		/// </summary>
		/// <param name="source">A string containing a well-formed formula.</param>
		/// <returns>An instance of <see cref="Ast.IAstNode"/>, or null if the formula is empty or invalid.</returns>
		public Ast.IAstNode Parse(string source)
		{
			if(String.IsNullOrEmpty(source) || source == "=")
			{
				return null;
			}

			Ast.IAstNode ast;
			return !Parse(source, out ast) 
				? null 
				: ast;
		}

		/// <summary>
		/// Returns an Abstract Syntax Tree corresponding to the indicated
		/// formula string.
		/// </summary>
		/// <param name="formula">A string containing a well-formed formula.</param>
		/// <param name="ast">An instance of <see cref="Ast.IAstNode"/>.</param>
		/// <returns>True if the formula was parsed successfully, otherwise false.</returns>
		private bool Parse(string formula, out Ast.IAstNode ast)
		{
			var ps = new ParseState
			{
				Text = formula,
				Position = 0,
				Remaining = formula.Length
			};

			return ParseFormula(ps, out ast);
		}

		// ***********************************************************************************************
		#endregion

		#region grammar methods

		private bool ParseFormula(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			// This is sort of interesting...
			//
			// If parsing encounters a deviation from well-formed formula the logic either backtracks, or
			// continues with a "close enough" operator. Since we don't detect an ill-formed formula via
			// that approach, we need to explicitly check for any remaining text at the end of the overall
			// formula. And, if there is left over text, reject.

			if(!ps.Start())
			{
				return Reject(ps, out ast, startPos);
			}

			// Ignore any leading equal sign
			if(ps.Current == '=')
			{
				ps.AdvanceNextNonWhite();
			}

			if(!ParseExpression(ps, out ast))
			{
				return Reject(ps, out ast, startPos);
			}

			ps.SkipWhite();

			if(ps.Current == ',' && IsCellOrRangeRef(ast) && ps.AdvanceNextNonWhite())
			{
				// Handle References Operator
				
				Ast.IAstNode reference;
				// The loop stops at the first atom that is not a cell or range reference, leaving
				// its text unconsumed so that the Remaining check below rejects the formula.
				while(ParseAtom(ps, out reference) && IsCellOrRangeRef(reference))
				{
					ast = CreateBinaryExpression("Region", ast, reference);

					ps.SkipWhite();
					if(ps.Current != ',')
					{
						break;
					}

					ps.AdvanceNextNonWhite();
				}
			}

			// This is the key - if we "accept" the parse negotiation, but still have text left over then
			// we have a grammar violation, and we should reject

			if(ps.Remaining <= 0)
			{
				return true;
			}

			return Reject(ps, out ast, startPos);
		}

		private bool IsCellOrRangeRef(Ast.IAstNode ast)
		{
			if(ast.NodeType == Ast.AstNodeType.Reference)
			{
				switch(ast.ReferenceValue.ReferenceType)
				{
					case Ast.AstReferenceType.LocalCell:
					case Ast.AstReferenceType.LocalRange:
					case Ast.AstReferenceType.ExplicitCell:
					case Ast.AstReferenceType.ExplicitRange:
						return true;

					case Ast.AstReferenceType.LocalName:
					case Ast.AstReferenceType.ExplicitName:
						return false;

					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			return false;
		}

		private bool ParseExpression(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			if(ParseComparison(ps, out ast))
			{
				if(!AllowLiftLambda(ref ast, allowImplicit: true, allowMatch: true, allowNonLambda: true))
				{
					return Reject(ps, out ast, startPos);
				}

				// We must be careful we don't accept a Lambda when we really have a Criteria
				// Thus, if a Criteria operator follows we should reject this
				ps.SkipWhite();
				// A comparison followed by '?' is the criteria of a match expression, so the
				// position is restored and the explicit lambda and match alternatives below get to
				// see the same text.
				if(ps.Current == '?')
				{
					ps.ReturnTo(startPos);
				}
				else
				{
					return true;
				}
			}

			if(ParseExplicitLambda(ps, out ast))
			{
				ps.SkipWhite();
				// The same rule applies to an explicit lambda: "(x)->x>1 ? ..." has to be reparsed
				// by ParseMatch as a criteria.
				if(ps.Current == '?')
				{
					ps.ReturnTo(startPos);
				}
				else
				{
					return true;
				}
			}

			if(ParseMatch(ps, out ast))
			{
				return true;
			}

			return Reject(ps, out ast, startPos);
		}

		/// <summary>
		/// Parses the following Grammar:
		/// 
		/// comparison:
		///		concatenation
		///		concatenation lcstr ('=' | '&lt;&gt;' | '&lt;=' | '&lt;' | '&gt;' lcend) concatenation
		/// </summary>
		/// <param name="ps"></param>
		/// <param name="ast"></param>
		/// <returns></returns>
		private bool ParseComparison(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			if(!ParseConcatenation(ps, out ast))
			{
				return Reject(ps, out ast, startPos);
			}

			while(ps.SkipWhite())
			{
				Ast.IAstNode rightParse;

				switch(ps.Current)
				{
					case '=':
						if(!ps.AdvanceNextNonWhite() || !ParseConcatenation(ps, out rightParse))
						{
							return Reject(ps, out ast, startPos);
						}
						ast = CreateBinaryExpression("Equal", ast, rightParse);
						break;

					case '<':
						switch(ps.Advance())
						{
							case '=':
								if(!ps.AdvanceNextNonWhite() || !ParseConcatenation(ps, out rightParse))
								{
									return Reject(ps, out ast, startPos);
								}
								ast = CreateBinaryExpression("LessThanOrEqual", ast, rightParse);
								break;

							case '>':
								if(!ps.AdvanceNextNonWhite() || !ParseConcatenation(ps, out rightParse))
								{
									return Reject(ps, out ast, startPos);
								}
								ast = CreateBinaryExpression("NotEqual", ast, rightParse);
								break;

							// lcstr '<'
							default:
								if(!ps.SkipWhite() || !ParseConcatenation(ps, out rightParse))
								{
									return Reject(ps, out ast, startPos);
								}
								ast = CreateBinaryExpression("LessThan", ast, rightParse);
								break;
						}
						break;

					case '>':
						if(ps.Advance() == '=')
						{
							if(!ps.AdvanceNextNonWhite() || !ParseConcatenation(ps, out rightParse))
							{
								return Reject(ps, out ast, startPos);
							}
							ast = CreateBinaryExpression("GreaterThanOrEqual", ast, rightParse);						
						}

						// lcstr '>'
						else
						{
							if(!ps.SkipWhite() || !ParseConcatenation(ps, out rightParse))
							{
								return Reject(ps, out ast, startPos);
							}
							ast = CreateBinaryExpression("GreaterThan", ast, rightParse);
						}
						break;

					case '|':
						// ENHANCED OPERATOR... That's how we roll
						if(ps.Advance() == '>')
						{
							if(!ps.AdvanceNextNonWhite())
							{
								return Reject(ps, out ast, startPos);
							}
							if(!ParseExpression(ps, out rightParse))
							{
								return Reject(ps, out ast, startPos);
							}
							ast = CreateBinaryExpression("ApplyLambda", ast, rightParse);
						}
							// Not sure when we'd have a bar operator by itself
						else
						{
							return Reject(ps, out ast, startPos);
						}
						break;

					case ':':
						var next = ps.LookAhead();
						switch(next)
						{
							// konst '>' ws UpperAlpha => Type Cast
							case '>':
								ps.Advance();
								if(!ps.AdvanceNextNonWhite() || !ParseTypeCode(ps, out rightParse, false))
								{
									return Reject(ps, out ast, startPos);
								}
								ast = CreateBinaryExpression("TypeCast", ast, rightParse);
								break;

							// konst '?' ws UpperAlpha => Type Test
							case '?':
								ps.Advance();
								if(!ps.AdvanceNextNonWhite() || !ParseTypeCode(ps, out rightParse, false))
								{
									return Reject(ps, out ast, startPos);
								}
								ast = CreateBinaryExpression("TypeTest", ast, rightParse);
								break;

							default:
								return Reject(ps, out ast, startPos);
						}
						break;

					default:
						return true;
				}
			}

			return true;
		}

		/// <summary>
		/// <para>
		/// A <see cref="Ast.IAstNode">fragment</see> that references only the Implicit Lambda ('_') is
		/// considered to be an Implicit Lambda. Implicit Lambdas may not contain references to nested Implicit
		/// Lambdas.
		/// </para>
		/// <para>
		/// A <see cref="Ast.IAstNode">fragment</see> that references only a <see cref="ParseMatch">Match
		/// Lambda</see> is considered to be a Match Lambda. Match Lambdas may not contain references to nested
		/// Match Lambdas.
		/// </para>
		/// <para>
		/// The presence of references to both Implicit and Match lambda expressions causes the lifting to fail.
		/// </para>
		/// </summary>
		/// <param name="ast">A reference to an <see cref="Ast.IAstNode">Ast Node</see>.</param>
		/// <param name="allowImplicit"></param>
		/// <param name="allowMatch"></param>
		/// <param name="allowNonLambda"></param>
		/// <returns>True if the lambda-lifting is completed successfully, otherwise false.</returns>
		private bool AllowLiftLambda(ref Ast.IAstNode ast, 
			bool allowImplicit = false, bool allowMatch = false, bool allowNonLambda = false)
		{
			var foundImplicitLambda = IsImplicitLambda(ast);
			// An empty string means no type code has been seen yet, and IsMatchLambda keeps the
			// first code it finds.
			var match_TypeCode = string.Empty;
			var mismatchedTypeCodes = false;
			var foundMatchLambda = IsMatchLambda(ast, ref match_TypeCode, ref mismatchedTypeCodes);

			if(mismatchedTypeCodes)
			{
				return false;
			}
			
			// If the expression contains references to both Implicit and Match lambda expressions we have a problem
			if(foundImplicitLambda && foundMatchLambda)
			{
				return false;
			}

			if(foundImplicitLambda)
			{
				if(!allowImplicit)
				{
					return false;
				}

				// Nested Lambda:Implicit wrappers are removed first, so "(_+1)*_" gets a single
				// Lambda:Implicit at its root and not one inside another.
				ast = LiftImplicitLambda(ast);
				ast = CreateUnaryExpression("Lambda:Implicit", ast);
				return true;
			}

			if(foundMatchLambda)
			{
				if(!allowMatch)
				{
					return false;
				}

				// Fixup the AST (this replaces the TypeCode nodes with references to the type code name)
				// See FixupMatchLambda for details
				ast = FixupMatchLambda(ast);
				
				// This is the actual node we need in the tree.
				ast = LiftMatchLambda(ast);

				// The typecode was stored earlier by IsMatchLambda. It now gets reinserted into the AST as a 
				// constant, like the atomic case where it just uses the single TypeCode atom
				ast = CreateBinaryExpression("Lambda:Match", CreateConstant(match_TypeCode), ast);
				return true;
			}

			// With no lambda found the outcome depends only on the caller. Every caller in this
			// file passes true, so plain expressions pass through unchanged.
			return allowNonLambda;
		}

		/// <summary>
		/// Parses a single letter atomic that identifies an Sollavo Data Type.
		/// </summary>
		/// <param name="ps"></param>
		/// <param name="ast"></param>
		/// <param name="allowUnderscore">
		/// When parsing a criteria the TypeCode is optional. In that case
		/// we need to allow '_' after the typecode.
		/// </param>
		/// <returns></returns>
		private bool ParseTypeCode(ParseState ps, out Ast.IAstNode ast, bool allowUnderscore)
		{
			var startPos = ps.Position;

			// _isIdentifier may match a longer name such as "Dx". It is consumed before the
			// single-letter check, but every reject path restores startPos.
			var m = _isIdentifier.Match(ps.Text, ps.Position);
			if(m.Success)
			{
				var value = m.Value;
				ps.ConsumeThenSkipWhite(m.Length);

				if(value.Length == 1)
				{
					char typeCode = value[0];

					// We don't represent the _UnknownType code.
					// In that case we require the underscore to indicate an open form
					if(typeCode == '_')
					{
						if(!allowUnderscore)
						{
							return Reject(ps, out ast, startPos);
						}

						ast = CreateConstant(Variant.CreateAppDefinedValue(RuntimeAppDefinedValue.TypeCode, value));
						return true;
					}

					// Detect here as well as in the creation of an AppDefinedValue because
					// we want to be very clear that this has been symantically rejected, as
					// it's a grammer test
					switch(typeCode)
					{
						case 'A':
						case 'B':
						case 'D':
						case 'E':
						case 'L':
						case 'N':
						case 'T':
						case 'b':
						case 'c':
						case 'd':
						case 'e':
						case 'g':
						case 'i':
						case 'n':
						case 'p':
						case 'u':
						case 'z':
							ast = CreateConstant(Variant.CreateAppDefinedValue(RuntimeAppDefinedValue.TypeCode, value));
							return true;
					}
				}
			}

			return Reject(ps, out ast, startPos);
		}

		/// <summary>
		/// Parses a match expression: criteria '?' action.
		/// </summary>
		/// <param name="ps"></param>
		/// <param name="ast"></param>
		/// <returns></returns>
		private bool ParseMatch(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			if(!ParseCriteria(ps, out ast))
			{
				return Reject(ps, out ast, startPos);
			}

			ps.SkipWhite();
			if(ps.Current != '?')
			{
				return Reject(ps, out ast, startPos);
			}

			if(!ps.AdvanceNextNonWhite())
			{
				return Reject(ps, out ast, startPos);
			}

			Ast.IAstNode action;
			var typeCode = '\0';
			var isTypeCodeLambda = false;

			// Only a criteria that has been lifted to Lambda:Match gives a type code, and the
			// action is then checked against it. Regex, string and plain criteria skip that check.
			if(ast.NodeType == Ast.AstNodeType.Function && ast.FunctionName == "Lambda:Match")
			{
				// Lambda:Match has two arguments: TypeCode and lambda. We just want the TypeCode
				typeCode = ast.Children[0].ConstantValue.AsString[0];
				isTypeCodeLambda = true;
			}

			// Support chained match expressions ... x?y?z
			if(ParseMatch(ps, out action))
			{
				ast = CreateBinaryExpression("MatchExpression", ast, action);
				return true;
			}

			if(isTypeCodeLambda)
			{
				// A type code criteria allows type codes in its action as well
				ps.PushParseFlags(ParseFlags.AllowTypeCode);
			}

			var parsedAction = ParseMatchAction(ps, out action);

			if(isTypeCodeLambda)
			{
				ps.PopParseFlags();
			}

			if(parsedAction)
			{
				// The action may not use a type code other than the one of the criteria
				if(!isTypeCodeLambda || !HasMismatchedTypeCodes(typeCode, action))
				{
					ast = CreateBinaryExpression("MatchExpression", ast, action);
					return true;
				}
			}

			return Reject(ps, out ast, startPos);
		}

		private static bool HasMismatchedTypeCodes(char typeCode, Ast.IAstNode ast)
		{
			return
				ast.NodeType == Ast.AstNodeType.Function &&
				ast.FunctionName == "Lambda:Match" &&
				ast.Children[0].ConstantValue.AsString[0] != typeCode;
		}

		private bool ParseMatchAction(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			string formatString;
			// A leading single-quoted string is taken as a whole format string action. Trailing
			// text such as a literal parameter list is then left for the caller.
			if(ps.Current == '\'' && ParseString(ps, '\'', out formatString))
			{
				ast = CreateFormatString(formatString);
				return true;
			}

			if(ParseExplicitLambda(ps, out ast))
			{
				return true;
			}

			if(ParseComparison(ps, out ast))
			{
				return AllowLiftLambda(ref ast, allowImplicit: true, allowMatch: true, allowNonLambda: true)
					? true
					: Reject(ps, out ast, startPos);
			}

			return Reject(ps, out ast, startPos);
		}

		/// <summary>
		/// Replaces nested Implicit Lambda nodes with their bodies, so that the expression can be
		/// wrapped in a single Implicit Lambda.
		/// </summary>
		/// <param name="ast"></param>
		/// <returns></returns>
		private Ast.IAstNode LiftImplicitLambda(Ast.IAstNode ast)
		{
			if(ast.NodeType == Ast.AstNodeType.Function)
			{
				int start;
				switch(ast.FunctionName)
				{
					// Child 0 of CallLambda is the callee and is left alone. Only the arguments
					// are lifted.
					case "CallLambda":
						start = 1;
						break;
					// Only the left operand of ApplyLambda is lifted, because the right operand is
					// a lambda that already has its own bounds.
					case "ApplyLambda":
						ast.Children[0] = LiftImplicitLambda(ast.Children[0]);
						return ast;
					// Lambda:Implicit has one child, its body.
					case "Lambda:Implicit":
						return ast.Children[0];
					default:
						start = 0;
						break;
				}

				for(var i = start; i < ast.Children.Count; i++)
				{
					ast.Children[i] = LiftImplicitLambda(ast.Children[i]);
				}
			}

			return ast;
		}

		/// <summary>
		/// Replaces nested Match Lambda nodes with their lambda bodies, so that the expression can be
		/// wrapped in a single Match Lambda.
		/// </summary>
		/// <param name="ast"></param>
		/// <returns></returns>
		private Ast.IAstNode LiftMatchLambda(Ast.IAstNode ast)
		{
			if(ast.NodeType == Ast.AstNodeType.Function)
			{
				int start;
				switch(ast.FunctionName)
				{
					case "CallLambda":
						start = 1;
						break;
					case "ApplyLambda":
						ast.Children[0] = LiftMatchLambda(ast.Children[0]);
						return ast;
					// Lambda:Match children are [type code constant, body]. The body is returned
					// and the type code is dropped here, since AllowLiftLambda puts it back on the
					// outer node.
					case "Lambda:Match":
						return ast.Children[1];
					default:
						start = 0;
						break;
				}

				for(var i = start; i < ast.Children.Count; i++)
				{
					ast.Children[i] = LiftMatchLambda(ast.Children[i]);
				}
			}

			return ast;
		}

		/// <summary>
		/// Determines whether an <see cref="Ast.IAstNode">AstNode</see> "qualifies" as an Implicit Lambda
		/// expression, that is whether it references `_` outside of any nested Match expression.
		/// For ApplyLambda only the left operand is considered, since the lambda operand is explicitly
		/// bounded.
		/// </summary>
		/// <param name="ast"></param>
		/// <returns></returns>
		private bool IsImplicitLambda(Ast.IAstNode ast)
		{
			if(ast.NodeType == Ast.AstNodeType.Reference)
			{
				// Only a bare "_" name counts. Sheet-qualified names use other reference types and
				// do not match.
				var r = ast.ReferenceValue as Ast.AstLocalNameReference;
				if(r != null && r.Name == "_")
				{
					return true;
				}
			}

			if(ast.NodeType == Ast.AstNodeType.Function)
			{
				switch(ast.FunctionName)
				{
					case "Lambda:Implicit":
						return true;
					case "MatchExpression":
					case "Lambda:Match":
						// Nested Implicit Lambda expressions are not allowed
						return false;
					case "CallLambda":
						// in case we get here, we don't want the type of the actual lambda
						// to factor in the answer
						return ast.Children.Skip(1).Any(IsImplicitLambda);
					case "ApplyLambda":
						// The left OPERAND cannot take precedence over the (lambda) operator.
						// Look at the left expression to determine the validity of the whole expression.
						// x|>(_=2)|>(_=2) is allowed, but
						// x|>(_=2)=2 is not.
						return IsImplicitLambda(ast.Children[0]);
				}

				// Any other function node is implicit if any child is, so "_+1" and "SUM(_,2)"
				// both qualify.
				if(ast.Children.Any(IsImplicitLambda))
				{
					return true;
				}
			}

			return false;
		}

		private Ast.IAstNode FixupMatchLambda(Ast.IAstNode ast)
		{
			if(ast.NodeType == Ast.AstNodeType.Function)
			{
				int start;
				switch(ast.FunctionName)
				{
					// A TypeCode node becomes a local name equal to the code letter, so the action
					// body can refer to the matched value by that letter, for example N → local
					// name "N".
					case "TypeCode":
						var typeCode = ast.Children[0].ConstantValue.AsAppDefinedValue.Value.AsString;
						return CreateReference(new Ast.AstLocalNameReference { Name = typeCode });

					case "TypeCast":
					case "TypeTest":
						ast.Children[0] = FixupMatchLambda(ast.Children[0]);
						return ast;

					case "Lambda:Match":
					case "Lambda:Implicit":
						// Stop recursion - don't process children
						return ast;

					case "CallLambda":
						start = 1;
						break;

					case "ApplyLambda":
						ast.Children[0] = FixupMatchLambda(ast.Children[0]);
						return ast;

					case "MatchExpression":
						// MatchExpression can be nested, but the rhs will, obviously also be a match expression
						// so we need to avoid recursion.
						return ast;

					default:
						start = 0;
						break;
				}

				for(var i = start; i < ast.Children.Count; i++)
				{
					ast.Children[i] = FixupMatchLambda(ast.Children[i]);
				}
			}

			return ast;
		}

		/// <summary>
		/// Determines whether an <see cref="Ast.IAstNode">AstNode</see> "qualifies" as a
		/// Match Lambda expression, that is whether it contains TypeCode nodes or nested Match Lambdas.
		/// The type code found is recorded, and differing type codes are flagged as mismatched.
		/// 
		/// <para>
		/// For ApplyLambda only the left operand is considered, since the lambda operand is explicitly
		/// bounded.
		/// </para>
		/// </summary>
		/// <param name="ast"></param>
		/// <param name="typeCode"></param>
		/// <param name="mismatchedTypeCodes"></param>
		/// <returns></returns>
		private bool IsMatchLambda(Ast.IAstNode ast, ref string typeCode, ref bool mismatchedTypeCodes)
		{
			if(ast.NodeType == Ast.AstNodeType.Function)
			{
				var start = 0;
				var found = false;

				switch(ast.FunctionName)
				{
					case "TypeCode":
						// Each TypeCode node is checked against the first code found, so "N>1 & T"
						// sets mismatchedTypeCodes. The caller rejects on that flag whatever this
						// returns.
						var thisTypeCode = ast.Children[0].ConstantValue.AsAppDefinedValue.Value.AsString;
						if(string.IsNullOrEmpty(typeCode))
						{
							typeCode = thisTypeCode;
						}
						else if(typeCode != thisTypeCode)
						{
							mismatchedTypeCodes = true;
						}
						return true;

					case "TypeCast":
					case "TypeTest":
						return IsMatchLambda(ast.Children[0], ref typeCode, ref mismatchedTypeCodes);

					case "Lambda:Match":
						var x = ast.Children[0].ConstantValue.AsString;
						if(string.IsNullOrEmpty(typeCode))
						{
							typeCode = x;
						}
						else if(typeCode != x)
						{
							mismatchedTypeCodes = true;
						}
						return true;

					case "Lambda:Implicit":
						// Nested Match Lambda expressions are not allowed
						return false;
					
					case "CallLambda":
						// in case we get here, we don't want the type of the actual lambda
						// to factor in the answer
						start = 1;
                        break;

					case "ApplyLambda":
						// The left OPERAND cannot take precedence over the (lambda) operator.
						// Look at the left expression to determine the validity of the whole expression.
						// x|>(_=2)|>(_=2) is allowed, but
						// x|>(_=2)=2 is not.
						return IsMatchLambda(ast.Children[0], ref typeCode, ref mismatchedTypeCodes);

					case "MatchExpression":
						// MatchExpression can be nested, but the rhs will, obviously also be a match expression
						// IsMatchLambda should only explore the MatchCondition portion of the expression
						return false;
				}

				// All children are visited without stopping early, so that every type code is
				// compared for mismatches.
				for(var i = start; i < ast.Children.Count; i++)
				{
					if(IsMatchLambda(ast.Children[i], ref typeCode, ref mismatchedTypeCodes))
					{
						found = true;
					}
				}

				return found;
			}

			return false;
		}

		private bool ParseExplicitLambda(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;
			Ast.IAstNode lhs;

			if(!ParseLambdaArgs(ps, out lhs))
			{
				return Reject(ps, out ast, startPos);
			}

			ps.SkipWhite();
			// The arrow is matched case-insensitively, which has no effect on "->".
			if(!ps.ConsumeMatching("->", StringComparison.OrdinalIgnoreCase))
			{
				return Reject(ps, out ast, startPos);
			}

			Ast.IAstNode expr;

			// The body is a comparison and not a full expression, so a body with '?' in it is not
			// taken here. ParseExpression then retries the text as a match.
			if(!ps.SkipWhite() || !ParseComparison(ps, out expr))
			{
				return Reject(ps, out ast, startPos);
			}
			
			ast = CreateBinaryExpression("Lambda:Explicit", lhs, expr);
			return true;
		}

		/// <summary>
		/// 
		/// <para>
		/// formal_parameter_list:
		///		formal_parameter
		///		'(' formal_parameter-list ')'
		/// </para>
		/// </summary>
		/// <param name="ps"></param>
		/// <param name="ast"></param>
		/// <returns></returns>
		private bool ParseLambdaArgs(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;
			Ast.IAstNode id;

			if(ParseIdentifier(ps, out id))
			{
				// A single unparenthesised parameter still goes into a list node, so
				// Lambda:Explicit always has a list on its left.
				ast = new Ast.AstListNode(id);
				return true;
			}

			var li = new Ast.AstListNode();
			
			// ParseIdentifier restores the position on failure, so Current is still the first
			// character here.
			if(ps.Current != '(')
			{
				return Reject(ps, out ast, startPos);
			}
			ps.AdvanceNextNonWhite();
			
			// ()=... -> this isn't a lambda, it's an empty expression list
			if(ps.Current == ')')
			{
				return Reject(ps, out ast, startPos);
			}

			var delimiterExpected = false;

			// A trailing comma such as "(a,)" is accepted and gives only "a". Running out of text
			// before ')' falls through to the reject below.
			while(ps.SkipWhite())
			{
				switch(ps.Current)
				{
					case ')':
						ps.Advance();
						ast = li;
						return true;

					case ',':
						if(!delimiterExpected)
						{
							return Reject(ps, out ast, startPos);
						}
						delimiterExpected = false;
						ps.Advance();
						break;

					default:
						if(delimiterExpected)
						{
							return Reject(ps, out ast, startPos);
						}
						delimiterExpected = true;
						if(!ParseIdentifier(ps, out id))
						{
							return Reject(ps, out ast, startPos);
						}
						li.Add(id);
						break;
				}
			}

			return Reject(ps, out ast, startPos);
		}

		private bool ParseCriteria(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			// A bare type code (or '_') counts as criteria only when '?' follows it directly.
			// Otherwise it is reparsed as an expression in which the letter may be a TypeCode
			// node.
			if(ParseTypeCode(ps, out ast, true))
			{
				ps.SkipWhite();
				if(ps.Current != '?')
				{
					ps.ReturnTo(startPos);
				}
				else
				{
					return true;
				}
			}

			if(ParseRegularExpression(ps, out ast))
			{
				return true;
			}

			// (x)->(f)->(true)?{...}
			if(ParseExplicitLambda(ps, out ast))
			{
				return true;
			}

			// The flag is pushed for the whole comparison, so every single-letter identifier in
			// the criteria has to be a valid type code, or the atom is rejected.
			ps.PushParseFlags(ParseFlags.AllowTypeCode);
			if(ParseComparison(ps, out ast))
			{
				ps.PopParseFlags();

				return AllowLiftLambda(ref ast, allowImplicit: true, allowMatch: true, allowNonLambda: true)
					? true
					: Reject(ps, out ast, startPos);
			}

			ps.PopParseFlags();
			return Reject(ps, out ast, startPos);
		}

		/// <summary>
		/// 
		/// <para>
		/// lice:
		///		larth
		///		lice '&amp;' larth
		/// </para>
		/// </summary>
		/// <param name="ps"></param>
		/// <param name="ast"></param>
		/// <returns></returns>
		private bool ParseConcatenation(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			if(!ParseArithmeticLowest(ps, out ast))
			{
				return Reject(ps, out ast, startPos);
			}

			while(ps.SkipWhite())
			{
				if(ps.Current != '&')
				{
					return true;
				}

				Ast.IAstNode rightParse;
				if(!ps.AdvanceNextNonWhite() || !ParseArithmeticLowest(ps, out rightParse))
				{
					return Reject(ps, out ast, startPos);
				}

				ast = CreateBinaryExpression("ConcatOp", ast, rightParse);
			}

			return true;
		}

		private bool ParseArithmeticLowest(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			if(!ParseArithmeticLow(ps, out ast))
			{
				return Reject(ps, out ast, startPos);
			}

			while(ps.SkipWhite())
			{
				Ast.IAstNode rightParse;

				switch(ps.Current)
				{
					case '+':
						if(!ps.AdvanceNextNonWhite() || !ParseArithmeticLow(ps, out rightParse))
						{
							return Reject(ps, out ast, startPos);
						}

						ast = CreateBinaryExpression("Add", ast, rightParse);
						break;

					case '-':
						if(!ps.AdvanceNextNonWhite() || !ParseArithmeticLow(ps, out rightParse))
						{
							return Reject(ps, out ast, startPos);
						}

						ast = CreateBinaryExpression("Subtract", ast, rightParse);
						break;

					default:
						return true;
				}
			}

			return true;
		}

		private bool ParseArithmeticLow(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			if(!ParseArithmeticMedium(ps, out ast))
			{
				return Reject(ps, out ast, startPos);
			}

			while(ps.SkipWhite())
			{
				Ast.IAstNode rightParse;

				switch(ps.Current)
				{
					case '*':
						if(!ps.AdvanceNextNonWhite() || !ParseArithmeticMedium(ps, out rightParse))
						{
							return Reject(ps, out ast, startPos);
						}

						ast = CreateBinaryExpression("Multiply", ast, rightParse);
						break;

					case '/':
						if(!ps.AdvanceNextNonWhite() || !ParseArithmeticMedium(ps, out rightParse))
						{
							return Reject(ps, out ast, startPos);
						}

						ast = CreateBinaryExpression("Divide", ast, rightParse);
						break;

					default:
						// A failed parse leaves ps where it was, so the comma test short-circuits
						// before AdvanceNextNonWhite and the union loop only runs after a cell or
						// range reference. "A1,B2,C3" folds left into Region(Region(A1,B2),C3).
						return true;
				}
			}

			return true;
		}

		private bool ParseArithmeticMedium(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			if(!ParseArithmeticHigh(ps, out ast))
			{
				return Reject(ps, out ast, startPos);
			}

			while(ps.SkipWhite())
			{
				if(ps.Current != '^')
				{
					return true;
				}

				Ast.IAstNode rightParse;
				if(!ps.AdvanceNextNonWhite() || !ParseArithmeticHigh(ps, out rightParse))
				{
					return Reject(ps, out ast, startPos);
				}

				ast = CreateBinaryExpression("Power", ast, rightParse);
			}

			return true;
		}

		private bool ParseArithmeticHigh(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			if(!ParseArithmeticHighest(ps, out ast))
			{
				return Reject(ps, out ast, startPos);
			}

			// Percent is postfix and applies once, so "5%%" leaves the second '%' unconsumed and
			// the whole formula fails.
			if(ps.SkipWhite() && ps.Current == '%')
			{
				ps.Advance();

				ast = CreateUnaryExpression("Percent", ast);
			}

			return true;
		}

		private bool ParseArithmeticHighest(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			if(ParseRange(ps, out ast))
			{
				return true;
			}

			// Must be delayed because '-'/'+' would be looked at as operators rather than o unary prefix
			ps.ReturnTo(startPos);

			// The operand of a unary sign is a range and not a power, so "-2^2" parses as
			// Power(Negate(2), 2).
			switch(ps.Current)
			{
				case '+':
					// _isInteger and _isDouble already take a leading '-', so "-5" normally
					// becomes a negative constant in ParseRange and never reaches Negate.
					if(ps.AdvanceNextNonWhite() && ParseRange(ps, out ast))
					{
						ast = CreateUnaryExpression("UnaryPlus", ast);
						return true;
					}

					break;

				case '-':
					if(ps.AdvanceNextNonWhite() && ParseRange(ps, out ast))
					{
						ast = CreateUnaryExpression("Negate", ast);
						return true;
					}

					break;

				default:
					return Reject(ps, out ast, startPos);
			}

			return Reject(ps, out ast, startPos);
		}

		private bool ParseRange(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			//
			// Terminal

			if(!ParseAtom(ps, out ast))
			{
				return Reject(ps, out ast, startPos);
			}

			ps.SkipWhite();

			//
			// Productions

			startPos = ps.Position;
			var lastValid = ast;

			switch(ps.Current)
			{
				// expr '.' property                    => GetProperty
				// The "left" operand, to the right of the period, can be a type name, like `d` for date
				//  f.d   =>  GetProperty(f,d)
				// expr '..' expr                        => DefineSlice
				// '..' is the "slice operator" - creates a part of a matrix
				case '.':
					// Slices are only parsed inside index brackets. Outside them ".." falls
					// through to property access, which fails and leaves the dots unconsumed.
					if((ps.ParseFlags & ParseFlags.AllowSliceRange) != 0)
					{
						var next = ps.LookAhead();
						if(next == '.')
						{
							ps.Advance();

							if(ps.AdvanceNextNonWhite())
							{
								Ast.IAstNode rightPos;
								
								if(ps.Current == '*')
								{
									ps.Advance();
									// '*' as the end of a slice becomes -1, the same value that a
									// bare '*' index gives for "to the end".
									rightPos = CreateConstant((Variant)(-1));
								}
								else if(!ParseAtom(ps, out rightPos))
								{
									rightPos = null;
								}

								if(rightPos != null)
								{
									ps.SkipWhite();

									if(ps.Current == '.')
									{
										next = ps.LookAhead();

										if(next == '.')
										{
											ps.Advance();

											if(ps.AdvanceNextNonWhite())
											{
												Ast.IAstNode thirdArg;
												if(ParseAtom(ps, out thirdArg))
												{
													ast = CreateTernaryExpression("DefineSlice", ast, rightPos, thirdArg);
													return true;
												}
											}

											// A second ".." with no valid step rejects the range
											// completely, and does not fall back to the
											// two-argument slice.
											return Reject(ps, out ast, startPos);
										}
									}

									ast = CreateBinaryExpression("DefineSlice", ast, rightPos);
									return true;
								}

								return Reject(ps, out ast, startPos);
							}

							// Handle the weird case whereby expr '.' has been consumed in the hopes
							// of handling the valid case of expr '.' expr ([DataSet.]localControlRef)
							ast = lastValid;
							ps.ReturnTo(startPos);
							return true;
						}
					}

					Ast.IAstNode rightParse;
					if(ps.AdvanceNextNonWhite() && ParseProperty(ps, out rightParse))
					{
						ast = CreateBinaryExpression("GetProperty", ast, rightParse);
						return true;
					}

					// A '.' that is not followed by a property name is given back, so the atom
					// stands alone and the caller sees the '.'.
					ast = lastValid;
					ps.ReturnTo(startPos);
					return true;

				// expr ':' expr  => Range
				// The "right" operand must be a primitive (I don't believe ':' is defined for array operands)
				case ':': {
					// The range operator is defined as being between two primitive values - from Atom to Atom

					Ast.IAstNode atom;
					if(ps.AdvanceNextNonWhite() && ParseAtom(ps, out atom))
					{
						ast = CreateRange(ast, atom);
						return true;
					}

					ast = lastValid;
					ps.ReturnTo(startPos);
					return true;
                }

				// expr '(' arg_list? ')'                      => CallLambda
				// f(1, 2, 3)
				case '(':
					Ast.IAstNode arguments;
					// ParseArguments returns a null list for "()". CreateLambdaFunctionCall then
					// builds a CallLambda whose only child is the callee.
					if(!ParseArguments(ps, out arguments))
					{
						return Reject(ps, out ast, startPos);
					}

					ast = CreateLambdaFunctionCall(ast, arguments);
					return true;

				// expr '[' expr_list? ']'
				// indexing
				case '[':
					Ast.IAstNode indexingArguments;
					if(!ParseIndexArguments(ps, out indexingArguments))
					{
						return Reject(ps, out ast, startPos);
					}

					ast = CreateIndexFunctionCall(ast, indexingArguments);
					return true;
			}

			// Only one postfix operation is applied per call, so "f(1)(2)" or "x[1].p" leaves the
			// trailing part unconsumed.
			return true;
		}

		private bool ParseAtom(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			// MayBeARangeRef facilitates parsing a local range reference, which reports itself as
			// LocalCellReference ... which isn't correct.
			// A LocalRangeReference takes precedence over LocalCellReference
			// (this needs to go here) because the LocalCellReference matches the first cell of a range
			if(_mayBeRangeRef.IsMatch(ps.Text, ps.Position) && ParseRangeRef(ps, out ast))
			{
				return true;
			}

			// MixedCellRef and A1CellRef will be matched before NameRef, therfore, add this check here
			if(_mayBeCellRef.IsMatch(ps.Text, ps.Position) && ParseCellRef(ps, out ast))
			{
				return true;
			}

			string formOrSheet, form;

			var m = _isIdentifier.Match(ps.Text, ps.Position);
			if(m.Success)
			{
				// need to place the check / conversion here because ParseProperty can't compete with
				// ParseIdentifier - ParseIdentifier would match the text entirely
				var text = StripProperty(m.Value);
				// Without this check, 'd"2020-01-01"' would be read as the name "d" followed by a
				// string.
				if(text == "d" && ps.LookAhead() == '"')
				{
					// roundtrip "d" date literal issue
					if(ParseLiteral(ps, out ast))
					{
						return true;
					}

					return Reject(ps, out ast, startPos);
				}

				ps.ConsumeThenSkipWhite(text.Length);
				if(text == "_")
				{
					ast = CreateReference(new Ast.AstLocalNameReference { Name = text });
					return true;
				}

				char tc;

				// If we aren't in a match object action we don't allow the TypeCode
				if((ps.ParseFlags & ParseFlags.AllowTypeCode) != 0 && text.Length == 1)
				{
					tc = text[0];
					switch(tc)
					{
						case 'A':
						case 'B':
						case 'D':
						case 'E':
						case 'L':
						case 'N':
						case 'T':
						case 'b':
						case 'c':
						case 'd':
						case 'e':
						case 'g':
						case 'i':
						case 'n':
						case 'p':
						case 'u':
						case 'z':
							// The TypeCode node lets the Match Lambda be detected later on
							ast = CreateUnaryExpression("TypeCode",
								CreateConstant(Variant.CreateAppDefinedValue(RuntimeAppDefinedValue.TypeCode, text)));
							return true;
					}

					// Since we're explicitly matching, don't parse this as local reference.
					return Reject(ps, out ast, startPos);
				}

				tc = ps.Current;
				switch(tc)
				{
					case '!':
						if(!ps.AdvanceNextNonWhite())
						{
							return Reject(ps, out ast, startPos);
						}

						Ast.IAstNode localRef;
						if(!ParseLocalReference(ps, out localRef))
						{
							return Reject(ps, out ast, startPos);
						}
						formOrSheet = text;
						var f = string.Empty;

						if(PromoteReference(out ast, (Ast.AstReferenceNode)localRef, formOrSheet, f))
						{
							return true;
						}

						return Reject(ps, out ast, startPos);

					// An identifier followed by '(' is a function call
					case '(':

						Ast.IAstNode arguments;
						if(!ParseArguments(ps, out arguments))
						{
							return Reject(ps, out ast, startPos);
						}

						ast = CreateFunction(text, arguments);
						return true;

					default:
						// true and false are matched only after an identifier that is not followed
						// by '(' or '!', so "TRUE()" stays a function call.
						if(text.Equals("true", StringComparison.OrdinalIgnoreCase))
						{
							ast = CreateConstant(Variant.Create(true));
							return true;
						}

						if(text.Equals("false", StringComparison.OrdinalIgnoreCase))
						{
							ast = CreateConstant(Variant.Create(false));
							return true;
						}

						ast = CreateReference(new Ast.AstLocalNameReference { Name = text });
						return true;
				}
			}

			if(ParseNonLocalReference(ps, out ast))
			{
				return true;
			}

			// A non-negative numeric literal followed by '!' names a sheet
			if(ParseLiteral(ps, out ast))
			{
				// Current is right after the literal and any spaces, because ConsumeThenSkipWhite
				// has already skipped them.
				if(ps.Current == '!' &&
				    ast.ConstantValue.IsNumeric &&
				    ast.ConstantValue.AsDouble >= 0)
				{
					if(!ps.AdvanceNextNonWhite())
					{
						return Reject(ps, out ast, startPos);
					}

					Ast.IAstNode localRef;
					if(!ParseLocalReference(ps, out localRef))
					{
						return Reject(ps, out ast, startPos);
					}

					formOrSheet = ast.ConstantValue.AsString;
					form = string.Empty;

					// The result is not checked. If the reference is of another type, ast is null
					// and true is still returned.
					PromoteReference(out ast, (Ast.AstReferenceNode)localRef, formOrSheet, form);

					return true;
				}

				return true;
			}

			// Supporting Parenthetic Expression in language elements ie (isTrue?1:0)
			if(ps.Current == '(')
			{
				ps.AdvanceNextNonWhite();
				if(!ParseExpression(ps, out ast))
				{
					return Reject(ps, out ast, startPos);
				}

				ps.SkipWhite();
				if(ps.Current == ')')
				{
					ps.AdvanceNextNonWhite();

					ast = CreateUnaryExpression("Paren", ast);
					return true;
				}

				return Reject(ps, out ast, startPos);
			}

			// '[' has already been tried as a literal list and as a "[form]" reference, so only
			// lists holding non-literal expressions get this far.
			if(ParseExpressionList(ps, out ast))
			{
				return true;
			}

			return Reject(ps, out ast, startPos);
		}

		private string StripProperty(string text)
		{
			var dot = text.LastIndexOf('.');
			if(dot == -1)
			{
				return text;
			}

			// Only the last segment is checked, so "a.b.Count" becomes "a.b" while "a.b" stays as
			// it is.
			return text.Substring(dot + 1) == "Count" ? text.Substring(0, dot) : text;
		}

		/// <summary>
		/// 
		/// <para>
		/// property:
		///		identifier-ex
		/// </para>
		/// </summary>
		private bool ParseProperty(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			var m = _isProperty.Match(ps.Text, ps.Position);
			if(m.Success)
			{
				// Property names are kept as AppDefinedValue -106 constants and not as references,
				// so they are never resolved as names.
				ast = CreateConstant(Variant.CreateAppDefinedValue(RuntimeAppDefinedValue.Property, Variant.Create(m.Value)));

				ps.ConsumeThenSkipWhite(m.Length);
				return true;
			}

			return Reject(ps, out ast, startPos);
		}

		private bool ParseIdentifier(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			var m = _isIdentifier.Match(ps.Text, ps.Position);
			if(m.Success)
			{
				var text = StripProperty(m.Value);

				ast = CreateConstant(text);

				// Consumes the stripped length, so any ".Count" is left for the caller in the same
				// way as in ParseAtom.
				ps.ConsumeThenSkipWhite(text.Length);
				return true;
			}

			return Reject(ps, out ast, startPos);
		}

		private bool ParseIdentifierEx(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			var m = _isIdentifierEx.Match(ps.Text, ps.Position);
			if(m.Success)
			{
				ast = CreateReference(new Ast.AstLocalNameReference { Name = m.Value });

				ps.ConsumeThenSkipWhite(m.Length);
				return true;
			}

			return Reject(ps, out ast, startPos);
		}

		/// <summary>
		/// 
		/// <para>
		/// expr_list:
		///     '[' ']'
		///     '[' expr (',' expr)* ']'
		/// </para>
		/// </summary>
		/// <param name="ps"></param>
		/// <param name="ast"></param>
		/// <returns></returns>
		private bool ParseExpressionList(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			if(ps.Current != '[')
			{
				return Reject(ps, out ast, startPos);
			}
			ps.AdvanceNextNonWhite();

			var li = new Ast.AstListNode();

			var delimiterExpected = false;
			while(ps.SkipWhite())
			{
				switch(ps.Current)
				{
					case ']':
						ps.Advance();
						ast = CreateFunction("List", li);
						return true;

					case ',':
						if(!delimiterExpected)
						{
							return Reject(ps, out ast, startPos);
						}

						delimiterExpected = false;
						ps.Advance();
						break;

					default:
						if(delimiterExpected)
						{
							return Reject(ps, out ast, startPos);
						}

						delimiterExpected = true;
						if(!ParseExpression(ps, out ast))
						{
							return Reject(ps, out ast, startPos);
						}

						li.Add(ast);
						break;
				}
			}

			return Reject(ps, out ast, startPos);
		}

		/// <summary>
		/// Constant expression list, rather than "evaluated at runtime" expression list.
		/// 
		/// <para>
		/// literal_list:
		///     '[' ']'
		///     '[' literal (',' literal)* ']'
		/// </para>
		/// </summary>
		/// <param name="ps"></param>
		/// <param name="ast"></param>
		/// <param name="isLiteralParamList"></param>
		/// <returns></returns>
		private bool ParseLiteralList(ParseState ps, out Ast.IAstNode ast, bool isLiteralParamList)
		{
			var startPos = ps.Position;

			if(ps.Current != '[')
			{
				return Reject(ps, out ast, startPos);
			}
			ps.AdvanceNextNonWhite();

			var li = new List<Variant>();

			// The literal list is the only list where "[]" is accepted straight away. The loop
			// below also accepts a trailing comma.
			if(ps.Current == ']')
			{
				ps.Advance();
				ast = CreateConstant(Variant.Create(li));
				return true;
			}

			var delimiterExpected = false;
			while(ps.SkipWhite())
			{
				switch(ps.Current)
				{
					case ']':
						ps.Advance();
						ast = CreateConstant(Variant.Create(li));
						return true;

					case ',':
						if(!delimiterExpected)
						{
							return Reject(ps, out ast, startPos);
						}

						delimiterExpected = false;
						ps.Advance();
						break;

					default:
						if(delimiterExpected)
						{
							return Reject(ps, out ast, startPos);
						}

						delimiterExpected = true;

						bool satisfiedDelegate;
						if(isLiteralParamList)
						{
							satisfiedDelegate = ParseLiteralParam(ps, out ast);
						}
						else
						{
							satisfiedDelegate = ParseLiteral(ps, out ast);
						}

						if(!satisfiedDelegate)
						{
							return Reject(ps, out ast, startPos);
						}

						// Both literal parsers always return an AstConstantNode, so the cast
						// holds.
						li.Add(((Ast.AstConstantNode)ast).ConstantValue);
						break;
				}
			}

			return Reject(ps, out ast, startPos);
		}

		private bool ParseArguments(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			if(ps.Current != '(')
			{
				return Reject(ps, out ast, startPos);
			}
			ps.AdvanceNextNonWhite();

			var li = new Ast.AstListNode();

			// n holds the last parsed argument until a ',' or ')' adds it, so that empty slots can
			// be told apart from filled ones.
			Ast.IAstNode n = null;
			var nextExpected = false;
			var lastWasComma = false;

			while(ps.SkipWhite())
			{
				switch(ps.Current)
				{
					case ')':
						ps.Advance();

						if(nextExpected)
						{
							li.Add(n);
							ast = li;
							return true;
						}

						// Unset fills the empty slot after the last comma. Other empty slots are
						// filled as the commas are read, so "(,a)" gives [Unset, a] and "(a,,b)"
						// gives [a, Unset, b].
						if(lastWasComma)
						{
							// ...(a,)
							li.Add(CreateConstant(Variant.Unset));
							ast = li;
							return true;
						}

						// "()" gives a null list, and CreateFunction and CreateLambdaFunctionCall
						// both treat null as having no arguments.
						ast = null;
						return true;

					case ',':
						ps.Advance();
						if(nextExpected)
						{
							li.Add(n);
							nextExpected = false;
							lastWasComma = true;
						}
						else
						{
							// An empty slot, leading or between commas.
							li.Add(CreateConstant(Variant.Unset));
							lastWasComma = true;
						}

						break;

					default:
						if(nextExpected)
						{
							return Reject(ps, out ast, startPos);
						}

						if(!ParseExpression(ps, out n))
						{
							return Reject(ps, out ast, startPos);
						}

						nextExpected = true;
						lastWasComma = false;
						break;
				}
			}

			return Reject(ps, out ast, startPos);
		}

		private bool ParseIndexArguments(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			if(ps.Current != '[')
			{
				return Reject(ps, out ast, startPos);
			}
			ps.AdvanceNextNonWhite();
			var li = new Ast.AstListNode();

			var nextExpected = false;
			while(ps.SkipWhite())
			{
				Ast.IAstNode n;

				switch(ps.Current)
				{
					case ',':
						if(!nextExpected)
						{
							return Reject(ps, out ast, startPos);
						}

						nextExpected = false;
						ps.Advance();
						break;

					// A bare '*' index means the whole dimension and becomes the slice 1..-1.
					case '*':
						if(nextExpected)
						{
							return Reject(ps, out ast, startPos);
						}

						// A constant slice, which CreateIndexFunctionCall later folds into a
						// single -105 constant.
						li.Add(CreateBinaryExpression("DefineSlice", CreateConstant(1), CreateConstant(-1)));
						nextExpected = true;
						ps.Advance();
						break;

					case ']':
						ps.Advance();
						ast = li;
						return true;

					default:
						if(nextExpected)
						{
							return Reject(ps, out ast, startPos);
						}

						nextExpected = true;
						n = null;

						// The slice flag is pushed only around this argument, so nested
						// parentheses or calls inside an index can also use "..". The pop has to
						// happen on both paths.
						ps.PushParseFlags(ParseFlags.AllowSliceRange);

						// The slice operator itself will be consumed during the ParseRange phase
						if(!ParseExpression(ps, out n))
						{
							ps.PopParseFlags();
							return Reject(ps, out ast, startPos);
						}

						ps.PopParseFlags(); 

						li.Add(n);
						break;
				}
			}

			return Reject(ps, out ast, startPos);
		}

		private bool ParseLocalReference(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			if(_mayBeRangeRef.IsMatch(ps.Text, ps.Position) && ParseRangeRef(ps, out ast))
			{
				return true;
			}

			if(_mayBeCellRef.IsMatch(ps.Text, ps.Position) && ParseCellRef(ps, out ast))
			{
				return true;
			}

			if(ParseIdentifier(ps, out ast))
			{
				ast = CreateReference(new Ast.AstLocalNameReference { Name = ast.ConstantValue.AsString });
				return true;
			}

			return Reject(ps, out ast, startPos);
		}

		private bool ParseNonLocalReference(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			if(ps.Current == '[')
			{
				if(!ps.AdvanceNextNonWhite())
				{
					return Reject(ps, out ast, startPos);
				}

				Ast.IAstNode formName;
				if(!ParseIdentifierEx(ps, out formName))
				{
					return Reject(ps, out ast, startPos);
				}

				if(!ps.SkipWhiteConsumeThenSkipWhite(']'))
				{
					return Reject(ps, out ast, startPos);
				}

				// -------------------------------------
				// SINGLE BANG SYNTAX (FORM FILE)
				// -------------------------------------
				Ast.IAstNode rangeXlNameAst;

				if(ps.Current == '!')
				{
					if(!ps.AdvanceNextNonWhite() || !ParseLocalReference(ps, out rangeXlNameAst))
					{
						return Reject(ps, out ast, startPos);
					}

					// The identifier parsed inside the brackets is always an AstLocalNameReference
					// node, which these casts depend on.
					var formFile = ((Ast.AstLocalNameReference)((Ast.AstReferenceNode)formName).ReferenceValue).Name;
					var empty = string.Empty;
					// "[File]!ref" keeps the bracket name as Form and leaves FormOrSheet empty.
					if(PromoteReference(out ast, (Ast.AstReferenceNode)rangeXlNameAst, empty, formFile))
					{
						return true;
					}

					return Reject(ps, out ast, startPos);
				}

				// -------------------------------------
				// DUAL BANG SYNTAX (FORM FILE NODE)
				// -------------------------------------

				Ast.IAstNode dataSetName;
				if(!ParseIdentifierEx(ps, out dataSetName))
				{
					return Reject(ps, out ast, startPos);
				}

				ps.SkipWhite();
				if(ps.Current != '!')
				{
					return Reject(ps, out ast, startPos);
				}

				if(!ps.AdvanceNextNonWhite() || !ParseLocalReference(ps, out rangeXlNameAst))
				{
					return Reject(ps, out ast, startPos);
				}

				var datasetFile = ((Ast.AstLocalNameReference)((Ast.AstReferenceNode)formName).ReferenceValue).Name;
				var xlSheetRef = ((Ast.AstLocalNameReference)((Ast.AstReferenceNode)dataSetName).ReferenceValue).Name;

				// "[File]Set!ref": the bracket name goes to Form and the name after it to
				// FormOrSheet.
				if(PromoteReference(out ast, (Ast.AstReferenceNode)rangeXlNameAst, xlSheetRef, datasetFile))
				{
					return true;
				}

				return Reject(ps, out ast, startPos);
			}

			if(ps.Current == '\'')
			{
				if(!ps.AdvanceNextNonWhite())
				{
					return Reject(ps, out ast, startPos);
				}
				Ast.IAstNode rangeXlNameAst;

				//
				// The special case of '[FormFile]DataSet'!LocalRef

				if(ps.Current == '[')
				{
					// If it starts with '[' it's a file name, with form name in the quotes.

					var rbpos = ps.Text.IndexOf(']', ps.Position);
					// If ']' is missing the reference is rejected. The search is over the whole
					// remaining text, not only up to the closing quote.
					if(rbpos < 0)
					{
						return Reject(ps, out ast, startPos);
					}

					var formFile = ps.Text.Substring(ps.Position + 1, rbpos - ps.Position - 1);

					ps.ReturnTo(rbpos + 1);

					// The last one is the end of the string
					var lastQuotePosition = 0;
					for(var i = ps.Position; i < ps.Text.Length; i++)
					{
						if(ps.Text[i] == '\'')
						{
							if(i < ps.Text.Length - 1 && ps.Text[i + 1] == '\'')
							{
								i++;
							}
							else
							{
								lastQuotePosition = i;
								break;
							}
						}
					}

					// A quote at index 0 cannot close, so 0 is used to mean "not found". Doubled
					// quotes are skipped but stay escaped in the extracted name.
					if(lastQuotePosition > 0)
					{
						var datasetName = ps.Text.Substring(ps.Position, lastQuotePosition - ps.Position);
						ps.ReturnTo(lastQuotePosition);
						// Moving on from the closing quote puts Current on the next character
						// after any spaces, and that has to be '!'.
						ps.AdvanceNextNonWhite();
						if(ps.Current != '!')
						{
							return Reject(ps, out ast, startPos);
						}
						if(!ps.AdvanceNextNonWhite() || !ParseLocalReference(ps, out rangeXlNameAst))
						{
							return Reject(ps, out ast, startPos);
						}

						if(PromoteReference(out ast, (Ast.AstReferenceNode)rangeXlNameAst, datasetName, formFile))
						{
							return true;
						}

						return Reject(ps, out ast, startPos);
                    }
				}
				else
				{
					// ------------------------------------
					//  'FormOrSheet'!localRef
					// ------------------------------------

					// The last one is the end of the string
					var lastQuotePosition = 0;
					for(var i = ps.Position; i < ps.Text.Length; i++)
					{
						if(ps.Text[i] == '\'')
						{
							if(i < ps.Text.Length - 1 && ps.Text[i + 1] == '\'')
							{
								i++;
							}
							else
							{
								lastQuotePosition = i;
								break;
							}
						}
					}

					if(lastQuotePosition > 0)
					{
						var formOrSheet = ps.Text.Substring(ps.Position, lastQuotePosition - ps.Position);

						ps.ReturnTo(lastQuotePosition);
						ps.AdvanceNextNonWhite();
						if(ps.Current != '!')
						{
							return Reject(ps, out ast, startPos);
						}
						if(!ps.AdvanceNextNonWhite() || !ParseLocalReference(ps, out rangeXlNameAst))
						{
							return Reject(ps, out ast, startPos);
						}

						var formGroup = string.Empty;
						if(PromoteReference(out ast, (Ast.AstReferenceNode)rangeXlNameAst, formOrSheet, formGroup))
						{
							return true;
                        }

						return Reject(ps, out ast, startPos);
					}
				}
			}

			return Reject(ps, out ast, startPos);
		}

		private bool PromoteReference(out Ast.IAstNode ast, Ast.AstReferenceNode localRef, string formOrSheet, string form)
		{
			// The onus of "xlSheet" existing in the KeyFile needs to reside
			// in the object model builder, otherwise we would need to check both
			// the xlKeyFileName and xlSheetName (since a sheetname can be used
			// with subform keyfiles. xlSheetNames "Sheet1" through "Sheet16")

			var local1 = localRef.ReferenceValue as Ast.AstLocalCellReference;
			if(local1 != null)
			{
				Ast.AstReference xlCellRef = new Ast.AstCellReference
									   {
											Cell = local1.Cell,
											FormOrSheet = formOrSheet,
											Form = form,
									   };
				ast = new Ast.AstReferenceNode(xlCellRef);
				return true;
			}

			var local2 = localRef.ReferenceValue as Ast.AstLocalRangeReference;
			if(local2 != null)
			{
				Ast.AstReference xlRangeRef = new Ast.AstRangeReference
												{
													Cell1 = local2.Cell1,
													Cell2 = local2.Cell2,
													FormOrSheet = formOrSheet,
													Form = form,
												};
				ast = new Ast.AstReferenceNode(xlRangeRef);
				return true;
			}

			var local3 = localRef.ReferenceValue as Ast.AstLocalNameReference;
			if(local3 != null)
			{
				Ast.AstReference xlNameRef = new Ast.AstNameReference
											  {
												  Name = local3.Name,
												  FormOrSheet = formOrSheet,
												  Form = form,
											  };

				ast = new Ast.AstReferenceNode(xlNameRef);
				return true;
			}

			ast = null;
			return false;
		}

		/// <summary>
		/// xlA1CellRef->Matrix.MatrixPos
		/// xlMixedCellRef->Matrix.MatrixPos
		/// LocalCell Reference Construct
		/// </summary>
		/// <param name="ps"></param>
		/// <param name="ast"></param>
		/// <returns></returns>
		private bool ParseCellRef(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			MatrixPos result;
			bool rowIsAbsolute1, columnIsAbsolute1;
			var index = startPos;

			// StringToRef moves index past the reference only on success. startPos is restored on
			// failure.
			if(MatrixReferenceParser.StringToRef(ps.Text, ref index, out result, out rowIsAbsolute1, out columnIsAbsolute1))
			{
				// If parse succeeded, assigns position to index

				ps.ReturnTo(index);

				var xlCellRef = new Ast.AstLocalCellReference();
				xlCellRef.Cell.RowIsAbsolute = rowIsAbsolute1;
				xlCellRef.Cell.ColumnIsAbsolute = columnIsAbsolute1;
				xlCellRef.Cell.Row = result.Row;
				xlCellRef.Cell.Column = result.Column;

				ast = CreateReference(xlCellRef);

				return true;
			}

			return Reject(ps, out ast, startPos);
		}

		/// <summary>
		/// Local Range Reference Construct. Tries to parse a reference range.
		/// Leaves text as it is if parse is unsuccessful.
		/// </summary>
		/// <param name="ps"></param>
		/// <param name="ast"></param>
		/// <returns></returns>
		private bool ParseRangeRef(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;
			MatrixRange result;
			bool rowIsAbsolute1, columnIsAbsolute1, rowIsAbsolute2, columnIsAbsolute2;
			var index = startPos;

			if(MatrixReferenceParser.StringToRef(
				ps.Text, ref index, out result,
				out rowIsAbsolute1, out columnIsAbsolute1,
				out rowIsAbsolute2, out columnIsAbsolute2,
				false))
			{
				// If parse succeeded, assigns position to index; 

				ps.ReturnTo(index);

				var xlRangeRef = new Ast.AstLocalRangeReference();
				xlRangeRef.Cell1.RowIsAbsolute = rowIsAbsolute1;
				xlRangeRef.Cell1.ColumnIsAbsolute = columnIsAbsolute1;
				xlRangeRef.Cell1.Row = result.Row1;
				xlRangeRef.Cell1.Column = result.Column1;

				xlRangeRef.Cell2.RowIsAbsolute = rowIsAbsolute2;
				xlRangeRef.Cell2.ColumnIsAbsolute = columnIsAbsolute2;
				xlRangeRef.Cell2.Row = result.Row2;
				xlRangeRef.Cell2.Column = result.Column2;

				ast = CreateReference(xlRangeRef);

				return true;
			}

			return Reject(ps, out ast, startPos);
		}

		private bool ParseLiteral(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			// CAUTION
			// The parsing order is relevant.  For example,
			// we need to match double before integer, otherwise
			// only the integer_part of double would get matched.

			// double literals should be parsed before integer literals
			// because double consumes the integer portion as well
			var m = _isDouble.Match(ps.Text, ps.Position);
			// The double pattern needs digits and a '.' that is not followed by another '.', so
			// "1..5" stays an integer followed by the slice operator.
			if(m.Success)
			{
				// The literal is read with the invariant culture, matching the '.' in the pattern.
				ast = CreateConstant(Variant.Create(double.Parse(m.Value, CultureInfo.InvariantCulture)));
				ps.ConsumeThenSkipWhite(m.Length);
				return true;
			}

			m = _isInteger.Match(ps.Text, ps.Position);
			if(m.Success)
			{
				int igr;
				// Values outside Int32 become decimal. Digit strings beyond decimal's range throw
				// and do not reject.
				if(Int32.TryParse(m.Value, out igr))
				{
					ast = CreateConstant(Variant.Create(igr));
				}
				else
				{
					decimal result;
					if(!Decimal.TryParse(m.Value, out result))
					{
						throw new CalcRuntimeException("Unable to parse {0} into a Constant".FormatWith(ps.Text));
					}
					ast = CreateConstant(Variant.Create(result));
				}

				ps.ConsumeThenSkipWhite(m.Length);
				return true;
			}

			// Only reached for text that does not start as an identifier, since ParseAtom handles
			// true and false itself.
			if(ps.ConsumeMatching("true", StringComparison.OrdinalIgnoreCase))
			{
				ast = CreateConstant(Variant.Create(true));
				return true;
			}

			if(ps.ConsumeMatching("false", StringComparison.OrdinalIgnoreCase))
			{
				ast = CreateConstant(Variant.Create(false));
				return true;
			}

			switch(ps.Current)
			{
				// hex_arithmetic_error
				case '#':

					// value_specializers

					if(ps.ConsumeMatching("#Empty", StringComparison.OrdinalIgnoreCase))
					{
						ast = CreateConstant(Variant.Empty);
						return true;
					}

					if(ps.ConsumeMatching("#StickyEmpty", StringComparison.OrdinalIgnoreCase))
					{
						ast = CreateConstant(Variant.StickyEmpty);
						return true;
					}

					if(ps.ConsumeMatching("#Unset", StringComparison.OrdinalIgnoreCase))
					{
						ast = CreateConstant(Variant.Unset);
						return true;
					}

					if(ps.ConsumeMatching("#FailedMatch", StringComparison.OrdinalIgnoreCase))
					{
						ast = CreateConstant(Variant.FailedMatch);
						return true;
					}

					if(ps.ConsumeMatching("#Null!", StringComparison.OrdinalIgnoreCase))
					{
						ast = CreateConstant(AppDefinedValue.Create(RuntimeAppDefinedValue.ErrorCode, "#Null!"));
						return true;
					}

					if(ps.ConsumeMatching("#Div/0!", StringComparison.OrdinalIgnoreCase))
					{
						ast = CreateConstant(AppDefinedValue.Create(RuntimeAppDefinedValue.ErrorCode, "#Div/0!"));
						return true;
					}

					if(ps.ConsumeMatching("#Value!", StringComparison.OrdinalIgnoreCase))
					{
						ast = CreateConstant(AppDefinedValue.Create(RuntimeAppDefinedValue.ErrorCode, "#Value!"));
						return true;
					}

					if(ps.ConsumeMatching("#Ref!", StringComparison.OrdinalIgnoreCase))
					{
						ast = CreateConstant(AppDefinedValue.Create(RuntimeAppDefinedValue.ErrorCode, "#Ref!"));
						return true;
					}

					if(ps.ConsumeMatching("#Name!", StringComparison.OrdinalIgnoreCase))
					{
						ast = CreateConstant(AppDefinedValue.Create(RuntimeAppDefinedValue.ErrorCode, "#Name!"));
						return true;
					}

					if(ps.ConsumeMatching("#Num!", StringComparison.OrdinalIgnoreCase))
					{
						ast = CreateConstant(AppDefinedValue.Create(RuntimeAppDefinedValue.ErrorCode, "#Num!"));
						return true;
					}

					if(ps.ConsumeMatching("#N/A", StringComparison.OrdinalIgnoreCase))
					{
						ast = CreateConstant(AppDefinedValue.Create(RuntimeAppDefinedValue.ErrorCode, "#N/A"));
						return true;
					}

					return Reject(ps, out ast, startPos);

				case 'd':
					if(ps.LookAhead() == '"')
					{
						ps.Advance();

						string result;
						DateTime dateTime;
						// NoCurrentDateDefault means a time-only literal gets 0001-01-01 and not
						// today's date.
						if(ParseString(ps, '"', out result) &&
							DateTime.TryParse(result, null, DateTimeStyles.NoCurrentDateDefault | DateTimeStyles.RoundtripKind, out dateTime))
						{
							ast = CreateConstant(dateTime);
							return true;
						}
					}

					return Reject(ps, out ast, startPos);

				// literal_string_indicator
				case '"':
					string content;
					if(ParseString(ps, '"', out content))
					{
						ast = CreateConstant(content);
						return true;
					}

					return Reject(ps, out ast, startPos);

				// literal_array_indicator
				case '[':
					if(ParseLiteralList(ps, out ast, false))
					{
						return true;
					}

					return Reject(ps, out ast, startPos);

				// format_string_indicator/literal_array_params_indicator
				case '\'':
					if(ParseString(ps, '\'', out content))
					{
						ast = CreateFormatString(content);

						// A literal parameter list is checked for straight after the closing
						// quote, with no spaces allowed.
						if(ps.Current == '[')
						{
							if(ParseLiteralParameters(ps, ref ast))
							{
								return true;
							}

							return Reject(ps, out ast, startPos);
						}

						return true;
					}

					return Reject(ps, out ast, startPos);

				case '{':
					if(ParseRegularExpression(ps, out ast))
					{
						return true;
					}

					return Reject(ps, out ast, startPos);

				default:
					return Reject(ps, out ast, startPos);
			}
		}

		private bool ParseLiteralParam(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			var m = _isDouble.Match(ps.Text, ps.Position);
			if(m.Success)
			{
				ast = CreateConstant(Variant.Create(double.Parse(m.Value, CultureInfo.InvariantCulture)));

				ps.ConsumeThenSkipWhite(m.Length);
				return true;
			}

			m = _isInteger.Match(ps.Text, ps.Position);
			if(m.Success)
			{
				// Integers in a parameter list are stored as doubles, unlike top-level literals.
				// Values outside Int32 throw.
				ast = CreateConstant(Variant.Create((double)Int32.Parse(m.Value)));

				ps.ConsumeThenSkipWhite(m.Length);
				return true;
			}

			m = _isIdentifierEx.Match(ps.Text, ps.Position);
			if(m.Success)
			{
				ast = CreateConstant(m.Value);

				ps.ConsumeThenSkipWhite(m.Length);
				return true;
			}

			switch(ps.Current)
			{
				case '"':
					string result;
					if(ParseString(ps, '"', out result))
					{
						// A leading quote is kept so a quoted string parameter can be told apart
						// from a bare identifier parameter with the same text.
						ast = CreateConstant("\"" + result);
						return true;
					}
					return Reject(ps, out ast, startPos);

				default:
					return Reject(ps, out ast, startPos);
			}
		}

		private bool ParseLiteralParameters(ParseState ps, ref Ast.IAstNode ast)
		{
			var startPost = ps.Position;

			Ast.IAstNode param;
			if(!ParseLiteralList(ps, out param, true))
			{
				return Reject(ps, out ast, startPost);
			}

			if(ast.NodeType != Ast.AstNodeType.Constant || !ast.ConstantValue.IsAppDefinedValue)
			{
				return Reject(ps, out ast, startPost);
			}

			var flv = ast.ConstantValue.AsAppDefinedValue;

			// The parameters are added to the value of the existing app-defined constant, and its
			// type number (-101 or -104) is kept.
			ast = CreateConstant(Variant.CreateAppDefinedValue(flv.AppTypeNum, Variant.CreateEnhancedValue(flv.Value, param.ConstantValue)));

			return true;
		}

		private Ast.IAstNode CreateFormatString(string formatString)
		{
			return CreateConstant(Variant.CreateAppDefinedValue(RuntimeAppDefinedValue.FormatString, Variant.Create(formatString)));
		}

		private bool ParseRegularExpression(ParseState ps, out Ast.IAstNode ast)
		{
			var startPos = ps.Position;

			if(ps.Current != '{')
			{
				return Reject(ps, out ast, startPos);
			}

			var depth = 1;
			var escaped = false;

			// We can walk the text and handle any escapes, where semi-colons are
			// valid in the string itself

			// find a '}' character
			//		if |escaped == [true]| then discount and continue

			ps.Advance();

			var endIndex = 0;
			for(var i = ps.Position; i < ps.Text.Length; i++)
			{
				switch(ps.Text[i])
				{
					case '\\':
						// A backslash escapes only the next brace. Any other character clears the
						// escape, so "\\}" still closes.
						escaped = true;
						break;

					case '{':
						if(escaped)
						{
							escaped = false;
						}
						else
						{
							depth++;
						}
						break;

					case '}':
						if(escaped)
						{
							escaped = false;
						}
						else
						{
							depth--;
							// endIndex is set only once the nesting depth is back to 0, so
							// "{a{b}c}" gives "a{b}c". Braces inside the pattern have to balance
							// or be escaped.
							if(depth == 0)
							{
								endIndex = i;
							}
						}
						break;

					default:
						escaped = false;
						break;
				}

				// We only ever break out of the loop when we see a match
				if(endIndex > 0)
				{
					// We want the string inside the {}
					var expression = ps.Text.Substring(ps.Position, endIndex - ps.Position);

					//  Place the char at endIndex after '}' ... and advance
					//  in order to be able to parse the next construct
					ps.ReturnTo(endIndex + 1);

					ast = CreateConstant(Variant.CreateAppDefinedValue(RuntimeAppDefinedValue.RegularExpression, Variant.Create(expression)));

					// We only allow literal parameter lists after string literals, regexps or format strings
					if(ps.Current == '[')
					{
						if(!ParseLiteralParameters(ps, ref ast))
						{
							return Reject(ps, out ast, startPos);
						}
					}

					return true;
				}
			}

			return Reject(ps, out ast, startPos);
		}

		private bool ParseString(ParseState ps, char quote, out string result)
		{
			if(ps.Current != quote)
			{
				result = String.Empty;
				return false;
			}

			ps.Advance();

			// Locate the closing string quote
			var lastQuotePosition = 0;
			var seemingClose = false;

			for(var i = ps.Position; i < ps.Text.Length; i++)
			{
				if(ps.Text[i] == quote)
				{
					if(i < ps.Text.Length - 1 && ps.Text[i + 1] == quote)
					{
						seemingClose = true;
						i++;
					}
					else
					{
						lastQuotePosition = i;
						break;
					}
				}
			}

			// lastQuotePosition is an absolute index at or after the opening quote plus one, so 0
			// means no closing quote was found.
			if(lastQuotePosition > 0)
			{
				var text = ps.Text.Substring(ps.Position, lastQuotePosition - ps.Position);

				// need to place the check here y'all when two quotes are
				// sitting next to each other fitting into our backtrack
				// capabilities.
				// "Hi, In this sentence ""Quote"" is a word."
				// Should not happen a lot, so check only if the string is
				// "seeming" to close
				if(seemingClose)
				{
					// Each doubled quote becomes one: "a""b" becomes a"b.
					text = StripEscapedQuote(text, quote);
				}

				ps.ReturnTo(lastQuotePosition + 1);
				
				result = text;
				return true;
			}

			result = String.Empty;
			return false;
		}

		private string StripEscapedQuote(string text, char quoteChar)
		{
			var result = new StringBuilder(text.Length);
			var expectQuote = false;

			foreach(char c in text)
			{
				if(c == quoteChar)
				{
					if(expectQuote)
					{
						expectQuote = false;
						result.Append(c);
					}
					else
					{
						expectQuote = true;
					}
				}
				else
				{
					result.Append(c);
				}
			}

			return result.ToString();
		}

		private Ast.IAstNode CreateRange(Ast.IAstNode left, Ast.IAstNode right)
		{
			// Range On LocalCellReference

			if(left.NodeType == Ast.AstNodeType.Reference
				&& right.NodeType == Ast.AstNodeType.Reference
				&& left.ReferenceValue as Ast.AstLocalCellReference != null
				&& right.ReferenceValue as Ast.AstLocalCellReference != null)
			{
				var leftCell = left.ReferenceValue as Ast.AstLocalCellReference;
				var rightCell = right.ReferenceValue as Ast.AstLocalCellReference;
				var xlRangeRef = new Ast.AstLocalRangeReference { Cell1 = leftCell.Cell, Cell2 = rightCell.Cell };
				return CreateReference(xlRangeRef);
			}

			return CreateBinaryExpression("Range", left, right);
		}

		private Ast.IAstNode CreateReference(Ast.AstReference reference)
		{
			return new Ast.AstReferenceNode(reference);
		}

		private static Ast.IAstNode CreateBinaryExpression(string name, Ast.IAstNode left, Ast.IAstNode right)
		{
			return new Ast.AstFunctionNode(name) { Children = { left, right } };
		}

		private static Ast.IAstNode CreateTernaryExpression(string name, Ast.IAstNode arg1, Ast.IAstNode arg2, Ast.IAstNode arg3)
		{
			return new Ast.AstFunctionNode(name) { Children = { arg1, arg2, arg3 } };
		}

		private static Ast.IAstNode CreateUnaryExpression(string name, Ast.IAstNode operand)
		{
			return new Ast.AstFunctionNode(name) { Children = { operand } };
		}

		private static Ast.IAstNode CreateConstant(Variant value)
		{
			return new Ast.AstConstantNode(value);
		}

		private Ast.IAstNode CreateFunction(string name, Ast.IAstNode arguments)
		{
			var functionNode = new Ast.AstFunctionNode(name);
			if(arguments != null)
			{
				functionNode.Children.AddRange(arguments.Children);
			}

			return functionNode;
		}

		private static Ast.IAstNode CreateLambdaFunctionCall(Ast.IAstNode lambda, Ast.IAstNode arguments)
		{
			var functionNode = new Ast.AstFunctionNode("CallLambda");
			functionNode.Children.Add(lambda);
			if(arguments != null)
			{
				functionNode.Children.AddRange(arguments.Children);
			}

			return functionNode;
		}

		private static bool IsConstantSliceArg(Ast.IAstNode sliceArg)
		{
			// Only slices made up entirely of constants can be folded into a constant slice
			return sliceArg.NodeType == Ast.AstNodeType.Constant;
		}

		private Ast.IAstNode FixupConstantSlices(Ast.IAstNode slice)
		{
			switch(slice.NodeType)
			{
				case Ast.AstNodeType.Function:
					// All the arguments have to be constants to fold. "1..n" stays a DefineSlice
					// call and is evaluated later.
					if(slice.FunctionName == "DefineSlice" && slice.Children.All(IsConstantSliceArg))
					{
						var constantSlice = Variant.Create(slice.Children.Select(c => c.ConstantValue));
						return CreateConstant(Variant.Create(AppDefinedValue.Create(RuntimeAppDefinedValue.SliceRange, constantSlice)));
					}
					return slice;

				case Ast.AstNodeType.Constant:
				case Ast.AstNodeType.Reference:
				case Ast.AstNodeType.List:
					return slice;
					
				default:
					throw new ArgumentOutOfRangeException();
            }
		}

		private Ast.IAstNode CreateIndexFunctionCall(Ast.IAstNode expression, Ast.IAstNode indexingArguments)
		{
			var indexerOperation = new Ast.AstFunctionNode("Indexer") { Children = { expression } };
			indexerOperation.Children.AddRange(indexingArguments.Children.Select(FixupConstantSlices));

			return indexerOperation;
		}

		#endregion

		#region debug - conditionals

		[Conditional("DEBUG_PARSER")]
		private static void DebugAccept(ParseState ps, int startPos)
		{
			var currentLexerFunction = new StackTrace(1).GetFrame(0).GetMethod().Name;
			_debugMsgLevel -= 2;
		}

		[Conditional("DEBUG_PARSER")]
		private static void DebugEnter(ParseState ps, int startPos)
		{
			_debugMsgLevel += 2;
			var currentLexerFunction = new StackTrace(1).GetFrame(0).GetMethod().Name;
		}

		[Conditional("DEBUG_PARSER")]
		private static void DebugReject(ParseState ps, int startPos)
		{
			var currentLexerFunction = new StackTrace(1).GetFrame(0).GetMethod().Name;
			_debugMsgLevel -= 2;
		}

		[Conditional("DEBUG_PARSER")]
		private static void DebugReject(ParseState ps, int startPos, string reason)
		{
			var currentLexerFunction = new StackTrace(1).GetFrame(0).GetMethod().Name;
			_debugMsgLevel -= 2;
		}

		[Conditional("DEBUG_PARSER")]
		private static void DumpParsedFormula(Ast.IAstNode ast)
		{
			ast.ToXml();
		}

		#endregion

		#region utilities

		/// <summary>
		/// Every failure path goes through here, so restoring the position on failure is the
		/// backtracking contract that all the grammar methods depend on.
		/// </summary>
		private static bool Reject(ParseState ps, out Ast.IAstNode ast, int returnTo)
		{
			ps.ReturnTo(returnTo);
			ast = null;
			return false;
		}

		#endregion

		// ***********************************************************************************************
		// Global Variables
		// ***********************************************************************************************

		private static int _debugMsgLevel = 0;

		// ***********************************************************************************************
		// Compiled Regexp
		// ***********************************************************************************************

		/// <summary>
		/// Recognizes a property name.
		/// </summary>
		private static readonly Regex _isProperty = new Regex(
			@"\G([a-zA-Z]+[_0-9a-zA-Z]*)",
			RegexOptions.Compiled,
			Constants.RegexTimeout);

		/// <summary>
		/// Regular expression that recognizes identifiers.
		/// </summary>
		private static readonly Regex _isIdentifier = new Regex(
			@"\G((?:(?:[_a-zA-Z$]+)|(?:[0-9.]+[_a-zA-Z$]+))(?:[_a-zA-Z0-9]|\.(?!\.))*)",
			RegexOptions.Compiled,
			Constants.RegexTimeout);

		/// <summary>
		/// Recognizes mixed and A1 cell references.
		/// </summary>
		private static readonly Regex _mayBeCellRef = new Regex(
			@"\G(\$?[a-zA-Z]{1,2}\$?[0-9]+(?![_a-zA-Z0-9.]))",
			RegexOptions.Compiled,
			Constants.RegexTimeout);

		/// <summary>
		/// Recognizes pretty much anything that might be a valid cell range reference.
		/// </summary>
		private static readonly Regex _mayBeRangeRef = new Regex(
			@"\G(\$?[a-zA-Z]{1,2}\$?[0-9]+:(\$?[a-zA-Z]{1,2}\$?[0-9]+(?![_a-zA-Z0-9.])))",
			RegexOptions.Compiled,
			Constants.RegexTimeout);

		/// <summary>
		/// Recognizes extended identifiers.
		/// </summary>
		private static readonly Regex _isIdentifierEx = new Regex(
			@"\G([_a-z0-9A-Z$]+(?:[_a-zA-Z0-9]|\.(?!\.))*)",
			RegexOptions.Compiled,
			Constants.RegexTimeout);

		/// <summary>
		/// Recognizes an integer literal.
		/// </summary>
		private static readonly Regex _isInteger = new Regex(
			@"\G(-?\d+)",
			RegexOptions.Compiled,
			Constants.RegexTimeout);

		/// <summary>
		/// Recognizes a double literal but does not consume trailing periods i.e. in a ".." - however
		/// still valid forms of doubles (leading and trailing zeroes ommited)
		/// </summary>
		private static readonly Regex _isDouble = new Regex(
			@"\G(-?\d+\.(?!\.)\d*|-?\.\d+)",
			RegexOptions.Compiled,
			Constants.RegexTimeout);
	}
}
