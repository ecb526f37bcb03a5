/*
 * Routes a plain .NET object to the matching overload of a runtime variant visitor and returns
 * that overload's result. Null becomes the Empty special value. Any object type it cannot map
 * throws InvalidCastException instead of reaching the visitor.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Values
{
    //--------------------------------------------------------//
    public class StandardObjectDispatcher<TResult>
    : IRuntimeValueDispatcher<Object, TResult>
    {
        //--------------------------------------------------------//
        public TResult Dispatch<TContext>(TContext context, IRuntimeVariantVisitor<TContext, TResult> visitor, object obj)
        {
            TResult r = default(TResult);
            if (obj == null) { r = visitor.VisitSpecial(context, VariantTypeCode.Empty); }
            else if (obj is CalcValueError)
            {
                r = visitor.Visit(context, (CalcValueError)obj);
            }
            else
            {
                // CalcValueError is matched before this switch because an enum reports its
                // underlying type code, so an error would otherwise be dispatched as an Int32.
                switch (Type.GetTypeCode(obj.GetType()))
                {
                    case TypeCode.Boolean: r = visitor.Visit(context, (bool)obj); break;
                    case TypeCode.Int32: r = visitor.Visit(context, (int)obj); break;
                    case TypeCode.Double: r = visitor.Visit(context, (double)obj); break;
                    case TypeCode.String: r = visitor.Visit(context, (string)obj); break;
                    case TypeCode.DateTime: r = visitor.Visit(context, (DateTime)obj); break;
                    default:
                        // Other type codes, such as decimal, and object types other than
                        // references and Guid, such as byte[], end in the exception below.
                        if (obj is IReference)
                        {
                            r = visitor.Visit(context, (IReference)obj);
                        }
                        else if (obj is Guid) { r = visitor.Visit(context, (Guid)obj); }
                        else
                        {
                            throw new InvalidCastException("Cannot dispatch object of this type");
                        }
                        break;
                }
            }
            return r;
        }
    } // End of class
} // End of namespace
