using System;
using System.ComponentModel;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.Preferences.UI;

/// <summary>
/// One preference in the dialog. Value is a working copy of the repository's value (a clone, so an
/// editor may change it in place); Commit stores a copy of it in the repository.
/// </summary>
public class PreferenceItemViewModel : BasePreferenceViewModel, IPreferenceViewModel
{
    private readonly ICustomPreferenceEditorFactory _customPreferenceEditorFactory;
    private object _value;
    private object _customEditor;

    public PreferenceItemViewModel(ICustomPreferenceEditorFactory customPreferenceEditorFactory, IPreferenceInfo info,
        MetadataKey descriptor, IPreferenceRepository preferences)
        : base(preferences)
    {
        _customPreferenceEditorFactory = customPreferenceEditorFactory;
        Info = info;
        Descriptor = descriptor;
        Group = info.Group;
        SubGroup = info.SubGroup;
        Rank = info.Rank;

        OriginalValue = preferences[descriptor];
        Value = Copy(OriginalValue);
    }

    /// <summary>
    /// Raised after Reset has put the default value back.
    /// </summary>
    public event EventHandler ValueReset;

    /// <summary>
    /// Caption, access text, tool tip, ranks and custom editor of the preference.
    /// </summary>
    public IPreferenceInfo Info { get; }

    public MetadataKey Descriptor { get; }

    /// <summary>
    /// The value as the repository holds it since the dialog opened or the last Commit.
    /// </summary>
    public object OriginalValue { get; private set; }

    public object Value
    {
        get => _value;
        set
        {
            if (Equals(_value, value)) return;

            if (_value is INotifyPropertyChanged oldValue)
                oldValue.PropertyChanged -= ValueOnPropertyChanged;
            _value = value;
            // A value changed in place (an editor's binding) changes HasChanged too.
            if (_value is INotifyPropertyChanged newValue)
                newValue.PropertyChanged += ValueOnPropertyChanged;

            OnPropertyChanged(nameof(Value));
            OnPropertyChanged(nameof(HasChanged));
        }
    }

    /// <summary>
    /// The editor named by the preference's CustomEditorType, made on first use and given the
    /// working value; null when the preference has none.
    /// </summary>
    public object CustomEditor
    {
        get
        {
            if (_customEditor is null && Info.CustomEditorType is not null)
            {
                _customEditor = _customPreferenceEditorFactory.Create(Info.CustomEditorType);
                NotifyEditor();
            }
            return _customEditor;
        }
    }

    public override bool HasChanged => !Equals(_value, OriginalValue);

    /// <summary>
    /// Only an editor that has been made can hold invalid input.
    /// </summary>
    public bool IsValid()
    {
        return _customEditor is not ICustomPreferenceEditor editor || editor.IsValid();
    }

    public override void Commit()
    {
        // The repository gets its own copy, so later edits of the working value stay out of it
        // until the next Commit.
        Preferences[Descriptor] = Copy(_value);
        OriginalValue = Preferences[Descriptor];
        OnPropertyChanged(nameof(HasChanged));
    }

    public override void Rollback()
    {
        Value = Copy(OriginalValue);
        NotifyEditor();
    }

    public override void Reset()
    {
        Value = Copy(Descriptor.DefaultValue);
        NotifyEditor();
        ValueReset?.Invoke(this, EventArgs.Empty);
    }

    public override void GiveFocus()
    {
        (CustomEditor as ICustomPreferenceEditor)?.GiveFocus();
    }

    private void NotifyEditor()
    {
        (_customEditor as ICustomPreferenceEditor)?.ValueChanged(_value, v => Value = v);
    }

    private object Copy(object value)
    {
        return value is null ? null : Descriptor.CloneValue(value);
    }

    private void ValueOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        OnPropertyChanged(nameof(HasChanged));
    }
}
