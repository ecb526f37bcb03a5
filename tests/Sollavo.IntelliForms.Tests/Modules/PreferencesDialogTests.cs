using System;
using System.IO;
using System.Linq;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Attributes;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Settings;
using Sollavo.IntelliForms.Preferences;
using Sollavo.IntelliForms.Preferences.UI;
using Sollavo.Metadata;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Modules
{
    /// <summary>
    /// 018: the preferences dialog's view models over PreferencesRepository and its file. The
    /// auto-save preference (015) is the example; its own [Preference] names its WPF editor, which
    /// this host cannot load, so the tests give the key the same group, subgroup and ranks with an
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
            var info = new PreferenceAttribute { Group = "Forms", SubGroup = "General Settings", SubGroupRank = 2, Rank = 1, CustomEditorType = editorType };
            var items = new Lazy<PreferenceItemsResolver>(() => new PreferenceItemsResolver(new[] { new Lazy<MetadataKey, IPreferenceInfo>(() => InfrastructureMetadataKeys.AutoSaveFormsKey, info) }));
            return new PreferencesDialogViewModel(new EditorFactory(), preferences, items);
        }

        private static PreferenceItemViewModel AutoSaveItem(PreferencesDialogViewModel dialog)
        {
            return dialog.Groups.Single(g => g.Key == "Forms").OfType<PreferenceSubGroupViewModel>().Single().Items.Single();
        }

        [Fact]
        public void AChangeMadeInTheDialogIsSavedToTheFileAndReadAtTheNextStart()
        {
            using (var preferences = Start())
            using (var dialog = Dialog(preferences))
            {
                Assert.False(dialog.ApplyButtonCommand.CanExecute(null));

                // The editor's bindings change the working copy in place.
                var item = AutoSaveItem(dialog);
                var settings = (FormsAutoSaveSettings)item.Value;
                settings.IsEnabled = true;
                settings.DelayInMinutes = 10;
                Assert.True(dialog.ApplyButtonCommand.CanExecute(null));
                Assert.Equal(new FormsAutoSaveSettings(), preferences.GetValue(InfrastructureMetadataKeys.AutoSaveFormsKey));

                item.Commit();
                Assert.False(dialog.ApplyButtonCommand.CanExecute(null));
                preferences.Save();
            }

            Assert.Equal(new FormsAutoSaveSettings(), InfrastructureMetadataKeys.AutoSaveFormsKey.DefaultValue);
            using (var next = Start())
                Assert.Equal(new FormsAutoSaveSettings(true, 10), next.GetValue(InfrastructureMetadataKeys.AutoSaveFormsKey));
        }

        [Fact]
        public void InvalidInputOfAnEditorKeepsTheDialogOpenAndCancelTakesTheEditBack()
        {
            using var preferences = Start();
            using var dialog = Dialog(preferences, typeof(Editor));
            var closed = 0;
            dialog.CloseRequested.Subscribe(_ => closed++);
            var item = AutoSaveItem(dialog);
            var editor = (Editor)item.CustomEditor;
            Assert.Same(item.Value, editor.Value);

            editor.Value.DelayInMinutes = -1;
            editor.Valid = false;
            dialog.OkButtonCommand.Execute(null);
            Assert.Equal(0, closed);
            Assert.False(File.Exists(PreferencesFile));

            dialog.CancelButtonCommand.Execute(null);
            Assert.Equal(1, closed);
            Assert.Equal(5, ((FormsAutoSaveSettings)item.Value).DelayInMinutes);
            Assert.Same(item.Value, editor.Value);
            Assert.False(preferences.HasValue(InfrastructureMetadataKeys.AutoSaveFormsKey));
        }

        [Fact]
        public void ResetGivesTheDefaultBackToBeCommitted()
        {
            using var preferences = Start();
            preferences.SetValue(InfrastructureMetadataKeys.AutoSaveFormsKey, new FormsAutoSaveSettings(true, 15));
            using var dialog = Dialog(preferences);
            var subGroup = dialog.Groups.Single().OfType<PreferenceSubGroupViewModel>().Single();
            var resets = 0;
            subGroup.Items.Single().ValueReset += (s, e) => resets++;

            subGroup.Reset();
            Assert.Equal(1, resets);
            Assert.True(subGroup.HasChanged);
            Assert.Equal(15, preferences.GetValue(InfrastructureMetadataKeys.AutoSaveFormsKey).DelayInMinutes);

            subGroup.Commit();
            Assert.Equal(new FormsAutoSaveSettings(), preferences.GetValue(InfrastructureMetadataKeys.AutoSaveFormsKey));
            Assert.NotSame(InfrastructureMetadataKeys.AutoSaveFormsKey.DefaultValue, preferences.GetValue(InfrastructureMetadataKeys.AutoSaveFormsKey));
        }

        private sealed class EditorFactory : ICustomPreferenceEditorFactory
        {
            public object Create(Type editorType) => Activator.CreateInstance(editorType);
        }

        /// <summary>
        /// An editor that, like the proxy and login editors, keeps the value it is given and edits it
        /// in place.
        /// </summary>
        private sealed class Editor : ICustomPreferenceEditor
        {
            public FormsAutoSaveSettings Value;
            public bool Valid = true;

            public void ValueChanged(object value, Action<object> updatevalue) => Value = (FormsAutoSaveSettings)value;

            public bool IsValid() => Valid;

            public void GiveFocus()
            {
            }
        }
    }
}
