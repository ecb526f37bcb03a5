namespace Sollavo.Core.Matrix
{
	/// <summary>
	/// A wrapper that tells caches what it stands for, so two wrappers over the same source can
	/// share one cache.
	/// </summary>
	public interface ICacheInfo
	{
		object CacheInfo { get; }
	}
}
