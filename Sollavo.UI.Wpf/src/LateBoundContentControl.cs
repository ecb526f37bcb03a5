/*
 * Shows an instance resolved by type: setting Type asks the common service locator for an instance
 * and makes it the content, while clearing Type empties the content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonServiceLocator;

namespace Sollavo.UI.Wpf
{
    public class LateBoundContentControl : ContentControl
    {
        public Type Type
        {
            get { return (Type) GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }
        
        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register("Type", typeof(Type), typeof(LateBoundContentControl), 
            new UIPropertyMetadata(null, OnTypeChanged));

        private static void OnTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var lbcc = (LateBoundContentControl) d;

            if (lbcc.Type == null)
            {
                lbcc.Content = null;
                return;
            }

            // ServiceLocator.Current must be configured before Type is set, including from XAML;
            // each change resolves afresh.
            lbcc.Content = ServiceLocator.Current.GetInstance(lbcc.Type);
        }
    }
}
