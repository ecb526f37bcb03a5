/*
 * Merges the watermarks of every registered provider into one sequence. The base class holds the
 * provider list, which can be added to or cleared. The composite flattens each provider's
 * watermarks in list order.
 */
namespace Sollavo.Runtime.UI.ViewModel
{
    using System.Collections.Generic;
    using System.Linq;

    using Sollavo.Runtime.Presentation.Layout;

    internal abstract class BaseCompositWatermarkProvider : IWatermarkProvider
    {
        public List<IWatermarkProvider> ProviderList { get; set; }

        public abstract IEnumerable<LayedOutTextWatermark> Watermarks { get; }


        protected BaseCompositWatermarkProvider()
        {
            this.ProviderList = new List<IWatermarkProvider>();
        }

        public void AddProvider(IWatermarkProvider provider)
        {
            this.ProviderList.Add(provider);
        }

        public void Clear()
        {
            this.ProviderList.Clear();
        }
    }

    internal class CompositWatermarkProvider : BaseCompositWatermarkProvider, IWatermarkProvider
    {
        public override IEnumerable<LayedOutTextWatermark> Watermarks
        {
            get
            {
                var watermarks = this.ProviderList.SelectMany(p => p.Watermarks);
                // The lazy query is tested here and then returned itself. Each enumeration
                // re-reads the providers as they are at that moment.
                if (!watermarks.Any())
                {
                    return Enumerable.Empty<LayedOutTextWatermark>();
                }

                return watermarks;
            }
        }
    }
}
