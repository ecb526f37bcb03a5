/*
 * Implements a plugin command as a model that notifies of property changes. Each setter stores the
 * value and then raises PropertyChanged with the property's name, so bound menu or toolbar views
 * pick up the change. BindCommand ties the Command property to an ICommand property on another
 * notifying object and reads that property again whenever the object reports it changed.
 */
namespace Sollavo.IntelliForms.BaseModels.Plugins
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Input;

    using Sollavo.IntelliForms.BaseModels.Interfaces;

    public class PluginCommand : BaseModel, IPluginCommand
    {
        private UIElement _image;
        private string _caption;
        private string _toolTip;
        private string _inputGesture;
        private ICommand _command;
        private string _commandParameter;
        private KeyGesture _shortcutKey;

        public string Caption
        {
            get { return this._caption; }
            set
            {
                this._caption = value;
                // Setters have no equality check, so assigning the same value again still raises
                // PropertyChanged.
                this.OnPropertyChanged("Caption");
            }
        }

        public string ToolTip
        {
            get { return this._toolTip; }
            set
            {
                this._toolTip = value;
                this.OnPropertyChanged("ToolTip");
            }
        }

        public string InputGesture
        {
            get { return this._inputGesture; }
            set
            {
                this._inputGesture = value;
                this.OnPropertyChanged("InputGesture");
            }
        }

        public ICommand Command
        {
            get { return this._command; }
            set
            {
                this._command = value;
                this.OnPropertyChanged("Command");
            }
        }

        public string CommandParameter
        {
            get { return this._commandParameter; }
            set
            {
                this._commandParameter = value;
                this.OnPropertyChanged("CommandParameter");
            }
        }

        public UIElement Image
        {
            get { return this._image; }
            set
            {
                this._image = value;
                this.OnPropertyChanged("Image");
            }
        }

        public KeyGesture ShortcutKey
        {
            get { return this._shortcutKey; }
            set
            {
                this._shortcutKey = value;
                this.OnPropertyChanged("ShortcutKey");
            }
        }

        /// <summary>
        /// The getter is compiled once and called on every refresh. It must be a plain member
        /// access such as v =&gt; v.OpenCommand, because its body is read as a MemberExpression to
        /// learn which property name to watch.
        /// </summary>
        public PluginCommand BindCommand<T, TP>(T source, Expression<Func<T, TP>> propertyGetter)
            where T : INotifyPropertyChanged
            where TP : ICommand
        {
            var getCommand = propertyGetter.Compile();
            Action refreshCommand = () => this.Command = getCommand(source);
            var memberExpression = propertyGetter.Body as MemberExpression;
            var propertyName = memberExpression.Member.Name;
            // A null or empty property name in the event counts as a change to every property, so
            // it also triggers a refresh. The handler is not unsubscribed here, so the source
            // keeps a reference to this command.
            source.PropertyChanged += (sender, args) =>
            {
                if (string.IsNullOrEmpty(args.PropertyName) || args.PropertyName.Equals(propertyName))
                    refreshCommand();
            };
            // Refreshes once at once, so Command holds the source's current value before any
            // change event arrives, and returns this for chaining.
            refreshCommand();
            return this;
        }
    }
}
