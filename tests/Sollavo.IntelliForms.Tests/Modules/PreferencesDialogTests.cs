using System;
using System.IO;
using System.Linq;
using Sollavo.IntelliForms.Infrastructure.Attributes;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.InternetProxy;
using Sollavo.IntelliForms.Preferences;
using Sollavo.IntelliForms.Preferences.UI;
using Sollavo.Metadata;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Modules
{
    /// <summary>
    /// 018: the preferences dialog's view models over PreferencesRepository and its file. The
    /// proxy preference (017) is the example; its own [Preference] names its WPF editor, which this
    /// host cannot load, so the tests give the key the same group, subgroup and rank with an
    /// editor of their own or none. OK, Apply and Reset Defaults log each preference with 007's
    /// PreferencesUsageMetric, whose EventMetricService reads WPF's Application.Current and cannot
    /// load here: where they would log, the tests call what the command calls next (Commit or
    /// Reset of each entry, then Save).
    /// </summary>
    public class PreferencesDialogTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "if-prefs-" + Guid.NewGuid().ToString("N"));

        private string PreferencesFile => Path.Combine(_folder, "Preferences", "IntelliForms.prefs");

        public void Dispose()
        {
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        private PreferencesRepository Start()
        {
            return new PreferencesRepository(new FileBasedPreferencesStorage(PreferencesFile), Enumerable.Empty<IPreferenceUpdater>());
        }

        private static PreferencesDialogViewModel Dialog(IPreferenceRepository preferences, Type editorType = null)
        {
            var info = new PreferenceAttribute { Group = "Login and Firewall", SubGroup = "Firewall Proxy/Server Authentication", Rank = 2, CustomEditorType = editorType };
            var items = new Lazy<PreferenceItemsResolver>(() => new PreferenceItemsResolver(new[] { new Lazy<MetadataKey, IPreferenceInfo>(() => MetadataKeys.AuthenticationPrefs, info) }));
            return new PreferencesDialogViewModel(new EditorFactory(), preferences, items);
        }

        private static PreferenceItemViewModel ProxyItem(PreferencesDialogViewModel dialog)
        {
            return dialog.Groups.Single(g => g.Key == "Login and Firewall").OfType<PreferenceSubGroupViewModel>().Single().Items.Single();
        }

        [Fact]
        public void AChangeMadeInTheDialogIsSavedToTheFileAndReadAtTheNextStart()
        {
            using (var preferences = Start())
            using (var dialog = Dialog(preferences))
            {
                Assert.False(dialog.ApplyButtonCommand.CanExecute(null));

                // The editor's bindings change the working copy in place.
                var item = ProxyItem(dialog);
                var settings = (AuthenticationSettings)item.Value;
                settings.ProxyNameOrIp = "127.0.0.1";
                settings.Port = "3128";
                Assert.True(dialog.ApplyButtonCommand.CanExecute(null));
                Assert.Equal(new AuthenticationSettings(), preferences.GetValue(MetadataKeys.AuthenticationPrefs));

                item.Commit();
                Assert.False(dialog.ApplyButtonCommand.CanExecute(null));
                preferences.Save();
            }

            Assert.Equal(new AuthenticationSettings(), MetadataKeys.AuthenticationPrefs.DefaultValue);
            using (var next = Start())
                Assert.Equal(new AuthenticationSettings("127.0.0.1", "3128", "", ""), next.GetValue(MetadataKeys.AuthenticationPrefs));
        }

        [Fact]
        public void InvalidInputOfAnEditorKeepsTheDialogOpenAndCancelTakesTheEditBack()
        {
            using var preferences = Start();
            using var dialog = Dialog(preferences, typeof(Editor));
            var closed = 0;
            dialog.CloseRequested.Subscribe(_ => closed++);
            var item = ProxyItem(dialog);
            var editor = (Editor)item.CustomEditor;
            Assert.Same(item.Value, editor.Value);

            editor.Value.Port = "70000";
            editor.Valid = false;
            dialog.OkButtonCommand.Execute(null);
            Assert.Equal(0, closed);
            Assert.False(File.Exists(PreferencesFile));

            dialog.CancelButtonCommand.Execute(null);
            Assert.Equal(1, closed);
            Assert.Equal("", ((AuthenticationSettings)item.Value).Port);
            Assert.Same(item.Value, editor.Value);
            Assert.False(preferences.HasValue(MetadataKeys.AuthenticationPrefs));
        }

        [Fact]
        public void ResetGivesTheDefaultBackToBeCommitted()
        {
            using var preferences = Start();
            preferences.SetValue(MetadataKeys.AuthenticationPrefs, new AuthenticationSettings("proxy.example", "8080", "", ""));
            using var dialog = Dialog(preferences);
            var subGroup = dialog.Groups.Single().OfType<PreferenceSubGroupViewModel>().Single();
            var resets = 0;
            subGroup.Items.Single().ValueReset += (s, e) => resets++;

            subGroup.Reset();
            Assert.Equal(1, resets);
            Assert.True(subGroup.HasChanged);
            Assert.Equal("proxy.example", preferences.GetValue(MetadataKeys.AuthenticationPrefs).ProxyNameOrIp);

            subGroup.Commit();
            Assert.Equal(new AuthenticationSettings(), preferences.GetValue(MetadataKeys.AuthenticationPrefs));
            Assert.NotSame(MetadataKeys.AuthenticationPrefs.DefaultValue, preferences.GetValue(MetadataKeys.AuthenticationPrefs));
        }

        private sealed class EditorFactory : ICustomPreferenceEditorFactory
        {
            public object Create(Type editorType) => Activator.CreateInstance(editorType);
        }

        /// <summary>
        /// An editor that, like the proxy editor, keeps the value it is given and edits it in place.
        /// </summary>
        private sealed class Editor : ICustomPreferenceEditor
        {
            public AuthenticationSettings Value;
            public bool Valid = true;

            public void ValueChanged(object value, Action<object> updatevalue) => Value = (AuthenticationSettings)value;

            public bool IsValid() => Valid;

            public void GiveFocus()
            {
            }
        }
    }
}
