/*
 * Lists the kinds of node a calculation syntax tree can hold.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Calculation.Ast
{
    public enum AstNodeType { Constant, Reference, Function, List, Transform, Match }
}
