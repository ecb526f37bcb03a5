/*
 * Exposes one metadata item whose value lives in a host object. Reads and writes of Value are
 * forwarded to the proxy together with the host, so nothing but the two references is held here.
 */
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
	public class DelegatedMetadataValue<THost, TValue> : IMetadataValue
	{
		#region Member variable declarations

		private readonly THost _host;
		private readonly IDelegatedMetadataItem<THost> _proxy;

		#endregion

		#region Constructors/Destructors

		public DelegatedMetadataValue(IDelegatedMetadataItem<THost> proxy, THost host)
		{
			this._proxy = proxy;
			this._host = host;
		}

		#endregion

		#region Methods/Operators

		public Variant Value
		{
			get
			{
				return _proxy.GetValue(_host);
			}
			set
			{
				_proxy.SetValue(_host, value);
			}
		}

		public MetadataKey Id
		{
			get
			{
				return _proxy.Id;
			}
		}

		/// <summary>
		/// Key and Id both return the proxy's Id.
		/// </summary>
		public MetadataKey Key
		{
			get
			{
				return _proxy.Id;
			}
		}

		#endregion
	}
}
