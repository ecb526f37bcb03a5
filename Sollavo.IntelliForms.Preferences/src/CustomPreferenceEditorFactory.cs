using System;
using System.ComponentModel.Composition;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Unity;

namespace Sollavo.IntelliForms.Preferences
{
    [Export(typeof(ICustomPreferenceEditorFactory))]
    internal class CustomPreferenceEditorFactory: ICustomPreferenceEditorFactory
    {
        private readonly IUnityContainer _container;

        [ImportingConstructor]
        public CustomPreferenceEditorFactory(IUnityContainer container)
        {
            _container = container;
        }

        public object Create(Type editorType)
        {
            // Resolves the editor through the container, which builds an unregistered editor type
            // and gives its constructor what the container or MEF serves.
            return _container.Resolve(editorType);
        }
    }
}
