using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Unity;
using Unity.Builder;
using Unity.Strategies;

namespace Sollavo.Infrastructure.MefUnityIntegration
{
	/// <summary>
	/// A Unity builder strategy that carries out MEF Importing for each object that
	/// is created.
	/// </summary>
	public class SatisfyImportsStrategy : BuilderStrategy
	{
		private readonly CompositionContainer _container;

		public SatisfyImportsStrategy(CompositionContainer container)
		{
			_container = container;
		}

		#region IBuilderStrategy Members

		/// <summary>
		/// Runs after Unity has built an object, so MEF imports are filled on the finished
		/// instance.
		/// </summary>
		public override void PostBuildUp(ref BuilderContext context)
		{
			// Skipped once another strategy has marked the build complete, so imports are not
			// satisfied a second time.
			if (context.BuildComplete)
				return;

			_container.SatisfyImportsOnce(context.Existing);
		}

		#endregion
	}
}
