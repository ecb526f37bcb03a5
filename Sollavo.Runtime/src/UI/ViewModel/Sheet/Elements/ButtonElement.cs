/*
 * Presents a calculated cell as a clickable button. The cell's calculated variant is decoded into
 * a button result that supplies the caption, enabled state, offsets, size and a target id. The
 * base class first positions the element from the laid-out cell; CellUpdateForDisplay then
 * re-decodes the result and shifts or resizes the element. A click either writes a stored value
 * into a target cell or fires a macro, and both paths end in a recalculation. The keyboard and
 * mouse handlers do nothing, and tab navigation from the button reports Failure.
 */
namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    using System.Windows;
    using System.Windows.Input;
    using Calculation;
    using Sheet.Interactivity;
    using Presentation;
    using Presentation.Layout;
    using Structure.Forms;

    public class ButtonElement : CellElementBase, ISupportUiEventHandler<ButtonElement>, IFocusable, ISheetUiEventHandler<ButtonElement>
    {
        public ButtonElement( SheetViewModel sheet, ILayedOutCell layedOutCell ) : base( sheet, layedOutCell )
        {
        }

        /// <summary>
        /// Stays empty until a button result has been decoded from the calculated value.
        /// </summary>
        public string Caption 
        { 
            get 
            {
                if ( _resultValue == null )
                {
                    return string.Empty;
                }
                return _resultValue.Label;
            }
        }
        
        /// <summary>
        /// A button with no decoded result counts as disabled, which also makes Click do nothing.
        /// </summary>
        public bool IsEnabled 
        {
            get
            {
                if ( _resultValue == null )
                {
                    return false;
                }
                return _resultValue.IsEnabled;
            }
        }

        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool WantsFocus 
        { 
            get
            {
                return _wantsFocus;
            }
            set
            {
                _wantsFocus = value;
                OnPropertyChanged( "WantsFocus" );
            }
        }

        #region IWindowsEventHandler

        /// <summary>
        /// None of the keyboard and mouse handlers in this region reacts; Click is the only input
        /// this element acts on.
        /// </summary>
        public void PreviewKeyDown( ButtonElement context, KeyEventArgs e )
        {
        }

        public void KeyDown( ButtonElement context, KeyEventArgs e )
        {
        }

        public void PreviewTextInput( ButtonElement context, TextCompositionEventArgs e )
        {
        }

        public void TextInput( ButtonElement context, TextCompositionEventArgs e )
        {
        }

        public void KeyUp( ButtonElement context, KeyEventArgs e )
        {
        }

        public void PreviewLeftButtonDown( ButtonElement context, MouseButtonEventArgs e, Point pt )
        {
        }

        public void LeftButtonDown( ButtonElement context, MouseButtonEventArgs e, Point pt )
        {
        }

        public void LeftButtonUp( ButtonElement context, MouseButtonEventArgs e, Point pt )
        {
        }

        public void PreviewRightButtonDown( ButtonElement context, MouseButtonEventArgs e, Point pt )
        {
        }

        public void RightButtonDown( ButtonElement context, MouseButtonEventArgs e, Point pt )
        {
        }

        public void RightButtonUp( ButtonElement context, MouseButtonEventArgs e, Point pt )
        {
        }

        public void MouseWheel( ButtonElement context, MouseWheelEventArgs e )
        {
        }

        public void MouseMove( ButtonElement context, MouseEventArgs e, Point pt )
        {
        }

        public void MouseDoubleClick( ButtonElement context, MouseButtonEventArgs e, Point pt )
        {
        }

        public void MouseEnter( ButtonElement context, MouseEventArgs e )
        {
        }

        public void MouseLeave( ButtonElement context, MouseEventArgs e )
        {
        }

        public void Click( ButtonElement context, RoutedEventArgs routedEventArgs )
        {
            // Returns early before any result has been decoded or while the result reports the
            // button disabled. IsEnabled alone already covers the null case.
            if ( _resultValue == null || !IsEnabled )
            {
                return;
            }

            // A non-macro button carries a value to write into the cell named by TargetId. A macro
            // button carries the id of a macro to fire.
            if ( !_resultValue.IsMacroButton )
            {
                DoValueSet();
            }
            else
            {
                ExecuteMacro();
            }
        }
        #endregion
        
        #region ISheetUiEventHandler

        /// <summary>
        /// Both flags are fixed at false for this handler.
        /// </summary>
        public bool AllowEditOfUnboundCells
        {
            get
            {
                return false;
            }
        }

        public bool AllowSelectionOfUnboundCells
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Reports Failure for every call, whatever the context.
        /// </summary>
        public NavigationResult NavigateTab( ButtonElement context )
        {
            return NavigationResult.Failure;
        }

        /// <summary>
        /// Returns this element, which implements the sheet handler interface itself.
        /// </summary>
        public ISheetUiEventHandler<ButtonElement> SheetUiEventHandler
        {
            get
            {
                return this;
            }
        }
        #endregion

        /// <summary>
        /// Passes the command and arguments unchanged to the owning sheet.
        /// </summary>
        public void ProcessAutomationCommand( string command, params string[] args )
        {
            Sheet.ProcessAutomationCommand( command, args );
        }

        /// <summary>
        /// Decoded again on every display update. When decoding gives null, the position and size
        /// stay as the base class set them from the cell, and Caption and IsEnabled are still
        /// re-notified.
        /// </summary>
        protected override void CellUpdateForDisplay()
        {
            _resultValue = ButtonResultValue.FromVariant( BoundElement.CalculatedValue.Variant );
            if ( _resultValue == null )
            {
                OnPropertyChanged( "Caption" );
                OnPropertyChanged( "IsEnabled" );
                return;
            }

            // Offsets are relative to the cell's screen location. For example, a cell at Left 100
            // with an XOffset of 5 WPF units puts the button at 105.
            Left = LayedOutCell.ScreenLocation.Left + _resultValue.XOffset.WpfUnits;
            Top = LayedOutCell.ScreenLocation.Top + _resultValue.YOffset.WpfUnits;

            // A zero width or height in the result keeps the size the base class took from the
            // cell.
            if ( _resultValue.Width.WpfUnits != 0 )
            {
                Width = _resultValue.Width.WpfUnits;
            }

            if ( _resultValue.Height.WpfUnits != 0 )
            {
                Height = _resultValue.Height.WpfUnits;
            }

            OnPropertyChanged( "Caption" );
            OnPropertyChanged( "IsEnabled" );
        }

        private void ExecuteMacro()
        {
            // The cursor object is disposed when the using block ends, also when the macro or the
            // recalculation throws.
            using ( var macroCursor = new ExecuteMacroCursor( Cursors.Wait ) )
            {
                // An open edit is cancelled before the macro runs, and the earlier state is
                // recorded so that editing can resume afterwards.
                var isEditing = Sheet.EditingState == EditingState.Editing;

                if ( isEditing )
                {
                    Sheet.CancelEdit();
                }

                var calcModelAdaptor = Sheet.CalcModelAdaptor;
                calcModelAdaptor.FireMacro( _resultValue.TargetId );
                // Recalculates after the macro fires and before any edit is resumed.
                calcModelAdaptor.Recalculate();

                // Editing resumes only if it was active before and the selected cell is unlocked
                // after the recalculation.
                if ( isEditing && Sheet.SelectedCellPresentation.LockState == CellPresentationLockState.Unlocked )
                {
                    Sheet.BeginEdit( false );
                }
            }
        }

        private void DoValueSet()
        {
            var calcModelAdaptor = Sheet.CalcModelAdaptor;

            ICell cell;
            // Resolves TargetId to a cell. If it does not resolve, nothing is written and no
            // recalculation runs.
            calcModelAdaptor.ResolveBackingCell( _resultValue.TargetId, out cell );
            if ( cell == null )
                return;

            // The stored variant becomes a runtime value in the cell. Its string form then goes to
            // SetupDormantActivation, and one recalculation follows.
            cell.Value = Calculation.Values.RuntimeValue.FromVariant( _resultValue.Value );

            calcModelAdaptor.SetupDormantActivation( _resultValue.Value.AsString );

            calcModelAdaptor.Recalculate();
        }

        /// <summary>
        /// Holds the result decoded at the last display update. It is null when the calculated
        /// value did not decode, which disables the button.
        /// </summary>
        private ButtonResultValue _resultValue;
        private bool _wantsFocus;
    }
}
