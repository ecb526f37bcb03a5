/*
 * Helpers that read information out of an AST node. Two try-style conversions turn a reference
 * node into a cell position or a range, together with the sheet it belongs to. A recursive search
 * reports whether a function with a given name appears anywhere in a subtree. None of them change
 * the node.
 */
using System;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Calculation.Ast
{
    public static class AstNodeExtensions
    {
        /// <summary>
        /// Only local and explicit cell references succeed; sheet stays as contextSheet for a local
        /// cell and becomes FormOrSheet for an explicit one.
        /// </summary>
        public static bool ToMatrixPos(this IAstNode node, string contextSheet, out string sheet, out MatrixPos position)
        {
            // Both outputs are set before any check, so on a false return the caller still gets
            // contextSheet and MatrixPos.InvalidCell.
            sheet = contextSheet;
            position = MatrixPos.InvalidCell;

            if (node.NodeType == AstNodeType.Reference)
            {
                // The casts rely on ReferenceType matching the concrete class of ReferenceValue;
                // any other reference kind, such as a range, falls through to false.
                switch (node.ReferenceValue.ReferenceType)
                {
                    case AstReferenceType.LocalCell:
                    {
                        position = ((AstLocalCellReference)node.ReferenceValue).Cell.Position;
                        return true;
                    }
                    case AstReferenceType.ExplicitCell:
                    {
                        position = ((AstCellReference)node.ReferenceValue).Cell.Position;
                        // For an explicit cell the sheet comes from the reference itself and
                        // replaces contextSheet.
                        sheet = ((AstCellReference)node.ReferenceValue).FormOrSheet;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same rule as ToMatrixPos, for range references.
        /// </summary>
        public static bool ToMatrixRange(this IAstNode node, string contextSheet, out string sheet, out MatrixRange position)
        {
            sheet = contextSheet;
            // On failure the outputs are contextSheet and MatrixRange.InvalidRange.
            position = MatrixRange.InvalidRange;

            if (node.NodeType == AstNodeType.Reference)
            {
                switch (node.ReferenceValue.ReferenceType)
                {
                    case AstReferenceType.LocalRange:
                    {
                        position = ((AstLocalRangeReference)node.ReferenceValue).Position;
                        return true;
                    }
                    case AstReferenceType.ExplicitRange:
                    {
                        position = ((AstRangeReference)node.ReferenceValue).Position;
                        sheet = ((AstRangeReference)node.ReferenceValue).FormOrSheet;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Searches the whole subtree depth-first and stops at the first function whose name
        /// matches, ignoring case.
        /// </summary>
        public static bool ContainsFunc(this IAstNode node, string funcName)
        {
            // The node itself is tested before its children, so a match at the root returns
            // without visiting the subtree.
            if (node.NodeType == AstNodeType.Function)
            {
                if (node.FunctionName.EqualsIgnoreCase(funcName))
                {
                	return true;
                }
            }
            foreach(var child in node.Children)
            {
                // Recursion goes as deep as the tree, so a call nested inside another, such as SUM
                // inside IF(x,SUM(y)), is still found when searching for "SUM".
                if (child.ContainsFunc(funcName))
                {
                	return true;
                }
            }
            return false;
        }
    }
}
