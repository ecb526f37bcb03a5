using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Sollavo.Infrastructure.MefUnityIntegration;
using Sollavo.IntelliForms.BlankForms;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Attributes;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Settings;
using Sollavo.IntelliForms.Preferences;
using Sollavo.IntelliForms.Preferences.UI;
using Sollavo.Metadata;
using Unity;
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
    /// Reset of each entry, then Save). The editors are made by 018's factory over the Unity
    /// container, joined to MEF as the start joins them.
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
            return Dialog(preferences, InfrastructureMetadataKeys.AutoSaveFormsKey, info);
        }

        private static PreferencesDialogViewModel Dialog(IPreferenceRepository preferences, MetadataKey key, IPreferenceInfo info)
        {
            var items = new Lazy<PreferenceItemsResolver>(() => new PreferenceItemsResolver(new[] { new Lazy<MetadataKey, IPreferenceInfo>(() => key, info) }));
            var editors = MefCreationExtension.RegisterCatalog(new UnityContainer(), new TypeCatalog(typeof(CustomPreferenceEditorFactory)))
                .GetExportedValue<ICustomPreferenceEditorFactory>();
            return new PreferencesDialogViewModel(editors, preferences, items);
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

        /// <summary>
        /// 012's Default State (its [Preference] names its WPF editor, so the test gives the key the
        /// same place with an editor that takes the value path of DefaultStatePreferencesEditor).
        /// OK saves it to the file, and the preferences give it back to Blank Forms' agency filter.
        /// </summary>
        [Fact]
        public void ADefaultStateChosenInItsEditorIsSavedAndReadBack()
        {
            var info = new PreferenceAttribute { Group = "Managers", SubGroup = "Blank Forms Manager", SubGroupRank = 2, Rank = 3, CustomEditorType = typeof(StateEditor) };
            using var preferences = Start();
            using var dialog = Dialog(preferences, BlankFormsMetadataKeys.DefaultState, info);
            var closed = 0;
            dialog.CloseRequested.Subscribe(_ => closed++);
            var item = dialog.Groups.Single().OfType<PreferenceSubGroupViewModel>().Single().Items.Single();
            var editor = (StateEditor)item.CustomEditor;
            Assert.Equal("", editor.Shown);

            editor.Choose("Texas");
            Assert.True(dialog.ApplyButtonCommand.CanExecute(null));
            dialog.OkButtonCommand.Execute(null);

            Assert.Equal(1, closed);
            Assert.Contains("\"TX\"", File.ReadAllText(PreferencesFile));
            Assert.Equal("TX", preferences.GetValue(BlankFormsMetadataKeys.DefaultState));
        }

        /// <summary>
        /// DefaultStatePreferencesEditor's value path: it shows the state of the value it is given
        /// among ApplicationConstants.StateList and hands back the chosen state's postal code.
        /// </summary>
        public sealed class StateEditor : ICustomPreferenceEditor
        {
            private Action<object> _updateValue;
            public string Shown;

            public void ValueChanged(object value, Action<object> updatevalue)
            {
                Shown = value as string;
                _updateValue = updatevalue;
            }

            public void Choose(string state) => _updateValue(ApplicationConstants.StateList.Single(s => s.Value == state).Key);

            public bool IsValid() => true;

            public void GiveFocus()
            {
            }
        }

        /// <summary>
        /// An editor that, like the proxy and login editors, keeps the value it is given and edits it
        /// in place.
        /// </summary>
        public sealed class Editor : ICustomPreferenceEditor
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
