using System;
using System.Collections.Generic;

using Sollavo.Core;

namespace Sollavo.Core.Values
{
    /// <summary>
    /// Used to convert a Variant or process based on its type
    /// </summary>
    /// <typeparam name="TContext">1st, In: Currently unused, but can be anything</typeparam>
    /// <typeparam name="TState">2nd, In: Currently unused, but can be anything</typeparam>
    /// <typeparam name="TResult">3rd, Out: Result of the Visit(TContext, VariantType)</typeparam>
    public interface IVariantVisitorWithState<in TContext, in TState, out TResult>
    {
        /// <summary>
        /// Visits a special Variant value type
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="state">The state</param>
        /// <param name="specialType">The type of special value</param>
        /// <returns>User defined result</returns>
        TResult VisitSpecial(TContext context, TState state, VariantTypeCode specialType);
        
        /// <summary>
        /// Visits a double-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="state">The state</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, TState state, double value);

        /// <summary>
        /// Visits a int-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="state">The state</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, TState state, int value);

        /// <summary>
        /// Visits a string-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="state">The state</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, TState state, string value);
        
        /// <summary>
        /// Visits a boolean-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="state">The state</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, TState state, bool value);

        /// <summary>
        /// Visits a Guid-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="state">The state</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, TState state, Guid value);

        /// <summary>
        /// Visits a DateTime-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="state">The state</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, TState state, DateTime value);
        
        /// <summary>
        /// Visits a byte[]-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="state">The state</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, TState state, byte[] value);
        
        /// <summary>
        /// Visits a decimal-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="state">The state</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, TState state, decimal value);

        /// <summary>
        /// Visits EnhancedValue Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="state">The state</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, TState state, EnhancedValue value);
        
        /// <summary>
        /// Visits AppDefinedValue Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="state">The state</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, TState state, AppDefinedValue value);
        
        /// <summary>
        /// Visits a list-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="state">The state</param>
        /// <param name="valueList">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, TState state, IEnumerable<Variant> valueList);
    }

    
    /// <summary>
    /// Used to convert a Variant or process based on its type
    /// </summary>
    /// <typeparam name="TContext">1st, In: Currently unused, but can be anything</typeparam>
    /// <typeparam name="TResult">3rd, Out: Result of the Visit(TContext, VariantType)</typeparam>
    public interface IVariantVisitor<in TContext, out TResult>
    {
        /// <summary>
        /// Visits a special Variant value type
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="specialType">The type of special value</param>
        /// <returns>User defined result</returns>
        TResult VisitSpecial(TContext context, VariantTypeCode specialType);
        
        /// <summary>
        /// Visits a double-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, double value);

        /// <summary>
        /// Visits a int-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, int value);

        /// <summary>
        /// Visits a string-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, string value);
        
        /// <summary>
        /// Visits a boolean-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, bool value);

        /// <summary>
        /// Visits a Guid-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, Guid value);

        /// <summary>
        /// Visits a DateTime-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, DateTime value);
        
        /// <summary>
        /// Visits a byte[]-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, byte[] value);
        
        /// <summary>
        /// Visits a decimal-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, decimal value);
        
        /// <summary>
        /// Visits EnhancedValue Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, EnhancedValue value);
        
        /// <summary>
        /// Visits AppDefinedValue Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="value">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, AppDefinedValue value);
        
        /// <summary>
        /// Visits a list-valued Variant value
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="valueList">The value</param>
        /// <returns>User defined result</returns>
        TResult Visit(TContext context, IEnumerable<Variant> valueList);
    }
}
