/*
 * Builds a new FormPresentation with the given name on every Create call.
 */
namespace Sollavo.Runtime.Presentation.Standard
{
    public class StandardFormPresentationFactory: IFormPresentationFactory
    {
        public IFormPresentation Create(string name)
        {
            return (new FormPresentation(name));
        }
    }
}
