/*
 * Declares the syntax-tree node contract and the readers and writers that convert nodes and
 * AstReference values from or into a content type T. The in modifier on T lets a reader or writer
 * for a base content type serve a derived one.
 */
using System.Collections.Generic;
using System.Xml.Linq;

using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Ast
{
    public interface IAstNode
    {
        AstNodeType NodeType { get; }
        IList<IAstNode> Children { get; }
        AstReference ReferenceValue { get; }
        /// <summary>
        /// NodeCount is the only settable node member; the other properties are read-only.
        /// </summary>
        int NodeCount { get; set; }
        Variant ConstantValue { get; }
        string FunctionName { get; }
        IAstNode Clone( IEnumerable<IAstNode> newChildren );
        XElement ToXml();

        string ToDebugString();
    }

    public interface IAstNodeReader<in T>
    {
        IAstNode Read( T content );
    }

    public interface IAstNodeWriter<in T>
    {
        void Write( IAstNode node, T content );
    }

    public interface IAstReferenceReader<in T>
    {
        AstReference Read( T content );
    }

    public interface IAstReferenceWriter<in T>
    {
        void Write( T content, AstReference reference );
    }

    public enum AstReferenceType
    {
        LocalCell,
        ExplicitCell,
        LocalRange,
        ExplicitRange,
        LocalName,
        ExplicitName
    }
}
