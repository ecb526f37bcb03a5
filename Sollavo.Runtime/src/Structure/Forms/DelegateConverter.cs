using System;

namespace Sollavo.Runtime.Structure.Forms
{
    /// <summary>
    /// An IConverter that hands each value to a delegate.
    /// </summary>
    public class DelegateConverter<TFrom, TTo> : IConverter<TFrom, TTo>
    {
        private readonly Func<TFrom, TTo> _convert;

        public DelegateConverter(Func<TFrom, TTo> convert)
        {
            _convert = convert;
        }

        public TTo Convert(TFrom value)
        {
            return _convert(value);
        }
    }
}
