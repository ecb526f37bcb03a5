/*
 * Startup listener that shows the welcome dialog only while the ShowWelcomeMessage preference is
 * true. Afterwards it sets that preference to false, so later startups skip the dialog.
 */
namespace Sollavo.IntelliForms.BlankForms
{
	using System.ComponentModel.Composition;
	using System.Threading.Tasks;
	using Infrastructure.Interfaces;
	using Infrastructure.Interfaces.Processors;
	using Interfaces;

	[Export(typeof(IApplicationStartupListener))]
	[ExportMetadata("order", -50)]
	public class WelcomeMessageOnApplicationStartup : IApplicationStartupListener
	{
		private readonly IPreferenceRepository _preferenceRepository;
		private readonly IWelcomeDialogPresenter _welcomeDialogPresenterPresenter;

		[ImportingConstructor]
		public WelcomeMessageOnApplicationStartup(IPreferenceRepository preferenceRepository,
			IWelcomeDialogPresenter welcomeDialogPresenter)
		{
			_preferenceRepository = preferenceRepository;
			_welcomeDialogPresenterPresenter = welcomeDialogPresenter;
		}
		
		public Task OnApplicationStartup()
		{
			var showDialog = _preferenceRepository.GetValue<bool>(BlankFormsMetadataKeys.ShowWelcomeMessage);
			if (showDialog)
			{
				_welcomeDialogPresenterPresenter.ShowDialog();
				// Cleared only after the dialog has been shown. If ShowDialog throws, the flag
				// stays true.
				_preferenceRepository.SetValue(BlankFormsMetadataKeys.ShowWelcomeMessage, false);
			}
			// All the work is synchronous, so an already-completed task is returned.
			return Task.FromResult(0);
		}
	}
}
