namespace Sollavo.Core.Text.Replacement
{
    /// <summary>
    /// Chooses whether result text overlays the matched span or replaces it.
    /// </summary>
    public enum TokenReplacementOptions
    {
        /// <summary>
        /// Perform replacement by overlaying matched token entries with results text
        /// </summary>
        Overlay,
        /// <summary>
        /// Perform replacement by replacing matched token entries with results text
        /// </summary>
        Replace
    }
    
    public interface ITokenValueProvider
    {
        /// <summary>
        /// Returns the name of a token value ("Template") or group of token values ("Common")
        /// </summary>
        /// <remarks>Used to dispatch Token Values</remarks>
        string Name { get; }
        /// <summary>
        /// Returns the value for one token, with the token's format parts available to shape it.
        /// The result is an object, so any type may come back.
        /// </summary>
        object GetValue(IToken token);
    }
}
