using System;
using System.ComponentModel.Composition;
using CommonServiceLocator;
using Sollavo.IntelliForms.Infrastructure.Interfaces;

namespace Sollavo.IntelliForms.Preferences
{
    [Export(typeof(ICustomPreferenceEditorFactory))]
    internal class CustomPreferenceEditorFactory: ICustomPreferenceEditorFactory
    {
        public object Create(Type editorType)
        {
            // Resolves the editor through the service locator, so the editor type has to be
            // registered with the container or the lookup fails.
            return ServiceLocator.Current.GetInstance(editorType);
        }
    }
}
