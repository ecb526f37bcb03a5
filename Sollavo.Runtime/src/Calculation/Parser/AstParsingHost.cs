/*
 * Wraps another parsing host and forwards parsing, function-library lookup and lambda-context
 * calls to it unchanged, while memoising the references it creates for AST references whose
 * caching index is not -1. SetHost must be called before any other member is used, because every
 * member dereferences the wrapped host.
 */
#region Using directives

using System.Collections.Generic;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

#endregion

namespace Sollavo.Runtime.Calculation.Parser
{
    /// <summary>
    /// A parsing host used at ast creation time
    /// </summary>
    public class AstParsingHost : IParsingHost
    {
        private IParsingHost _host;

        /// <summary>
        /// Created references keyed by caching index; nothing in this class removes entries, so
        /// they last as long as this host.
        /// </summary>
        private readonly Dictionary<int, IReference> _cache = new Dictionary<int, IReference>();

        public void SetHost(IParsingHost host)
        {
            this._host = host;
        }

        #region IParsingHost Members

        public IReference CreateReference(INavigableByUniformId context, AstReference astReference, bool forcePortable)
        {
            var cachingIndex = astReference.CachingIndex;
            // Index -1 skips the cache. Otherwise the first request for an index builds and stores
            // the reference, and later requests with that index get the stored one even if context
            // or forcePortable differ.
            return cachingIndex != -1 ? 
                _cache.ContainsKey(cachingIndex) ? 
                    _cache[cachingIndex] : 
                    _cache[cachingIndex] = _host.CreateReference(context, astReference, forcePortable) : 
                _host.CreateReference(context, astReference, forcePortable);
        }

        public IFunctionLibrary FunctionLibrary
        {
            get { return (_host.FunctionLibrary); }
            // The setter discards its value, so the library always comes from the wrapped host.
            private set { }
        }

        public IAstNode Parse(string formula)
        {
            return (_host.Parse(formula));
        }

        public void PushLambdaContext(IList<string> arguments)
        {
            _host.PushLambdaContext(arguments);
        }
    
        public void PopLambdaContext()
        {
            _host.PopLambdaContext();
        }
        #endregion
    }
}
